// The report procedures (db/procedures.sql) called as the page calls them: SqlClient, CommandType.StoredProcedure,
// the 28 parameters by AddWithValue, through the SQL Server stand-in, on the sample data (db/sample.sql) in its
// default period (day 9 to day 22 of the current month).
using System.Data;
using System.Data.SqlClient;
using Xunit;

/// <summary>
/// Each run uses the parameters the page sends for a client-wise detail Show, and a test overrides
/// only the names it passes.
/// </summary>
public class ReportProcedureTests
{
    /// <summary>
    /// The client list is a SQL text fragment of quoted codes, not a table of values.
    /// </summary>
    const string AllClients = "'CL001','CL002','CL003','CL004','CL005'";
    /// <summary>
    /// A SQL condition: futures, calls (series starting C), puts (series starting P), or rows with
    /// no F&amp;O identifier.
    /// </summary>
    const string AllTypes = "(EQUITY_FOIDENTIFIER LIKE  'FUT%' or (EQUITY_FOIDENTIFIER LIKE 'OPT%' AND EQUITY_SERIES LIKE  'C%') "
        + "or (EQUITY_FOIDENTIFIER LIKE 'OPT%' AND EQUITY_SERIES LIKE  'P%') or EQUITY_FOIDENTIFIER is null  )";
    const string Futures = "(EQUITY_FOIDENTIFIER LIKE  'FUT%' )";

    static DataSet Run(string proc, params (string name, object value)[] changes)
    {
        // From the first of the month, AddDays(8) gives day 9 and AddDays(21) gives day 22.
        var month = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
        var values = new Dictionary<string, object>
        {
            ["@companyid"] = "COR0000001", ["@segment"] = "2,5", ["@fromdate"] = month.AddDays(8), ["@todate"] = month.AddDays(21),
            ["@clients"] = AllClients, ["@MasterSegment"] = "2", ["@Seriesid"] = "ALL", ["@Expiry"] = "ALL", ["@grptype"] = "BRANCH",
            ["@mtmcalbasis"] = "0", ["@rpttype"] = "0", ["@instrutype"] = AllTypes, ["@PRINTCHK"] = "SHOW", ["@CHKDISTRIBUTION"] = "UNCHK",
            ["@ignorebfqty"] = "UNCHK", ["@chkopen"] = "UNCHK", ["@chkopenbfpositive"] = "UNCHK", ["@chkclosepricezero"] = "false",
            ["@chknetclients"] = "BOTH", ["@chkterminal"] = "ALL", ["@valuebfposition"] = "UNCHK", ["@clubspot"] = "UNCHK",
            ["@ChkPremium"] = "CHK", ["@ChkMktValue"] = "UNCHK", ["@rptview"] = "0", ["@ReportOutput"] = "", ["@ReportSubOutput"] = "0",
            ["@ChkSpotExp"] = "UNCHK",
        };
        // A name already in the defaults is replaced; any other name is added as an extra
        // parameter.
        foreach (var (name, value) in changes) values[name] = value;
        using var con = new SqlConnection(Env.Sql);
        // A CommandTimeout of 0 lets the call run without a time limit.
        using var cmd = new SqlCommand("[" + proc + "]", con) { CommandType = CommandType.StoredProcedure, CommandTimeout = 0 };
        foreach (var kv in values) cmd.Parameters.AddWithValue(kv.Key, kv.Value);
        var ds = new DataSet();
        // Fill adds one DataTable per result set, so a procedure that returns no result set leaves
        // the DataSet with no tables.
        new SqlDataAdapter(cmd).Fill(ds);
        return ds;
    }

    /// <summary>
    /// Single throws when the client and product pair matches no row or more than one.
    /// </summary>
    static DataRow Row(DataTable t, string client, int productId) =>
        t.Select($"CUSTOMERID = '{client}' and PRODUCTID = {productId}").Single();

    [Fact]
    public void Fifo_books_the_sell_against_the_oldest_buys_and_keeps_the_newer_lot_open()
    {
        // CL001 NIFTY future: 50 @ 100 before the period, 50 @ 110 and sell 75 @ 120 inside it; close 125.
        var t = Run("PerformanceReportFO_Test").Tables.Cast<DataTable>().Single();
        var r = Row(t, "CL001", 1002);
        // FIFO: the 75 sold take the 50 @ 100 (+20 each = 1,000), then 25 of the 50 @ 110 (+10
        // each = 250), which makes 1,250.
        Assert.Equal(50m, (decimal)r["BFQTY"]);
        Assert.Equal(1250m, (decimal)r["BOOKEDPL"]);
        Assert.Equal(25m, (decimal)r["CFQTY"]);
        // The 25 left open cost 110; MTM is (125 - 110) * 25 = 375, and the total is 1,250 + 375 =
        // 1,625.
        Assert.Equal(110m, (decimal)r["AVGCOSTRESEDUAL"]);
        Assert.Equal(375m, (decimal)r["MTMINSTRUCLOSE"]);
        Assert.Equal(1625m, (decimal)r["TOTALPLINSTRUCLOSE"]);
        // The short side: CL002 sold 50 @ 115, bought back 20 @ 112; a closed position has no C/F quantity.
        var s = Row(t, "CL002", 1002);
        // Bought back 20 at 3 below the 115 sale price gives 60; the 30 still short show as -30.
        Assert.Equal(60m, (decimal)s["BOOKEDPL"]);
        Assert.Equal(-30m, (decimal)s["CFQTY"]);
        Assert.Equal(DBNull.Value, Row(t, "CL004", 1002)["CFQTY"]);
        // Option premium: sell value less buy value.
        Assert.Equal(300m, (decimal)Row(t, "CL001", 1003)["Premium"]);
    }

