// The start: SQL Server's part, on the stand-in in stubs/. Sets up pubs and message 50001, then
// runs EXEC for each procedure named on the command line and prints the errors the client gets.
using System;
using System.Data.SqlClient;
using Microsoft.SqlServer.Server;

// Employee PTC11962M holds job 2, so a delete of job 2 fails with error 547.
SqlEngine.Jobs = new() { 1, 2 };
SqlEngine.Employees = new() { ["PTC11962M"] = 2 };
SqlEngine.Messages = new() { [50001] = "Raised inside CLR after a failed statement." };
SqlEngine.Procedures = typeof(StoredProcedures);
foreach (string name in args)
{
    Console.WriteLine("EXEC " + name);
    foreach (SqlException error in SqlEngine.Exec(name))
        Console.WriteLine($"Msg {error.Number}: {error.Message}");
}
