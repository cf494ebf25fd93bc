using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using Microsoft.SqlServer.Server;
public class StoredProcedures
{

    // Force an error inside CLR.
    [Microsoft.SqlServer.Server.SqlProcedure]
    public static void clr_unhandled()
    {
        // The context connection runs in the caller's own session, so the delete shares the
        // caller's transaction.
        SqlConnection cn = new SqlConnection("context connection=true");
        SqlCommand cmd = new SqlCommand("delete jobs where job_id =2", cn);
        cn.Open();
        cmd.ExecuteNonQuery();
    }

     // Force an error inside CLR overwriting default error code.
    [Microsoft.SqlServer.Server.SqlProcedure]
    public static void clr_rethrow()
    {
        SqlConnection cn = new SqlConnection("context connection=true");
        SqlCommand cmd = new SqlCommand("delete jobs where job_id =2", cn);
        cn.Open();
        try{
            // ExecuteAndSend sends results and messages straight to the client.
            SqlContext.Pipe.ExecuteAndSend(cmd);
        }
        catch(SqlException e){
           // Rethrowing lets the SqlException leave the CLR procedure and reach the caller.
           throw e; 
        }
    }

   // Force an error caught inside CLR and raise an error
    // inside CLR with a default error code then pass it to the
    // client.
    [Microsoft.SqlServer.Server.SqlProcedure]
    public static void clr_raiserror1()
    {
        SqlConnection cn = new SqlConnection("context connection=true");
        SqlCommand cmd = new SqlCommand("delete jobs where job_id =2", cn);
        cn.Open();
        try{
            SqlContext.Pipe.ExecuteAndSend(cmd);
        }
        catch(SqlException e){
            SqlCommand error = cn.CreateCommand();
           // Message 50001 must already exist in sys.messages, or raiserror fails with a different
           // error. WITH SETERROR sets @@ERROR to 50001 whatever the severity.
           error.CommandText =String.Format(@"raiserror(50001, 16, 1) with seterror");
            SqlContext.Pipe.ExecuteAndSend(error);
        }
    }

    // Force an error caught inside CLR and raise an error
    // inside CLR with a default error code which is cashed
    // by CLR.
    [Microsoft.SqlServer.Server.SqlProcedure]
    public static void clr_raiserror2()
    {
        SqlConnection cn = new SqlConnection("context connection=true");
        SqlCommand cmd = new SqlCommand("delete jobs where job_id =2", cn);
        cn.Open();
        try{
            SqlContext.Pipe.ExecuteAndSend(cmd);
        }
        catch(SqlException e){
            SqlCommand error = cn.CreateCommand();
           error.CommandText =String.Format(@"raiserror(50001, 16, 1) with seterror");
            // Any exception from the raiserror call is swallowed, so this procedure returns
            // normally and the client gets no error from it.
            try{
                SqlContext.Pipe.ExecuteAndSend(error);
            }
            catch{}
        }
    }

    // Force an unhandled error inside a T-SQL procedure
     // that is called within CLR.
   [Microsoft.SqlServer.Server.SqlProcedure]
    public static void clr_nested_unhandled()
    {
        SqlConnection cn = new SqlConnection("context connection=true");
        // With CommandType.StoredProcedure the text is a procedure name, so clr_unhandled must
        // exist under that name.
        SqlCommand cmd = new SqlCommand("clr_unhandled", cn);
        cmd.CommandType = CommandType.StoredProcedure;
        cn.Open();
        SqlContext.Pipe.ExecuteAndSend(cmd);
     }

    // Force an error inside a T-SQL procedure that is called within CLR
    // another error is raised inside CLR and passed to the client.
    [Microsoft.SqlServer.Server.SqlProcedure]
    public static void clr_nested_reraise()
    {
        SqlConnection cn = new SqlConnection("context connection=true");
        SqlCommand cmd = new SqlCommand("clr_unhandled", cn);
        cmd.CommandType = CommandType.StoredProcedure;
        cn.Open();
        try{
            SqlContext.Pipe.ExecuteAndSend(cmd);
        }
        catch(SqlException e){
            SqlCommand error = cn.CreateCommand();   
            error.CommandText =String.Format(@"raiserror(50001, 16, 1) with seterror");
            SqlContext.Pipe.ExecuteAndSend(error);
        }
     }

}
