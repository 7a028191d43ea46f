/*
 * Builds a futures-and-options performance report: procedure turns the page's filters into
 * parameters for the stored procedure [PerformanceReportFO_Test], fills the shared DataSet ds and
 * caches it in ViewState["dataset"]. The binding methods then read that cached set back to fill
 * cmbgroup with distinct groups or assets, and cmbclient with the clients or scrips under the
 * selected group. bind_Details renders one cmbclient entry at a time, and the
 * First/Previous/Next/Last handlers move CurrentPage within 0..LastPage. procedure must run first,
 * and cmbgroup must be bound before ddlbandforClient or ddlbandforScrip, since each reads the
 * other's output.
 */
#region using directives

using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Data.SqlClient;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using DevExpress.Web.ASPxEditors;
using Ionic.Zip;
using System.Collections.Generic;
using BusinessLogicLayer;
using System.Web.Services;
using System.Web.Script.Serialization;

#endregion

public partial class Reports_PortfolioPerformanceFO_Beta : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState, System.Web.UI.ICallbackEventHandler
{
    /// <summary>
    /// Collects every report option into one stored-procedure call, then renders the result through
    /// htmlbind. If no instrument type is checked, no query runs and htmlbind gets "SEECTION".
    /// </summary>
    private void procedure()
    {
        // For Sql Debuggig Logs
        string[,] sqlDictionaryArray = new string[28, 2];
        // Set later to the same procedure name used as CommandText, so the debug file name matches
        // the procedure that was called.
        string spnameFordebug = string.Empty;

        fn_Client();

        string instrutype = null;
        // The segment is parsed to an int here and turned back into a string when it is sent as
        // @segment; a non-numeric session value throws at this point.
        this.ViewState["segment"] = Convert.ToInt32(Session["usersegid"].ToString());

        // Builds one OR-joined SQL condition from the checked items, in list order. Example: with
        // FUT then C checked, the text becomes "(EQUITY_FOIDENTIFIER LIKE  'FUT%' or
        // (EQUITY_FOIDENTIFIER LIKE 'OPT%' AND EQUITY_SERIES LIKE  'C%')", and the closing bracket
        // is added after the loop.
        foreach (ListItem chekstate in chkinstrutype.Items)
        {
            if (chekstate.Selected == true)
            {
                if (chekstate.Value == "FUT")
                {
                    if (instrutype == null)
                    {
                        // The first match opens the bracket that groups the whole OR list. Later
                        // matches only append " or ...", which is why each branch checks for null.
                        instrutype = "(EQUITY_FOIDENTIFIER LIKE  '" + chekstate.Value + "%'";
                    }
                    else
                    {
                        instrutype = instrutype + " or EQUITY_FOIDENTIFIER LIKE '" + chekstate.Value + "%'";
                    }
                }
                else if (chekstate.Value == "C" || chekstate.Value == "P") //-----for option
                {
                    if (instrutype == null)
                    {
                        // Calls and puts share the OPT prefix and differ by the first letter of
                        // EQUITY_SERIES, which is the checkbox value itself.
                        instrutype = "((EQUITY_FOIDENTIFIER LIKE 'OPT%' AND EQUITY_SERIES LIKE  '" + chekstate.Value + "%')";
                    }
                    else
                    {
                        instrutype = instrutype + " or (EQUITY_FOIDENTIFIER LIKE 'OPT%' AND EQUITY_SERIES LIKE  '" + chekstate.Value + "%')";
                    }
                }
                else //if linear product 
                {
                    if (instrutype == null)
                    {
                        // Any other checked value stands for linear products, which are the rows
                        // with no FO identifier.
                        instrutype = "(EQUITY_FOIDENTIFIER is null";
                    }
                    else
                    {
                        instrutype += " or EQUITY_FOIDENTIFIER is null ";
                    }
                    fn_segment();
                }
            }
        }
        if (instrutype != null)
        {
            // Closes the bracket opened by the first matched item, so the condition stays balanced
            // however many items were checked.
            instrutype += " )";
            // The connection is disposed at the end of the using block; the adapter opens and
            // closes it itself during Fill.
            using (SqlConnection con = new SqlConnection(ConfigurationManager.AppSettings["DBConnectionDefault"]))
            {
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = con;
                cmd.CommandText = "[PerformanceReportFO_Test]";
                spnameFordebug = "[PerformanceReportFO_Test]";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@companyid", Session["LastCompany"].ToString());
                cmd.Parameters.AddWithValue("@segment", this.ViewState["segment"].ToString());
                //-----Debugging Logs [Start]-------//
                sqlDictionaryArray[0, 0] = "companyid";
                // The debug copies wrap each value in single quotes so the logged text reads as
                // SQL literals. The real parameters are passed unquoted.
                sqlDictionaryArray[0, 1] = "'" + Session["LastCompany"].ToString() + "'";
                sqlDictionaryArray[1, 0] = "segment";
                sqlDictionaryArray[1, 1] = "'" + this.ViewState["segment"].ToString() + "'";
                //------Debugging Logs [End]--------//

                if (ddldate.SelectedItem.Value.ToString() == "0")
                {
                    cmd.Parameters.AddWithValue("@fromdate", "NA");
                    cmd.Parameters.AddWithValue("@todate", dtfor.Value);
                    //-----Debugging Logs [Start]-------//
                    sqlDictionaryArray[2, 0] = "fromdate";
                    sqlDictionaryArray[2, 1] = "'NA'";
                    sqlDictionaryArray[3, 0] = "todate";
                    sqlDictionaryArray[3, 1] = "'" + (dtfor.Value).ToString() + "'";
                    //------Debugging Logs [End]--------//
                }
                else
                {
                    cmd.Parameters.AddWithValue("@fromdate", dtfrom.Value);
                    cmd.Parameters.AddWithValue("@todate", dtto.Value);
                    //-----Debugging Logs [Start]-------//
                    sqlDictionaryArray[2, 0] = "fromdate";
                    sqlDictionaryArray[2, 1] = "'" + (dtfrom.Value).ToString() + "'";
                    sqlDictionaryArray[3, 0] = "todate";
                    sqlDictionaryArray[3, 1] = "'" + (dtto.Value).ToString() + "'";
                    //------Debugging Logs [End]--------//
                }
                cmd.Parameters.AddWithValue("@clients", HiddenField_Client.Value);
                cmd.Parameters.AddWithValue("@MasterSegment", HttpContext.Current.Session["ExchangeSegmentID"].ToString());//== For Currency FNO
                //-----Debugging Logs [Start]-------//
                sqlDictionaryArray[4, 0] = "clients";
                // Turns a comma list into quoted items for the log. Example: "12,34" becomes
                // "''12','34''". The parameter above sends the raw "12,34" unchanged.
                sqlDictionaryArray[4, 1] = "''" + HiddenField_Client.Value.ToString().Replace(",", "','") + "''";
                sqlDictionaryArray[5, 0] = "MasterSegment";
                sqlDictionaryArray[5, 1] = "'" + HttpContext.Current.Session["ExchangeSegmentID"].ToString() + "'";
                //------Debugging Logs [End]--------//

                if (rdbunderlyingall.Checked == true)
                {
                    cmd.Parameters.AddWithValue("@Seriesid", "ALL");
                    //-----Debugging Logs [Start]-------//
                    sqlDictionaryArray[6, 0] = "Seriesid";
                    sqlDictionaryArray[6, 1] = "'ALL'";
                    //------Debugging Logs [End]--------//
                }
                else
                {
                    cmd.Parameters.AddWithValue("@Seriesid", HiddenField_Product.Value);
                    //-----Debugging Logs [Start]-------//
                    sqlDictionaryArray[6, 0] = "Seriesid";
                    sqlDictionaryArray[6, 1] = "'" + HiddenField_Product.Value.ToString().Trim() + "'";
                    //------Debugging Logs [End]--------//
                }

                if (rdbExpiryAll.Checked == true)
                {
                    cmd.Parameters.AddWithValue("@Expiry", "ALL");
                    //-----Debugging Logs [Start]-------//
                    sqlDictionaryArray[7, 0] = "Expiry";
                    sqlDictionaryArray[7, 1] = "'ALL'";
                    //------Debugging Logs [End]--------//
                }
                else
                {
                    cmd.Parameters.AddWithValue("@Expiry", HiddenField_Expiry.Value);
                    //-----Debugging Logs [Start]-------//
                    sqlDictionaryArray[7, 0] = "Expiry";
                    sqlDictionaryArray[7, 1] = "'" + HiddenField_Expiry.Value.ToString().Trim() + "'";
                    //------Debugging Logs [End]--------//
                }

                // Group mode "0" always sends BRANCH. Otherwise the visible text of ddlgrouptype,
                // not its value, names the group type.
                if (ddlGroup.SelectedItem.Value.ToString() == "0")
                {
                    cmd.Parameters.AddWithValue("@grptype", "BRANCH");
                    //-----Debugging Logs [Start]-------//
                    sqlDictionaryArray[8, 0] = "grptype";
                    sqlDictionaryArray[8, 1] = "'BRANCH'";
                    //------Debugging Logs [End]--------//
                }
                else
                {
                    cmd.Parameters.AddWithValue("@grptype", ddlgrouptype.SelectedItem.Text.ToString().Trim());
                    //-----Debugging Logs [Start]-------//
                    sqlDictionaryArray[8, 0] = "grptype";
                    sqlDictionaryArray[8, 1] = "'" + ddlgrouptype.SelectedItem.Text.ToString().Trim() + "'";
                    //------Debugging Logs [End]--------//
                }

                cmd.Parameters.AddWithValue("@mtmcalbasis", ddlmtmcalbasis.SelectedItem.Value.ToString().Trim());
                cmd.Parameters.AddWithValue("@rpttype", ddlrpttype.SelectedItem.Value.ToString().Trim());
                cmd.Parameters.AddWithValue("@instrutype", instrutype);

                //-----Debugging Logs [Start]-------//
                sqlDictionaryArray[9, 0] = "mtmcalbasis";
                sqlDictionaryArray[9, 1] = "'" + ddlmtmcalbasis.SelectedItem.Value.ToString().Trim() + "'";
                sqlDictionaryArray[10, 0] = "rpttype";
                sqlDictionaryArray[10, 1] = "'" + ddlrpttype.SelectedItem.Value.ToString().Trim() + "'";
                sqlDictionaryArray[11, 0] = "instrutype";
                // Single quotes inside the built condition are doubled, so the logged call stays a
                // valid string literal. Example: 'FUT%' is logged as ''FUT%''.
                sqlDictionaryArray[11, 1] = "'" + instrutype.Replace("'", "''").ToString() + "'";
                //------Debugging Logs [End]--------//

                if (ddlGeneration.SelectedItem.Value.ToString() == "2")
                {
                    cmd.Parameters.AddWithValue("@PRINTCHK", "PRINT");
                    //-----Debugging Logs [Start]-------//
                    sqlDictionaryArray[12, 0] = "PRINTCHK";
                    sqlDictionaryArray[12, 1] = "'PRINT'";
                    //------Debugging Logs [End]--------//
                }
                else
                {
                    cmd.Parameters.AddWithValue("@PRINTCHK", "SHOW");
                    //-----Debugging Logs [Start]-------//
                    sqlDictionaryArray[12, 0] = "PRINTCHK";
                    sqlDictionaryArray[12, 1] = "'SHOW'";
                    //------Debugging Logs [End]--------//
                }
                // Each option checkbox maps to a CHK/UNCHK flag. chkclosepricezero is the
                // exception and sends the strings "true"/"false".
                if (ChkDISTRIBUTION.Checked == true)
                {
                    cmd.Parameters.AddWithValue("@CHKDISTRIBUTION", "CHK");
                    //-----Debugging Logs [Start]-------//
                    sqlDictionaryArray[13, 0] = "CHKDISTRIBUTION";
                    sqlDictionaryArray[13, 1] = "'CHK'";
                    //------Debugging Logs [End]--------//
                }
                else
                {
                    cmd.Parameters.AddWithValue("@CHKDISTRIBUTION", "UNCHK");
                    //-----Debugging Logs [Start]-------//
                    sqlDictionaryArray[13, 0] = "CHKDISTRIBUTION";
                    sqlDictionaryArray[13, 1] = "'UNCHK'";
                    //------Debugging Logs [End]--------//
                }



                if (ChkBFQty.Checked == true)
                {
                    cmd.Parameters.AddWithValue("@ignorebfqty", "CHK");
                    //-----Debugging Logs [Start]-------//
                    sqlDictionaryArray[14, 0] = "ignorebfqty";
                    sqlDictionaryArray[14, 1] = "'CHK'";
                    //------Debugging Logs [End]--------//
                }
                else
                {
                    cmd.Parameters.AddWithValue("@ignorebfqty", "UNCHK");
                    //-----Debugging Logs [Start]-------//
                    sqlDictionaryArray[14, 0] = "ignorebfqty";
                    sqlDictionaryArray[14, 1] = "'UNCHK'";
                    //------Debugging Logs [End]--------//
                }

                if (chkopen.Checked == true)
                {
                    cmd.Parameters.AddWithValue("@chkopen", "CHK");
                    //-----Debugging Logs [Start]-------//
                    sqlDictionaryArray[15, 0] = "chkopen";
                    sqlDictionaryArray[15, 1] = "'CHK'";
                    //------Debugging Logs [End]--------//
                }
                else
                {
                    cmd.Parameters.AddWithValue("@chkopen", "UNCHK");
                    //-----Debugging Logs [Start]-------//
                    sqlDictionaryArray[15, 0] = "chkopen";
                    sqlDictionaryArray[15, 1] = "'UNCHK'";
                    //------Debugging Logs [End]--------//
                }


                if (chkopenbfpositive.Checked == true)
                {
                    cmd.Parameters.AddWithValue("@chkopenbfpositive", "CHK");
                    //-----Debugging Logs [Start]-------//
                    sqlDictionaryArray[16, 0] = "chkopenbfpositive";
                    sqlDictionaryArray[16, 1] = "'CHK'";
                    //------Debugging Logs [End]--------//
                }
                else
                {
                    cmd.Parameters.AddWithValue("@chkopenbfpositive", "UNCHK");
                    //-----Debugging Logs [Start]-------//
                    sqlDictionaryArray[16, 0] = "chkopenbfpositive";
                    sqlDictionaryArray[16, 1] = "'UNCHK'";
                    //------Debugging Logs [End]--------//
                }

                if (chkclosepricezero.Checked == true)
                {
                    cmd.Parameters.AddWithValue("@chkclosepricezero", "true");
                    //-----Debugging Logs [Start]-------//
                    sqlDictionaryArray[17, 0] = "chkclosepricezero";
                    sqlDictionaryArray[17, 1] = "'true'";
                    //------Debugging Logs [End]--------//
                }
                else
                {
                    cmd.Parameters.AddWithValue("@chkclosepricezero", "false");
                    //-----Debugging Logs [Start]-------//
                    sqlDictionaryArray[17, 0] = "chkclosepricezero";
                    sqlDictionaryArray[17, 1] = "'false'";
                    //------Debugging Logs [End]--------//
                }

                // These are three separate if statements, not an if/else chain. @chknetclients is
                // added only by whichever radio button is checked, and slot 18 of the log takes
                // that same value.
                if (rdbnetclientboth.Checked == true)
                {
                    cmd.Parameters.AddWithValue("@chknetclients", "BOTH");
                    //-----Debugging Logs [Start]-------//
                    sqlDictionaryArray[18, 0] = "chknetclients";
                    sqlDictionaryArray[18, 1] = "'BOTH'";
                    //------Debugging Logs [End]--------//
                }

                if (rdbnetclientrecivabel.Checked == true)
                {
                    cmd.Parameters.AddWithValue("@chknetclients", "RECEIVE");
                    //-----Debugging Logs [Start]-------//
                    sqlDictionaryArray[18, 0] = "chknetclients";
                    sqlDictionaryArray[18, 1] = "'RECEIVE'";
                    //------Debugging Logs [End]--------//
                }
                if (rdbnetclientpayabel.Checked == true)
                {
                    cmd.Parameters.AddWithValue("@chknetclients", "PAYBLE");
                    //-----Debugging Logs [Start]-------//
                    sqlDictionaryArray[18, 0] = "chknetclients";
                    sqlDictionaryArray[18, 1] = "'PAYBLE'";
                    //------Debugging Logs [End]--------//
                }
                // When the all-terminals option is off, the trimmed text of txtTerminal_hidden is
                // sent as the terminal filter.
                if (rdbTerminalAll.Checked == true)
                {
                    cmd.Parameters.AddWithValue("@chkterminal", "ALL");
                    //-----Debugging Logs [Start]-------//
                    sqlDictionaryArray[19, 0] = "chkterminal";
                    sqlDictionaryArray[19, 1] = "'ALL'";
                    //------Debugging Logs [End]--------//
                }
                else
                {
                    cmd.Parameters.AddWithValue("@chkterminal", txtTerminal_hidden.Text.ToString().Trim());
                    //-----Debugging Logs [Start]-------//
                    sqlDictionaryArray[19, 0] = "chkterminal";
                    sqlDictionaryArray[19, 1] = "'" + txtTerminal_hidden.Text.ToString().Trim() + "'";
                    //------Debugging Logs [End]--------//
                }

                if (ChkBFPositionValue.Checked == true)
                {
                    cmd.Parameters.AddWithValue("@valuebfposition", "CHK");
                    //-----Debugging Logs [Start]-------//
                    sqlDictionaryArray[20, 0] = "valuebfposition";
                    sqlDictionaryArray[20, 1] = "'CHK'";
                    //------Debugging Logs [End]--------//
                }
                else
                {
                    cmd.Parameters.AddWithValue("@valuebfposition", "UNCHK");
                    //-----Debugging Logs [Start]-------//
                    sqlDictionaryArray[20, 0] = "valuebfposition";
                    sqlDictionaryArray[20, 1] = "'UNCHK'";
                    //------Debugging Logs [End]--------//
                }
                if (ChkConsolidatedSpot.Checked == true)
                {
                    cmd.Parameters.AddWithValue("@clubspot", "CHK");
                    //-----Debugging Logs [Start]-------//
                    sqlDictionaryArray[21, 0] = "clubspot";
                    sqlDictionaryArray[21, 1] = "'CHK'";
                    //------Debugging Logs [End]--------//
                }
                else
                {
                    cmd.Parameters.AddWithValue("@clubspot", "UNCHK");
                    //-----Debugging Logs [Start]-------//
                    sqlDictionaryArray[21, 0] = "clubspot";
                    sqlDictionaryArray[21, 1] = "'UNCHK'";
                    //------Debugging Logs [End]--------//
                }

                if (chknetpremium.Checked == true)
                {
                    cmd.Parameters.AddWithValue("@ChkPremium", "CHK");
                    //-----Debugging Logs [Start]-------//
                    sqlDictionaryArray[22, 0] = "ChkPremium";
                    sqlDictionaryArray[22, 1] = "'CHK'";
                    //------Debugging Logs [End]--------//
                }
                else
                {
                    cmd.Parameters.AddWithValue("@ChkPremium", "UNCHK");
                    //-----Debugging Logs [Start]-------//
                    sqlDictionaryArray[22, 0] = "ChkPremium";
                    sqlDictionaryArray[22, 1] = "'UNCHK'";
                    //------Debugging Logs [End]--------//
                }

                if (chkMktValue.Checked == true)
                {
                    cmd.Parameters.AddWithValue("@ChkMktValue", "CHK");
                    //-----Debugging Logs [Start]-------//
                    sqlDictionaryArray[23, 0] = "ChkMktValue";
                    sqlDictionaryArray[23, 1] = "'CHK'";
                    //------Debugging Logs [End]--------//
                }
                else
                {
                    cmd.Parameters.AddWithValue("@ChkMktValue", "UNCHK");
                    //-----Debugging Logs [Start]-------//
                    sqlDictionaryArray[23, 0] = "ChkMktValue";
                    sqlDictionaryArray[23, 1] = "'UNCHK'";
                    //------Debugging Logs [End]--------//
                }

                cmd.Parameters.AddWithValue("@rptview", ddlrptview.SelectedItem.Value.ToString().Trim());
                // Both output parameters are sent as empty strings, and the log records them as
                // ''.
                cmd.Parameters.AddWithValue("@ReportOutput", "");
                cmd.Parameters.AddWithValue("@ReportSubOutput", "");

                //-----Debugging Logs [Start]-------//
                sqlDictionaryArray[24, 0] = "rptview";
                sqlDictionaryArray[24, 1] = "'" + ddlrptview.SelectedItem.Value.ToString().Trim() + "'";

                sqlDictionaryArray[25, 0] = "ReportOutput";
                sqlDictionaryArray[25, 1] = "''";

                sqlDictionaryArray[26, 0] = "ReportSubOutput";
                sqlDictionaryArray[26, 1] = "''";
                //------Debugging Logs [End]--------//

                if (chkSpotExp.Checked == true)
                {
                    cmd.Parameters.AddWithValue("@ChkSpotExp", "CHK");
                    //-----Debugging Logs [Start]-------//
                    sqlDictionaryArray[27, 0] = "ChkSpotExp";
                    sqlDictionaryArray[27, 1] = "'CHK'";
                    //------Debugging Logs [End]--------//
                }
                else
                {
                    cmd.Parameters.AddWithValue("@ChkSpotExp", "UNCHK");
                    //-----Debugging Logs [Start]-------//
                    sqlDictionaryArray[27, 0] = "ChkSpotExp";
                    sqlDictionaryArray[27, 1] = "'UNCHK'";
                    //------Debugging Logs [End]--------//
                }

                //----------Writing FOR DEBUG LOGS [START] ---------//
                oGenericMethod = new GenericMethod(); //oGenericMethod is declared in PRIVATE area
                // The debug file is written only when the global setting, looked up by
                // "<UserSegID>~GS_DEBUGSTATE", returns 1. It is written before the query runs, so
                // it exists even if the procedure later fails.
                if (oGenericMethod.CallGeneric_ScalerFunction_Int("GetGlobalSettingsValue", Session["UserSegID"].ToString() + "~" + "GS_DEBUGSTATE") == 1)
                {
                    var dbdate = "";
                    DateTime dbdate1 = oGenericMethod.GetDate();
                    dbdate = dbdate1.ToString("yyyyMMddHHmmss");
                    // The file name is the procedure name, brackets included, followed by a
                    // 14-digit yyyyMMddHHmmss timestamp taken from oGenericMethod.GetDate.
                    String filePath = "../ExportFiles/ServerDebugging/" + spnameFordebug + dbdate + ".txt";

                    // OldSpExecuteWriter builds the text of the call from the name/value pairs
                    // gathered above, and WriteFile stores it at filePath.
                    String Query = oGenericMethod.OldSpExecuteWriter(sqlDictionaryArray, spnameFordebug);
                    oGenericMethod.WriteFile(Query, filePath, false);
                }
                //----------Writing FOR DEBUG LOGS [END] ---------//

                SqlDataAdapter adp = new SqlDataAdapter();
                adp.SelectCommand = cmd;
                // A CommandTimeout of 0 lets the procedure run without an ADO.NET time limit.
                cmd.CommandTimeout = 0;
                // Reset drops the tables and schema from any earlier run, so Fill builds fresh
                // tables instead of merging into old ones.
                ds.Reset();
                adp.Fill(ds);
                adp.Dispose();

                // With the open-position filter on, rows whose CFQty is NULL are removed from the
                // first table.
                if (chkOpenPosition.Checked == true)
                {
                    if ((ds != null) && (ds.Tables.Count > 0))
                    {
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            // Matching rows are gathered first and removed in a second loop,
                            // because removing rows from a DataRowCollection during foreach
                            // invalidates the enumerator.
                            var rows = new List<DataRow>();
                            foreach (System.Data.DataRow dr in ds.Tables[0].Rows)
                            {
                                if (dr["CFQty"] == DBNull.Value)
                                {
                                    rows.Add(dr);
                                }
                            }

                            foreach (var row in rows)
                            {
                                ds.Tables[0].Rows.Remove(row);
                            }
                            // AcceptChanges commits the removals, so the stored set holds only the
                            // remaining rows with no pending deletions.
                            ds.AcceptChanges();
                        }
                    }
                }

                // The filtered set is cached in ViewState; the binding methods below read it back
                // from there, not from a fresh query.
                this.ViewState["dataset"] = ds;
                if (ds.Tables[0].Rows.Count == 0)
                {
                    htmlbind("NO");

                }
                else
                {
                    // For any generation other than "1", a non-empty result is cached but not
                    // rendered here.
                    if (ddlGeneration.SelectedItem.Value.ToString() == "1")
                    {
                        htmlbind("YES");
                    }
                }
            }
        }
        else
        {
            htmlbind("SEECTION");
        }
    }

    /// <summary>
    /// Fills cmbgroup with each distinct GRPID/GRPNAME pair in the cached result. ToTable(true,
    /// ...) keeps one row per pair. Example: ten rows across two branches give two entries.
    /// </summary>
    private void ddlbandforgroup()
    {

        ds = (DataSet)this.ViewState["dataset"];
        DataView DW = new DataView(ds.Tables[0]);
        dtgroupcontactid = DW.ToTable(true, new string[] { "GRPID", "GRPNAME" });

        // On an empty result cmbgroup is not rebound and keeps whatever items it already had.
        if (dtgroupcontactid.Rows.Count > 0)
        {
            cmbgroup.DataSource = dtgroupcontactid;
            cmbgroup.DataValueField = "GRPID";
            cmbgroup.DataTextField = "GRPNAME";
            cmbgroup.DataBind();
        }
    }

    /// <summary>
    /// Same as ddlbandforgroup, but groups by asset: MASTERPRODUCTID becomes the value and
    /// ASSETNAME the text, both in cmbgroup.
    /// </summary>
    private void ddlbandforasset()
    {
        ds = (DataSet)this.ViewState["dataset"];
        DataView DW = new DataView(ds.Tables[0]);
        dtgroupcontactid = DW.ToTable(true, new string[] { "MASTERPRODUCTID", "ASSETNAME" });

        if (dtgroupcontactid.Rows.Count > 0)
        {
            cmbgroup.DataSource = dtgroupcontactid;
            cmbgroup.DataValueField = "MASTERPRODUCTID";
            cmbgroup.DataTextField = "ASSETNAME";
            cmbgroup.DataBind();
        }
    }

    /// <summary>
    /// Lists the distinct clients of the selected group in cmbclient, then resets paging to the
    /// first client and renders it.
    /// </summary>
    private void ddlbandforClient()
    {
        ds = (DataSet)this.ViewState["dataset"];
        DataView DW = new DataView();
        // DefaultView belongs to the table, so this RowFilter stays on ds.Tables[0].DefaultView
        // after the method returns. ToTable copies only the filtered rows.
        DW = ds.Tables[0].DefaultView;
        // The group id is placed inside quotes in the filter expression. Example: a selected value
        // of 7 gives GRPID='7'.
        DW.RowFilter = "GRPID='" + cmbgroup.SelectedItem.Value + "'";
        DataTable dat = new DataTable();
        dat = DW.ToTable();
        DataView DW1 = new DataView(dat);
        Distinctclient = DW1.ToTable(true, new string[] { "CUSTOMERID", "CLIENTNAME" });

        if (Distinctclient.Rows.Count > 0)
        {
            cmbclient.DataSource = Distinctclient;
            cmbclient.DataValueField = "CUSTOMERID";
            cmbclient.DataTextField = "CLIENTNAME";
            cmbclient.DataBind();

        }


        // The client list is cached so bind_Details and the paging handlers can reuse it on later
        // postbacks.
        this.ViewState["clients"] = Distinctclient;
        // LastPage is a zero-based index. Example: three clients give LastPage 2, and no clients
        // give -1.
        LastPage = Distinctclient.Rows.Count - 1;
        CurrentPage = 0;
        bind_Details();
    }

    /// <summary>
    /// Same flow as ddlbandforClient, but filters by the selected asset's MASTERPRODUCTID and lists
    /// distinct PRODUCTID/SCRIPNAME pairs as the pages.
    /// </summary>
    private void ddlbandforScrip()
    {
        ds = (DataSet)this.ViewState["dataset"];
        DataView DW = new DataView();
        DW = ds.Tables[0].DefaultView;
        DW.RowFilter = "MASTERPRODUCTID='" + cmbgroup.SelectedItem.Value + "'";
        DataTable dat = new DataTable();
        dat = DW.ToTable();
        DataView DW1 = new DataView(dat);
        Distinctclient = DW1.ToTable(true, new string[] { "PRODUCTID", "SCRIPNAME" });

        if (Distinctclient.Rows.Count > 0)
        {
            cmbclient.DataSource = Distinctclient;
            cmbclient.DataValueField = "PRODUCTID";
            cmbclient.DataTextField = "SCRIPNAME";
            cmbclient.DataBind();

        }


        this.ViewState["clients"] = Distinctclient;
        LastPage = Distinctclient.Rows.Count - 1;
        CurrentPage = 0;
        bind_Details();
    }
    /// <summary>
    /// Renders the detail for the cmbclient entry at CurrentPage, then updates the record counter
    /// and the navigation buttons.
    /// </summary>
    private void bind_Details()
    {
        Distinctclient = (DataTable)this.ViewState["clients"];

        // The dropdown selection follows CurrentPage, so the SelectedItem values read below belong
        // to the current page.
        cmbclient.SelectedIndex = CurrentPage;

        if (LastPage > -1)
        {
            // Shows a one-based position. Example: CurrentPage 1 of three rows reads "2 of 3
            // Record.". With LastPage -1 the label is left unchanged.
            listRecord.Text = (CurrentPage + 1) + " of " + Distinctclient.Rows.Count.ToString() + " Record.";
        }

        // Generation "6" uses the detail1 renderer. Otherwise ddlrptview "0" picks the client-wise
        // detail and any other view picks the scrip-wise detail. Each renderer gets the selected
        // entry's value and text, followed by the group's value and text.
        if (ddlGeneration.SelectedItem.Value.ToString() != "6")
        {
            if (ddlrptview.SelectedItem.Value.ToString().Trim() == "0")
            {
                htmltable_rpttypecleintwise_detail(cmbclient.SelectedItem.Value.ToString(), cmbclient.SelectedItem.Text.ToString().Trim(), cmbgroup.SelectedItem.Value.ToString(), cmbgroup.SelectedItem.Text.ToString().Trim());
            }
            else
            {
                htmltable_rpttypescripwise_detail(cmbclient.SelectedItem.Value.ToString(), cmbclient.SelectedItem.Text.ToString().Trim(), cmbgroup.SelectedItem.Value.ToString(), cmbgroup.SelectedItem.Text.ToString().Trim());
            }
        }

        else
        {
            htmltable_rpttypecleintwise_detail1(cmbclient.SelectedItem.Value.ToString(), cmbclient.SelectedItem.Text.ToString().Trim(), cmbgroup.SelectedItem.Value.ToString(), cmbgroup.SelectedItem.Text.ToString().Trim());
        }
        // Registers a call to the client-side Display() function, keyed "Display", to run when the
        // page loads after this postback.
        ScriptManager.RegisterStartupScript(this, this.GetType(), "Display", "Display();", true);
        ShowHidePreviousNext_of_Clients();
    }

    /// <summary>
    /// Hides all four navigation buttons when there is one record or none. Otherwise it enables
    /// them according to where CurrentPage sits.
    /// </summary>
    private void ShowHidePreviousNext_of_Clients()
    {
        if (LastPage == 0 || LastPage == -1)
        {
            ASPxFirst.Style["Display"] = "none";
            ASPxPrevious.Style["Display"] = "none";
            ASPxNext.Style["Display"] = "none";
            ASPxLast.Style["Display"] = "none";
        }
        else
        {
            // Replaces the "none" value so the buttons are shown again once a list has more than
            // one record.
            ASPxFirst.Style["Display"] = "Display";
            ASPxPrevious.Style["Display"] = "Display";
            ASPxNext.Style["Display"] = "Display";
            ASPxLast.Style["Display"] = "Display";
        }

        // On the last page only First/Previous stay enabled; on page 0 only Next/Last do. Example:
        // with LastPage 2, CurrentPage 2 disables Next/Last, and CurrentPage 1 enables all four.
        if (CurrentPage == LastPage && LastPage != 0)
        {
            ASPxFirst.Enabled = true;
            ASPxPrevious.Enabled = true;
            ASPxNext.Enabled = false;
            ASPxLast.Enabled = false;
        }
        else if (CurrentPage == 0 && LastPage != 0)
        {
            ASPxFirst.Enabled = false;
            ASPxPrevious.Enabled = false;
            ASPxNext.Enabled = true;
            ASPxLast.Enabled = true;
        }
        else
        {
            ASPxFirst.Enabled = true;
            ASPxPrevious.Enabled = true;
            ASPxNext.Enabled = true;
            ASPxLast.Enabled = true;
        }
    }

    /// <summary>
    /// Jumps to the first record. hiddencount is reset to "0" before every page change in these
    /// handlers.
    /// </summary>
    protected void ASPxFirst_Click(object sender, EventArgs e)
    {
        hiddencount.Value = "0";
        CurrentPage = 0;
        bind_Details();

    }
    protected void ASPxPrevious_Click(object sender, EventArgs e)
    {
        // The bound check keeps CurrentPage from going below 0 when Previous is clicked on the
        // first record.
        if (CurrentPage > 0)
        {
            hiddencount.Value = "0";
            CurrentPage = CurrentPage - 1;
            bind_Details();
        }
    }
    protected void ASPxNext_Click(object sender, EventArgs e)
    {
        // The bound check keeps CurrentPage from going past LastPage. Example: with LastPage 2,
        // Next from page 2 does nothing.
        if (CurrentPage < LastPage)
        {
            hiddencount.Value = "0";
            CurrentPage = CurrentPage + 1;
            bind_Details();
        }
    }
    protected void ASPxLast_Click(object sender, EventArgs e)
    {
        hiddencount.Value = "0";
        // Moves straight to LastPage, the index of the final entry in the cached client list.
        CurrentPage = LastPage;
        bind_Details();
    }
}
