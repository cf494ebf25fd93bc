/*
 * Each test resets the shared static SqlEngine state through Setup, runs one procedure via
 * SqlEngine.Exec, and compares the client's error numbers in order, then checks whether job 2
 * survived.
 */
using System.Linq;
using Microsoft.SqlServer.Server;
using Xunit;

public class ProcedureTests
{
    // pubs with job 2 held or free, and message 50001.
    static void Setup(bool held)
    {
        SqlEngine.Jobs = new() { 1, 2 };
        // While held, employee PTC11962M references job 2, so Execute throws 547 on deleting job 2
        // and never removes it.
        SqlEngine.Employees = held ? new() { ["PTC11962M"] = 2 } : new();
        SqlEngine.Messages = new() { [50001] = "raised" };
        SqlEngine.Procedures = typeof(StoredProcedures);
    }

    [Theory]
    [InlineData("clr_unhandled", 6522)]
    [InlineData("clr_rethrow", 547, 6522)]
    [InlineData("clr_raiserror1", 547, 50001, 6522)]
    [InlineData("clr_raiserror2", 547, 50001)]
    [InlineData("clr_nested_unhandled", 6522, 6522)]
    [InlineData("clr_nested_reraise", 6522, 50001, 6522)]
    [InlineData("clr_missing", 2812)]
    public void Exec_sends_the_client_each_error_in_order(string name, params int[] numbers)
    {
        Setup(held: true);
        Assert.Equal(numbers, SqlEngine.Exec(name).Select(e => e.Number));
        // Job 2 remains because Execute throws 547 before Jobs.Remove whenever job 2 is held.
        Assert.Contains(2, SqlEngine.Jobs);
    }

    [Fact]
    public void A_job_held_by_nobody_is_deleted_without_error()
    {
        Setup(held: false);
        Assert.Empty(SqlEngine.Exec("clr_unhandled"));
        Assert.DoesNotContain(2, SqlEngine.Jobs);
    }
}
