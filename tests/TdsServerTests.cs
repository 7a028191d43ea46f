// The SQL Server stand-in (stubs/TdsServer) through SqlClient, on the sample data (db/sample.sql).
using System.Data;
using System.Data.SqlClient;
using Xunit;

public class TdsServerTests
{
    /// <summary>
    /// Each result set becomes one table in the DataSet, in order. Fill opens a closed connection
    /// and closes it again, but leaves an open one open, so it also works inside the transactions
    /// below.
    /// </summary>
    static DataSet Fill(SqlCommand cmd)
    {
        var ds = new DataSet();
        new SqlDataAdapter(cmd).Fill(ds);
        return ds;
    }

    [Fact]
    public void Batch_with_top_distinct_and_getdate_returns_the_two_latest_expiries_newest_first()
    {
        using var con = new SqlConnection(Env.Sql);
        // The filter keeps this year's dates up to the current month. DISTINCT folds repeats, and
        // TOP 2 after the descending sort keeps the two latest.
        var t = Fill(new SqlCommand("select  DISTINCT top 2 equity_effectuntil from master_equity where  month(equity_effectuntil)<=month(getdate()) "
            + "and year(equity_effectuntil)=year(getdate()) order by  equity_effectuntil desc", con)).Tables[0];
        var month = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
        // month.AddDays(21) is the 22nd and month.AddDays(7) the 8th of the current month, both at
        // midnight, newest first.
        Assert.Equal(new object[] { month.AddDays(21), month.AddDays(7) }, t.Rows.Cast<DataRow>().Select(r => r[0]));
    }

    [Fact]
    public void Stored_procedure_takes_typed_parameters_by_name_inside_a_transaction()
    {
        using var con = new SqlConnection(Env.Sql);
        con.Open();
        using var tx = con.BeginTransaction();
        // The update runs in the transaction, so the procedure call below must see the uncommitted
        // value 1.
        new SqlCommand("update config_globalsettings set gs_value = 1 where gs_segmentid = 2 and gs_key = 'GS_DEBUGSTATE'", con, tx).ExecuteNonQuery();
        var cmd = new SqlCommand("[dbo].[GetGlobalSettingsValue]", con, tx) { CommandType = CommandType.StoredProcedure };
        cmd.Parameters.AddWithValue("@p_segment", 2);
        cmd.Parameters.AddWithValue("@p_key", "GS_DEBUGSTATE");
        // ExecuteScalar returns object, so this passes only if the value comes back as a boxed
        // int.
        Assert.Equal(1, cmd.ExecuteScalar());
        tx.Rollback();
        // This runs after the rollback, outside the transaction, through the scalar-function form
        // with the segment as a string; 0 shows the update was undone.
        Assert.Equal(0, new SqlCommand("select dbo.GetGlobalSettingsValue('2', 'GS_DEBUGSTATE')", con).ExecuteScalar());
    }

    [Fact]
    public void Sp_executesql_binds_the_parameter_in_nested_selects()
    {
        using var con = new SqlConnection(Env.Sql);
        var cmd = new SqlCommand("select Ltrim(Rtrim(isnull(cnt_firstName,'')))+' '+ Ltrim(Rtrim(isnull(cnt_lastName,''))) as [Client Name] "
            + "from [tbl_master_contact] where cnt_internalId like 'CL%' and cnt_internalid in(select grp_contactid from tbl_trans_group "
            + "where grp_groupmaster in(select gpm_id from tbl_master_groupmaster where gpm_code=@code)) order by cnt_internalid", con);
        // SqlClient sends a parameterized text command through sp_executesql, so @code must be
        // bound two subqueries deep.
        cmd.Parameters.AddWithValue("@code", "FAM2");
        var t = Fill(cmd).Tables[0];
        Assert.Equal("Client Name", t.Columns[0].ColumnName);
        // Sorting by cnt_internalid, not by name, puts Priya Rao before Neha Singh.
        Assert.Equal(new[] { "Priya Rao", "Neha Singh" }, t.Rows.Cast<DataRow>().Select(r => (string)r[0]));
    }

    [Fact]
    public void Refcursor_function_gives_one_result_set_per_cursor_also_when_empty()
    {
        using var con = new SqlConnection(Env.Sql);
        con.Open();
        using var tx = con.BeginTransaction();
        // The function is created inside the transaction, which is disposed without a commit and
        // so rolled back. Cursor b uses where false, so it opens with no rows.
        new SqlCommand(@"create function tds_test_two(kind text) returns setof refcursor language plpgsql as $$
            declare a refcursor; b refcursor;
            begin
              open a for select gpm_code, gpm_id from tbl_master_groupmaster where gpm_type = kind order by gpm_id; return next a;
              open b for select cnt_internalid from tbl_master_contact where false; return next b;
            end $$", con, tx).ExecuteNonQuery();
        var cmd = new SqlCommand("dbo.tds_test_two", con, tx) { CommandType = CommandType.StoredProcedure };
        // The parameter is named @Kind while the function's argument is kind, so the call must
        // match it without the @ and regardless of case.
        cmd.Parameters.AddWithValue("@Kind", "Family");
        var ds = Fill(cmd);
        Assert.Equal(2, ds.Tables.Count);
        Assert.Equal(new[] { "FAM1", "FAM2" }, ds.Tables[0].Rows.Cast<DataRow>().Select(r => (string)r["gpm_code"]));
        Assert.Equal(2, ds.Tables[0].Rows[1]["gpm_id"]);
        Assert.Empty(ds.Tables[1].Rows);
        // An empty cursor still yields a table with its column, not a missing result set.
        Assert.Equal("cnt_internalid", ds.Tables[1].Columns[0].ColumnName);
    }

    [Fact]
    public void PostgreSQL_error_comes_as_SqlException_and_the_connection_stays_usable()
    {
        using var con = new SqlConnection(Env.Sql);
        con.Open();
        var e = Assert.Throws<SqlException>(() => new SqlCommand("select * from no_such_table", con).ExecuteScalar());
        Assert.Contains("relation \"no_such_table\" does not exist", e.Message);
        // After the error, the same open connection must still answer a query.
        Assert.Equal("Sample Broking Ltd", new SqlCommand("select cmp_name from tbl_master_company", con).ExecuteScalar());
    }
}
