// Stand-in for SQL Server: a TDS 7.4 listener that hands every statement to PostgreSQL through Npgsql and
// sends the rows back. Only what this project sends: PRELOGIN/LOGIN7 without encryption, SQL batches, RPC
// calls of stored procedures (run as PostgreSQL functions) and sp_executesql, result sets and errors.
// Usage: TdsServer <port> "<Npgsql connection string>"
using System.Net;
using System.Net.Sockets;
using Npgsql;

int port = int.Parse(args[0]);
string pg = new NpgsqlConnectionStringBuilder(args[1]) { SearchPath = "public, dbo" }.ConnectionString;

// The T-SQL functions and the string + operator, created once in PostgreSQL (waits for PostgreSQL to start).
for (int attempt = 1; ; attempt++)
{
    try
    {
        using var c = new NpgsqlConnection(pg);
        c.Open();
        new NpgsqlCommand(Dialect.Setup, c).ExecuteNonQuery();
        break;
    }
    catch (Exception e) when (attempt < 30)
    {
        Console.WriteLine("waiting for PostgreSQL: " + e.Message);
        Thread.Sleep(1000);
    }
}

var listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
Console.WriteLine("TDS stand-in listening on 127.0.0.1:" + port);
int next = 0;
while (true)
{
    var client = listener.AcceptTcpClient();
    var session = new Session(client, pg, Interlocked.Increment(ref next));
    new Thread(session.Run) { IsBackground = true }.Start();
}
