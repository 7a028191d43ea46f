/*
 * Runs SQL Server reads on one connection string, by default the DBConnectionDefault app setting.
 * It builds select text from table, field, filter and order pieces into a DataTable, returns the
 * first row's values as a 1×count array, and reads the server's clock. The report-sending methods
 * look up a group's or branch's addresses by id and queue one mail per address on a GenericEmail.
 * A single SaveEmailXML call then writes them all, and the result is true only when it answers
 * "Success".
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;

namespace BusinessLogicLayer
{
    public class DBEngine
    {
        string connectionString;

        public DBEngine() : this(ConfigurationManager.AppSettings["DBConnectionDefault"]) { }

        public DBEngine(string connectionString)
        {
            this.connectionString = connectionString;
        }

        public DataTable GetDataTable(string table, string fields, string where)
        {
            return GetDataTable(table, fields, where, null);
        }

        public DataTable GetDataTable(string table, string fields, string where, string orderBy)
        {
            // The pieces go into the text as given, and an empty where or orderBy drops its
            // clause, so GetDataTable("t", "a, b", "") runs "select a, b from t".
            string sql = "select " + fields + " from " + table;
            if (!string.IsNullOrEmpty(where))
                sql += " where " + where;
            if (!string.IsNullOrEmpty(orderBy))
                sql += " order by " + orderBy;
            DataTable dt = new DataTable();
            // The adapter opens and closes the connection itself around Fill.
            using (SqlDataAdapter da = new SqlDataAdapter(sql, connectionString))
                da.Fill(dt);
            return dt;
        }

        // The first row's values of the count fields; "n" in [0, 0] when no row matches.
        public string[,] GetFieldValue(string table, string fields, string where, int count)
        {
            DataTable dt = GetDataTable(table, fields, where);
            // Example: count 2 with no matching row gives [ "n", null ], and callers test [0, 0]
            // for "n". count must not exceed the number of selected fields, or the row read
            // throws.
            string[,] values = new string[1, count];
            if (dt.Rows.Count == 0)
                values[0, 0] = "n";
            else
                for (int i = 0; i < count; i++)
                    values[0, i] = dt.Rows[0][i].ToString();
            return values;
        }

        public DateTime GetDate()
        {
            using (SqlConnection con = new SqlConnection(connectionString))
            using (SqlCommand cmd = new SqlCommand("select getdate()", con))
            {
                con.Open();
                // The time is the database server's, not the web server's.
                return Convert.ToDateTime(cmd.ExecuteScalar());
            }
        }

        // SQL Server's style 113 (the only style the page asks for): "13 Dec 2026 23:16:05:123".
        public string GetDate(int style)
        {
            // style is not read; the format is fixed.
            return GetDate().ToString("dd MMM yyyy HH:mm:ss:fff", CultureInfo.InvariantCulture);
        }

        public bool SendReportBrportfoliogroup(string html, string groupName, string billDate, string subject, string groupId)
        {
            return SendReport(html, "select gpm_emailid, gpm_ccemailid from tbl_master_groupmaster where gpm_id = @id", groupId, groupName, billDate, subject);
        }

        public bool SendReportBrportfolio(string html, string branchName, string billDate, string subject, string branchId)
        {
            return SendReport(html, "select branch_email, branch_ccemail from tbl_master_branch where branch_id = @id", branchId, branchName, billDate, subject);
        }

        public bool SendReportSt(string html, string to, string billDate, string subject)
        {
            GenericEmail email = new GenericEmail();
            // There is no owner id or contact name, and the single address is the whole recipient
            // list.
            email.CreateEmailXML(null, billDate, subject, "N", null, true, html, "../Reports/PortfolioPerformanceFO_Beta.aspx", to, "");
            return email.SaveEmailXML() == "Success";
        }

        // One queued mail to each address (to, then cc) of the group or branch; false when it has none.
        bool SendReport(string html, string sql, string id, string name, string billDate, string subject)
        {
            DataTable dt = new DataTable();
            using (SqlDataAdapter da = new SqlDataAdapter(sql, connectionString))
            {
                // id must be integer text: Convert.ToInt32 throws otherwise, before any query
                // runs.
                da.SelectCommand.Parameters.AddWithValue("@id", Convert.ToInt32(id));
                da.Fill(dt);
            }
            GenericEmail email = new GenericEmail();
            foreach (DataRow dr in dt.Rows)
                foreach (object address in dr.ItemArray)
                    if (address.ToString() != "")
                        email.CreateEmailXML(id, billDate, subject, "N", null, true, html, "../Reports/PortfolioPerformanceFO_Beta.aspx", address.ToString(), name);
            // When no address was queued, SaveEmailXML returns "No Email", so the result is false.
            return email.SaveEmailXML() == "Success";
        }
    }
}
