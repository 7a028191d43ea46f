/*
 * Small helpers used by the page: the database server's date through a default DBEngine, a call to
 * a scalar SQL function, and the text of an exec statement. Others write a file under the site's
 * root, test for an empty DataSet and read the exchange-and-segment name of the session's segment.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Web;

namespace BusinessLogicLayer
{
    public class GenericMethod
    {
        public DateTime GetDate()
        {
            return new DBEngine().GetDate();
        }

        public string GetDate(int style)
        {
            return new DBEngine().GetDate(style);
        }

        // select dbo.<name>(@p0, @p1, ...) with the '~'-separated arguments.
        public int CallGeneric_ScalerFunction_Int(string functionName, string arguments)
        {
            using (SqlConnection con = new SqlConnection(ConfigurationManager.AppSettings["DBConnectionDefault"]))
            using (SqlCommand cmd = new SqlCommand("", con))
            {
                // Example: "fn" with "5~abc" runs "select dbo.fn(@p0, @p1)" with @p0 "5" and @p1
                // "abc", each bound as a string. An empty argument string still gives one
                // parameter, "".
                string[] values = arguments.Split('~');
                string list = "";
                for (int i = 0; i < values.Length; i++)
                {
                    list += (i == 0 ? "@p" : ", @p") + i;
                    cmd.Parameters.AddWithValue("@p" + i, values[i]);
                }
                // The function name goes into the text as given; only the arguments are
                // parameters.
                cmd.CommandText = "select dbo." + functionName + "(" + list + ")";
                con.Open();
                // The function's result must convert to an int for the call to return.
                return Convert.ToInt32(cmd.ExecuteScalar());
            }
        }

        // The exec script of the call: names and already quoted values, rows left null skipped.
        public string OldSpExecuteWriter(string[,] nameValues, string spName)
        {
            string script = "exec " + spName;
            string separator = " ";
            // Example: rows {"id","5"}, {null,"x"}, {"name","'A'"} with "sp" give "exec sp @id=5,
            // @name='A'". The separator becomes a comma after the first written pair.
            for (int i = 0; i < nameValues.GetLength(0); i++)
                if (nameValues[i, 0] != null)
                {
                    script += separator + "@" + nameValues[i, 0] + "=" + nameValues[i, 1];
                    separator = ", ";
                }
            return script;
        }

        public void WriteFile(string text, string path, bool append)
        {
            // path is a site-relative path mapped to disk, and its folder is created first so the
            // write has somewhere to go.
            string file = HttpContext.Current.Server.MapPath(path);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            if (append)
                File.AppendAllText(file, text);
            else
                File.WriteAllText(file, text);
        }

        // True when the DataSet is missing or its first table is missing or empty.
        public bool isObjNull(string kind, object value, int count)
        {
            DataSet ds = value as DataSet;
            // Any value that is not a DataSet counts as missing.
            return ds == null || ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0;
        }

        // Exchange and segment of the user's segment, e.g. "NSE - FO".
        public string GetExchangeName()
        {
            using (SqlConnection con = new SqlConnection(ConfigurationManager.AppSettings["DBConnectionDefault"]))
            using (SqlCommand cmd = new SqlCommand("select e.exh_shortname + ' - ' + c.exch_segmentid from tbl_master_companyexchange c, tbl_master_exchange e where e.exh_id = c.exch_exchid and c.exch_internalid = @segment", con))
            {
                // A missing session value converts to 0.
                cmd.Parameters.AddWithValue("@segment", Convert.ToInt32(HttpContext.Current.Session["usersegid"]));
                con.Open();
                // No matching row gives "" rather than null.
                return Convert.ToString(cmd.ExecuteScalar());
            }
        }
    }
}
