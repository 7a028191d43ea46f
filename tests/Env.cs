// The tests share one started program and its database (settings, queued mails): one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Where the started program listens (see start.sh); each can be set from the environment.
public static class Env
{
    public static string Sql => Environment.GetEnvironmentVariable("PP_SQL")
        ?? "Data Source=127.0.0.1,14330;Initial Catalog=pp;User ID=pp;Password=pp;Encrypt=false";

    public static string Site => Environment.GetEnvironmentVariable("PP_SITE") ?? "http://127.0.0.1:8080";

    public static string Page => Site + "/Reports/PortfolioPerformanceFO_Beta.aspx";

    public static string Pg => Environment.GetEnvironmentVariable("PP_PG")
        ?? "Host=127.0.0.1;Port=54329;Database=pp;Username=pp;Password=pp";
}
