// Stand-in for SQL Server's in-process provider: the context connection, on SqlEngine.
using Microsoft.SqlServer.Server;

namespace System.Data.SqlClient;

public class SqlException(int number, string message) : Exception(message)
{
    public int Number { get; } = number;
}

public class SqlConnection
{
    public SqlConnection(string connectionString) { }
    /// <summary>
    /// Open does nothing here; SqlClient's Open connects.
    /// </summary>
    public void Open() { }
    public SqlCommand CreateCommand() => new(null, this);
}

public class SqlCommand
{
    public SqlCommand(string commandText, SqlConnection connection) { CommandText = commandText; }
    public string CommandText { get; set; }
    public CommandType CommandType { get; set; }

    // With CommandType.StoredProcedure, a nested EXEC.
    public int ExecuteNonQuery() =>
        CommandType == CommandType.StoredProcedure ? SqlEngine.Run(CommandText) : SqlEngine.Execute(CommandText);
}