    [Fact]
    public void Brought_forward_quantity_comes_from_trades_before_the_from_date_unless_ignored()
    {
        // CL003 RELIANCE future: 10 @ 1000 before the period, 10 @ 1020 inside it.
        var r = Row(Run("PerformanceReportFO_Test").Tables[0], "CL003", 1005);
        Assert.Equal(10m, (decimal)r["BFQTY"]);
        Assert.Equal(20m, (decimal)r["CFQTY"]);
        // Average cost (10 * 1,000 + 10 * 1,020) / 20 = 1,010. When the B/F is ignored, only the
        // 10 @ 1,020 remain.
        Assert.Equal(1010m, (decimal)r["AVGCOSTRESEDUAL"]);

        var ignored = Row(Run("PerformanceReportFO_Test", ("@ignorebfqty", "CHK")).Tables[0], "CL003", 1005);
        Assert.Equal(0m, (decimal)ignored["BFQTY"]);
        Assert.Equal(10m, (decimal)ignored["CFQTY"]);
        Assert.Equal(1020m, (decimal)ignored["AVGCOSTRESEDUAL"]);
    }

    [Fact]
    public void Client_list_and_instrument_clause_narrow_the_rows()
    {
        var all = Run("PerformanceReportFO_Test", ("@clients", "'CL001'")).Tables[0];
        // CL001 trades only products 1002 and 1003.
        Assert.Equal(new[] { 1002, 1003 }, all.Rows.Cast<DataRow>().Select(r => (int)r["PRODUCTID"]).OrderBy(x => x));

        // With futures only, CL001's option drops out and one row per client remains.
        var futures = Run("PerformanceReportFO_Test", ("@clients", "'CL001','CL003'"), ("@instrutype", Futures)).Tables[0];
        Assert.Equal(new[] { "CL001/1002", "CL003/1005" },
            futures.Rows.Cast<DataRow>().Select(r => r["CUSTOMERID"] + "/" + r["PRODUCTID"]).OrderBy(x => x));

        // Nothing matches: still one table, with its columns, for the page's "no record" message.
        var none = Assert.Single(Run("PerformanceReportFO_Test", ("@clients", "'CL999'")).Tables.Cast<DataTable>());
        Assert.Empty(none.Rows);
        // All 62 columns are present even when there are no rows.
        Assert.Equal(62, none.Columns.Count);
    }

    [Fact]
    public void Multi_file_procedure_gives_one_table_per_client_or_group_and_none_without_rows()
    {
        // One table per client, five in all, each holding a single CUSTOMERID.
        var perClient = Run("PerformanceReportFO");
        Assert.Equal(5, perClient.Tables.Count);
        Assert.All(perClient.Tables.Cast<DataTable>(),
            t => Assert.Single(t.Rows.Cast<DataRow>().Select(r => (string)r["CUSTOMERID"]).Distinct()));

        // Family grouping with sub-output "1" gives one table per family, in the order the
        // procedure returns them.
        var perGroup = Run("PerformanceReportFO", ("@grptype", "Family"), ("@ReportSubOutput", "1"));
        Assert.Equal(new[] { "CL002,CL004", "CL001,CL003,CL005" }, perGroup.Tables.Cast<DataTable>()
            .Select(t => string.Join(",", t.Rows.Cast<DataRow>().Select(r => (string)r["CUSTOMERID"]).Distinct().OrderBy(x => x))));

        // Unlike the _Test procedure, which keeps one empty table, no matching rows here means no
        // tables at all.
        Assert.Empty(Run("PerformanceReportFO", ("@clients", "'CL999'")).Tables);
    }

    [Fact]
    public void Detail_and_summary_tables_hold_client_ucc_and_group_at_the_positions_the_files_read()
    {
        var detail = Run("PerformanceReportFO", ("@clients", "'CL001'")).Tables[0];
        Assert.Equal(62, detail.Columns.Count);
        // The files read client, UCC and group by position: 0, 58 and 59 in the detail table.
        Assert.Equal(("CUSTOMERID", "UCC", "GRPID"), (detail.Columns[0].ColumnName, detail.Columns[58].ColumnName, detail.Columns[59].ColumnName));
        Assert.Equal(("CL001", "UCC001", 1), ((string)detail.Rows[0][0], (string)detail.Rows[0][58], (int)detail.Rows[0][59]));

        // Summary, payable clients only: CL002's total is 60 booked - 300 MTM on the future + 200 MTM on the put = -40.
        var summary = Run("PerformanceReportFO_Test", ("@rpttype", "1"), ("@chknetclients", "PAYBLE")).Tables[0];
        // The summary table has 24 columns, with the same three fields at 0, 20 and 21. PAYBLE
        // keeps a single client here.
        Assert.Equal(24, summary.Columns.Count);
        Assert.Equal(("CUSTOMERID", "UCC", "GRPID"), (summary.Columns[0].ColumnName, summary.Columns[20].ColumnName, summary.Columns[21].ColumnName));
        var row = Assert.Single(summary.Rows.Cast<DataRow>());
        Assert.Equal(("CL002", "UCC002", 1), ((string)row[0], (string)row[20], (int)row[21]));
        Assert.Equal(-40m, (decimal)row["CUSTOMERID_TOTALPLINSTRUCLOSE"]);
    }
}
