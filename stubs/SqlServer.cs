// Stand-in for SQL Server, the host that loads the CLR procedures: SqlContext.Pipe over a small
// engine that runs just the statements the procedures send.
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text.RegularExpressions;

namespace Microsoft.SqlServer.Server;

public class SqlProcedureAttribute : Attribute { }

public static class SqlContext
{
    public static SqlPipe Pipe { get; } = new();
}

public class SqlPipe
{
    // Runs the command; its error goes to the client, and to the procedure as well.
    public void ExecuteAndSend(SqlCommand command)
    {
        try { command.ExecuteNonQuery(); }
        catch (SqlException e) { SqlEngine.Client.Add(e); throw; }
    }
}

public static class SqlEngine
{
    public static HashSet<int> Jobs;                  // pubs..jobs
    public static Dictionary<string, int> Employees;  // pubs..employee: emp_id to job_id
    public static Dictionary<int, string> Messages;   // sys.messages
    public static Type Procedures;                    // the class that EXTERNAL NAME names
    internal static List<SqlException> Client;        // the client's errors, in order

    // EXEC from a client: the error that ends the procedure goes to the client too.
    public static List<SqlException> Exec(string name)
    {
        Client = new();
        try { Run(name); }
        catch (SqlException e) { Client.Add(e); }
        return Client;
    }

    // An exception that leaves the procedure becomes error 6522.
    internal static int Run(string name)
    {
        var procedure = Procedures.GetMethod(name)
            ?? throw new SqlException(2812, $"Could not find stored procedure '{name}'.");
        try { procedure.Invoke(null, null); return -1; }
        catch (System.Reflection.TargetInvocationException e)
        {
            throw new SqlException(6522, "A .NET Framework error occurred during execution of user-defined routine"
                + $" or aggregate \"{name}\": {e.InnerException.GetType()}: {e.InnerException.Message}");
        }
    }

    // Runs the two forms that the procedures send, and no other; returns the rows affected.
    internal static int Execute(string text)
    {
        // Any other text fails in int.Parse here; SQL Server runs any valid statement.
        int number = int.Parse(Regex.Match(text, @"^(delete jobs where job_id =|raiserror\()(\d+)").Groups[2].Value);
        if (text.StartsWith("raiserror"))
            throw new SqlException(number, Messages[number]);
        if (Employees.ContainsValue(number))
            throw new SqlException(547, "The DELETE statement conflicted with the REFERENCE constraint \"FK__employee__job_id\".");
        return Jobs.Remove(number) ? 1 : 0;
    }
}
