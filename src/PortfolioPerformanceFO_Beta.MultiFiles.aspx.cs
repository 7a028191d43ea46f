/*
 * Handles a callback and an export button for a futures-and-options portfolio performance report
 * page. The callback takes the report type from the first '~'-separated part of its parameter.
 * SPCALL then checks the view, group and generation dropdowns against each other. A combination it
 * does not allow becomes a message in the panel's cpIsSpData property for the client script.
 * Otherwise MultiFilesProcedure builds an instrument filter and parameters from the page controls,
 * runs the PerformanceReportFO stored procedure into the shared ds field, and the result is kept
 * in Session["dsFetch"] for later export steps.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Data.SqlClient;
using BusinessLogicLayer;
using DevExpress.Web;

public partial class Reports_PortfolioPerformanceFO_Beta : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState, System.Web.UI.ICallbackEventHandler
{
    /// <summary>
    /// Entry point for the callback panel. The parameter is a '~'-joined string and only its first
    /// part is used, as the report type handed to SPCALL.
    /// </summary>
    protected void GnrcCallBackPanel_Callback(object source, DevExpress.Web.ASPxClasses.CallbackEventArgsBase e)
    {
        // Both client properties are cleared first so a value set by an earlier callback is not
        // sent back again; if no later step sets cpIsSpData it reaches the client as null.
        GnrcCallBackPanel.JSProperties["cpIsSpData"] = null;
        GnrcCallBackPanel.JSProperties["cpDateSat"] = null;
        string strRevised = e.Parameter;
        // For example "X~Y" splits to ["X", "Y"] and "X" becomes the report type; a parameter
        // without '~' is used whole.
        string[] strSplitArr = strRevised.Split('~');
        string strReportType = strSplitArr[0];
        SPCALL(strReportType);
    }
    /// <summary>
    /// Decides what the callback returns: a rule message, "No Record Found!!!", or the report type
    /// itself on success. Exactly one of these paths runs per call. The stored procedure is reached
    /// only from the last else branch, so no data is fetched for any rejected combination.
    /// </summary>
    private void SPCALL(string rptType)
    {
        // With view "1" the procedure is never run. Generation values "4", "5", "7" and "8" get a
        // message. Any other generation value leaves cpIsSpData as it was, which is null when
        // coming from the callback.
        if (ddlrptview.SelectedItem.Value.ToString().Trim() == "1")
        {         
            if (ddlGeneration.SelectedItem.Value.ToString() == "4")
            {
                GnrcCallBackPanel.JSProperties["cpIsSpData"] = "Multiple Excel Files Only Available for Branch/Group - Client Wise Option!!!";
            }
            else if (ddlGeneration.SelectedItem.Value.ToString() == "5")
            {
                GnrcCallBackPanel.JSProperties["cpIsSpData"] = "Multiple Excel - Group Files Only Available for Branch/Group - Client Wise Option!!!";
            }
            else if (ddlGeneration.SelectedItem.Value.ToString() == "7")
            {
                GnrcCallBackPanel.JSProperties["cpIsSpData"] = "Send Mail as Excel Attachment Only Available for Branch/Group - Client Wise Option!!!";
            }
            else if (ddlGeneration.SelectedItem.Value.ToString() == "8")
            {
                GnrcCallBackPanel.JSProperties["cpIsSpData"] = "Send Mail as Excel Attachment - Group Only Available for Branch/Group - Client Wise Option!!!";
            }
        }
        else
        {
            // These checks run in order and the first match wins, so an earlier, broader condition
            // hides a later one with the same view, group and generation values. Every branch here
            // already has a view other than "1".
            if (ddlrptview.SelectedItem.Value.ToString().Trim() == "0" && ddlGroup.SelectedItem.Value.ToString().Trim() != "0" && ddlGeneration.SelectedItem.Value.ToString() == "7")
            {
                GnrcCallBackPanel.JSProperties["cpIsSpData"] = "Send Mail as Excel Attachment Only Available for Group by Branch Report!!!";
            }
            else if (ddlrptview.SelectedItem.Value.ToString().Trim() == "0" && ddlGroup.SelectedItem.Value.ToString().Trim() == "0" && ddlGeneration.SelectedItem.Value.ToString() == "5")
            {
                GnrcCallBackPanel.JSProperties["cpIsSpData"] = "Multiple Excel - Group Files Only Available for Group by Group Report!!!";
            }
            else if (ddlGroup.SelectedItem.Value.ToString().Trim() != "0" && ddlGeneration.SelectedItem.Value.ToString() == "4")
            {
                GnrcCallBackPanel.JSProperties["cpIsSpData"] = "Excel-Multiple Only Available for Group by Branch Report!!!";
            }
            else if (ddlGroup.SelectedItem.Value.ToString().Trim() != "0" && ddlGeneration.SelectedItem.Value.ToString() == "7")
            {
                GnrcCallBackPanel.JSProperties["cpIsSpData"] = "Send Email as Excel Attachment Only Available for Group by Branch Report!!!";
            }
            else if (ddlrptview.SelectedItem.Value.ToString().Trim() == "0" && ddlGroup.SelectedItem.Value.ToString().Trim() == "0" && ddlGeneration.SelectedItem.Value.ToString() == "8")
            {
                GnrcCallBackPanel.JSProperties["cpIsSpData"] = "Send Mail as Excel Attachment for Group Only Available for Group by Group Report!!!";
            }
            else if (ddlrptview.SelectedItem.Value.ToString().Trim() == "0" && ddlrpttype.SelectedItem.Value.ToString().Trim() == "2" && ddlGroup.SelectedItem.Value.ToString().Trim() == "0" && ddlGeneration.SelectedItem.Value.ToString() == "5")
            {
                GnrcCallBackPanel.JSProperties["cpIsSpData"] = "Excel-Multiple-Group Only Available for Group by Group Report!!!";
            }
            else
            {
                // Reached only when no rule above matched. MultiFilesProcedure returns null when
                // no instrument type is selected or the procedure returns no tables.
                ds = MultiFilesProcedure(rptType);
                // Cleared before the check so a dataset from an earlier callback is not left in
                // session when this run finds nothing.
                Session["dsFetch"] = null;
                this.oGenericMethod = new GenericMethod();
                if (this.oGenericMethod.isObjNull("DS", ds, 1) != true)
                {
                    // Echoing the report type tells the client the fetch succeeded and which
                    // output was asked for; the dataset itself travels through Session["dsFetch"].
                    GnrcCallBackPanel.JSProperties["cpIsSpData"] = rptType;
                    Session["dsFetch"] = ds;
                }
                else
                {
                    GnrcCallBackPanel.JSProperties["cpIsSpData"] = "No Record Found!!!";
                }
            }
        }
    }
    /// <summary>
    /// Builds and runs the PerformanceReportFO call from the current control values and fills the
    /// class-level ds, which is also returned. It returns null when no instrument checkbox is
    /// selected, because strSqlQry then stays null and no query runs. It also returns null when the
    /// fill yields zero tables. Each parameter is mirrored into saFieldValue as a name and a quoted
    /// literal, which is only written out when debugging is switched on.
    /// </summary>
    private DataSet MultiFilesProcedure(string reportType)
    {
        // 28 rows, indices 0 to 27, one per procedure parameter: column 0 holds the name and
        // column 1 the value as SQL literal text.
        string[,] saFieldValue = new string[28, 2];
        string strsapname = string.Empty;
        fn_Client();
        string strSqlQry = null;
        // Convert.ToInt32 throws if Session["usersegid"] is not numeric text; the value is stored
        // back as text when passed to @segment.
        this.ViewState["segment"] = Convert.ToInt32(Session["usersegid"].ToString());

        // Joins one condition per selected instrument with "or", in list order. For example, FUT
        // then C selected gives "(EQUITY_FOIDENTIFIER LIKE  'FUT%' or (EQUITY_FOIDENTIFIER LIKE
        // 'OPT%' AND EQUITY_SERIES LIKE  'C%') )" once the closing bracket is added below.
        foreach (System.Web.UI.WebControls.ListItem liInstrument in this.chkinstrutype.Items)
        {
            if (liInstrument.Selected)
            {
                if (liInstrument.Value == "FUT")
                {
                    // The first selected item opens the outer bracket; every later item appends "
                    // or ..." instead, and the bracket is closed once after the loop.
                    if (strSqlQry == null)
                    {
                        strSqlQry = "(EQUITY_FOIDENTIFIER LIKE  '" + liInstrument.Value + "%'";
                    }
                    else
                    {
                        strSqlQry = strSqlQry + " or EQUITY_FOIDENTIFIER LIKE '" + liInstrument.Value + "%'";
                    }
                }
                else if (liInstrument.Value == "C" || liInstrument.Value == "P")
                {
                    // C and P both select OPT identifiers and differ only in the series prefix
                    // they match.
                    if (strSqlQry == null)
                    {
                        strSqlQry = "((EQUITY_FOIDENTIFIER LIKE 'OPT%' AND EQUITY_SERIES LIKE  '" + liInstrument.Value + "%')";
                    }
                    else
                    {
                        strSqlQry = strSqlQry + " or (EQUITY_FOIDENTIFIER LIKE 'OPT%' AND EQUITY_SERIES LIKE  '" + liInstrument.Value + "%')";
                    }
                }
                else
                {
                    // Any other selected value matches rows with no identifier. fn_segment runs
                    // once for each such selected item.
                    if (strSqlQry == null)
                    {
                        strSqlQry = "(EQUITY_FOIDENTIFIER is null";
                    }
                    else
                    {
                        strSqlQry = strSqlQry + " or EQUITY_FOIDENTIFIER is null ";
                    }
                    fn_segment();
                }
            }
        }
        if (strSqlQry != null)
        {
            // Closes the bracket opened by the first selected item; this runs only when at least
            // one item was selected.
            strSqlQry = strSqlQry + " )";

            // The connection is never opened here; SqlDataAdapter.Fill opens a closed connection
            // and closes it again. The finally block disposes it on both return and exception.
            SqlConnection objConn = new SqlConnection(ConfigurationManager.AppSettings["DBConnectionDefault"]);

            try
            {
                SqlCommand objCmd = new SqlCommand();
                objCmd.Connection = objConn;
                objCmd.CommandText = "[PerformanceReportFO]";
                strsapname = "[PerformanceReportFO]";
                objCmd.CommandType = CommandType.StoredProcedure;

                objCmd.Parameters.AddWithValue("@companyid", Session["LastCompany"].ToString());
                objCmd.Parameters.AddWithValue("@segment", this.ViewState["segment"].ToString());
                saFieldValue[0, 0] = "companyid"; saFieldValue[0, 1] = "'" + Session["LastCompany"].ToString() + "'";
                saFieldValue[1, 0] = "segment"; saFieldValue[1, 1] = "'" + this.ViewState["segment"].ToString() + "'";
                // Date mode "0" passes a single date, dtfor, as @todate with "NA" as @fromdate;
                // any other mode passes the dtfrom to dtto range.
                if (ddldate.SelectedItem.Value.ToString() == "0")
                {
                    objCmd.Parameters.AddWithValue("@fromdate", "NA");
                    objCmd.Parameters.AddWithValue("@todate", dtfor.Value);
                    saFieldValue[2, 0] = "fromdate"; saFieldValue[2, 1] = "'NA'";
                    saFieldValue[3, 0] = "todate"; saFieldValue[3, 1] = "'" + dtfor.Value.ToString() + "'";
                }
                else
                {
                    objCmd.Parameters.AddWithValue("@fromdate", dtfrom.Value);
                    objCmd.Parameters.AddWithValue("@todate", dtto.Value);
                    saFieldValue[2, 0] = "fromdate"; saFieldValue[2, 1] = "'" + dtfrom.Value.ToString() + "'";
                    saFieldValue[3, 0] = "todate"; saFieldValue[3, 1] = "'" + dtto.Value.ToString() + "'";
                }
                objCmd.Parameters.AddWithValue("@clients", HiddenField_Client.Value);
                objCmd.Parameters.AddWithValue("@MasterSegment", System.Web.HttpContext.Current.Session["ExchangeSegmentID"].ToString());
                // The debug literal turns a comma list into quoted items. For example "A,B"
                // becomes "''A','B''"; the procedure itself receives the raw hidden-field value.
                saFieldValue[4, 0] = "clients"; saFieldValue[4, 1] = "''" + HiddenField_Client.Value.ToString().Replace(",", "','") + "''";
                saFieldValue[5, 0] = "MasterSegment"; saFieldValue[5, 1] = "'" + System.Web.HttpContext.Current.Session["ExchangeSegmentID"].ToString() + "'";
                if (rdbunderlyingall.Checked == true)
                {
                    objCmd.Parameters.AddWithValue("@Seriesid", "ALL");
                    saFieldValue[6, 0] = "Seriesid"; saFieldValue[6, 1] = "'ALL'";
                }
                else
                {
                    objCmd.Parameters.AddWithValue("@Seriesid", HiddenField_Product.Value);
                    saFieldValue[6, 0] = "Seriesid"; saFieldValue[6, 1] = "'" + HiddenField_Product.Value.ToString().Trim() + "'";
                }
                if (rdbExpiryAll.Checked == true)
                {
                    objCmd.Parameters.AddWithValue("@Expiry", "ALL");
                    saFieldValue[7, 0] = "Expiry"; saFieldValue[7, 1] = "'ALL'";
                }
                else
                {
                    objCmd.Parameters.AddWithValue("@Expiry", HiddenField_Expiry.Value);
                    saFieldValue[7, 0] = "Expiry"; saFieldValue[7, 1] = "'" + HiddenField_Expiry.Value.ToString().Trim() + "'";
                }
                // Group "0" always sends BRANCH. Any other group sends the visible text, not the
                // value, of ddlgrouptype.
                if (ddlGroup.SelectedItem.Value.ToString() == "0")
                {
                    objCmd.Parameters.AddWithValue("@grptype", "BRANCH");
                    saFieldValue[8, 0] = "grptype"; saFieldValue[8, 1] = "'BRANCH'";
                }
                else
                {
                    objCmd.Parameters.AddWithValue("@grptype", ddlgrouptype.SelectedItem.Text.ToString().Trim());
                    saFieldValue[8, 0] = "grptype"; saFieldValue[8, 1] = "'" + ddlgrouptype.SelectedItem.Text.ToString().Trim() + "'";
                }
                objCmd.Parameters.AddWithValue("@mtmcalbasis", ddlmtmcalbasis.SelectedItem.Value.ToString().Trim());
                objCmd.Parameters.AddWithValue("@rpttype", ddlrpttype.SelectedItem.Value.ToString().Trim());
                // The assembled filter text is passed as an ordinary string parameter for the
                // procedure to use.
                objCmd.Parameters.AddWithValue("@instrutype", strSqlQry);
                saFieldValue[9, 0] = "mtmcalbasis"; saFieldValue[9, 1] = "'" + ddlmtmcalbasis.SelectedItem.Value.ToString().Trim() + "'";
                saFieldValue[10, 0] = "rpttype"; saFieldValue[10, 1] = "'" + ddlrpttype.SelectedItem.Value.ToString().Trim() + "'";
                // Single quotes in the filter are doubled so the whole filter can sit inside one
                // quoted literal in the debug text.
                saFieldValue[11, 0] = "instrutype"; saFieldValue[11, 1] = "'" + strSqlQry.ToString().Replace("'", "''") + "'";
                
                // Only generation "2" sends PRINT; every other generation value sends SHOW.
                if (ddlGeneration.SelectedItem.Value.ToString() == "2")
                {
                    objCmd.Parameters.AddWithValue("@PRINTCHK", "PRINT");
                    saFieldValue[12, 0] = "PRINTCHK"; saFieldValue[12, 1] = "'PRINT'";
                }
                else
                {
                    objCmd.Parameters.AddWithValue("@PRINTCHK", "SHOW");
                    saFieldValue[12, 0] = "PRINTCHK"; saFieldValue[12, 1] = "'SHOW'";
                }
                if (ChkDISTRIBUTION.Checked == true)
                {
                    objCmd.Parameters.AddWithValue("@CHKDISTRIBUTION", "CHK");
                    saFieldValue[13, 0] = "CHKDISTRIBUTION"; saFieldValue[13, 1] = "'CHK'";
                }
                else
                {
                    objCmd.Parameters.AddWithValue("@CHKDISTRIBUTION", "UNCHK");
                    saFieldValue[13, 0] = "CHKDISTRIBUTION"; saFieldValue[13, 1] = "'UNCHK'";
                }
                if (ChkBFQty.Checked == true)
                {
                    objCmd.Parameters.AddWithValue("@ignorebfqty", "CHK");
                    saFieldValue[14, 0] = "ignorebfqty"; saFieldValue[14, 1] = "'CHK'";
                }
                else
                {
                    objCmd.Parameters.AddWithValue("@ignorebfqty", "UNCHK");
                    saFieldValue[14, 0] = "ignorebfqty"; saFieldValue[14, 1] = "'UNCHK'";
                }
                if (chkopen.Checked == true)
                {
                    objCmd.Parameters.AddWithValue("@chkopen", "CHK");
                    saFieldValue[15, 0] = "chkopen"; saFieldValue[15, 1] = "'CHK'";
                }
                else
                {
                    objCmd.Parameters.AddWithValue("@chkopen", "UNCHK");
                    saFieldValue[15, 0] = "chkopen"; saFieldValue[15, 1] = "'UNCHK'";
                }
                if (chkopenbfpositive.Checked == true)
                {
                    objCmd.Parameters.AddWithValue("@chkopenbfpositive", "CHK");
                    saFieldValue[16, 0] = "chkopenbfpositive"; saFieldValue[16, 1] = "'CHK'";
                }
                else
                {
                    objCmd.Parameters.AddWithValue("@chkopenbfpositive", "UNCHK");
                    saFieldValue[16, 0] = "chkopenbfpositive"; saFieldValue[16, 1] = "'UNCHK'";
                }
                if (chkclosepricezero.Checked == true)
                {
                    objCmd.Parameters.AddWithValue("@chkclosepricezero", "true");
                    saFieldValue[17, 0] = "chkclosepricezero"; saFieldValue[17, 1] = "'true'";
                }
                else
                {
                    objCmd.Parameters.AddWithValue("@chkclosepricezero", "false");
                    saFieldValue[17, 0] = "chkclosepricezero"; saFieldValue[17, 1] = "'false'";
                }
                // These are three separate checks, not an else chain. If none of the three radios
                // is checked, @chknetclients is never added and row 18 of saFieldValue stays null.
                if (rdbnetclientboth.Checked == true)
                {
                    objCmd.Parameters.AddWithValue("@chknetclients", "BOTH");
                    saFieldValue[18, 0] = "chknetclients"; saFieldValue[18, 1] = "'BOTH'";
                }
                if (rdbnetclientrecivabel.Checked == true)
                {
                    objCmd.Parameters.AddWithValue("@chknetclients", "RECEIVE");
                    saFieldValue[18, 0] = "chknetclients"; saFieldValue[18, 1] = "'RECEIVE'";
                }
                if (rdbnetclientpayabel.Checked == true)
                {
                    objCmd.Parameters.AddWithValue("@chknetclients", "PAYBLE");
                    saFieldValue[18, 0] = "chknetclients"; saFieldValue[18, 1] = "'PAYBLE'";
                }
                // The specific-terminal value comes from the hidden textbox's Text, trimmed.
                if (rdbTerminalAll.Checked == true)
                {
                    objCmd.Parameters.AddWithValue("@chkterminal", "ALL");
                    saFieldValue[19, 0] = "chkterminal"; saFieldValue[19, 1] = "'ALL'";
                }
                else
                {
                    objCmd.Parameters.AddWithValue("@chkterminal", txtTerminal_hidden.Text.ToString().Trim());
                    saFieldValue[19, 0] = "chkterminal"; saFieldValue[19, 1] = "'" + txtTerminal_hidden.Text.ToString().Trim() + "'";
                }
                if (ChkBFPositionValue.Checked == true)
                {
                    objCmd.Parameters.AddWithValue("@valuebfposition", "CHK");
                    saFieldValue[20, 0] = "valuebfposition"; saFieldValue[20, 1] = "'CHK'";
                }
                else
                {
                    objCmd.Parameters.AddWithValue("@valuebfposition", "UNCHK");
                    saFieldValue[20, 0] = "valuebfposition"; saFieldValue[20, 1] = "'UNCHK'";
                }
                if (ChkConsolidatedSpot.Checked == true)
                {
                    objCmd.Parameters.AddWithValue("@clubspot", "CHK");
                    saFieldValue[21, 0] = "clubspot"; saFieldValue[21, 1] = "'CHK'";
                }
                else
                {
                    objCmd.Parameters.AddWithValue("@clubspot", "UNCHK");
                    saFieldValue[21, 0] = "clubspot"; saFieldValue[21, 1] = "'UNCHK'";
                }
                if (chknetpremium.Checked == true)
                {
                    objCmd.Parameters.AddWithValue("@ChkPremium", "CHK");
                    saFieldValue[22, 0] = "ChkPremium"; saFieldValue[22, 1] = "'CHK'";
                }
                else
                {
                    objCmd.Parameters.AddWithValue("@ChkPremium", "UNCHK");
                    saFieldValue[22, 0] = "ChkPremium"; saFieldValue[22, 1] = "'UNCHK'";
                }
                if (chkMktValue.Checked == true)
                {
                    objCmd.Parameters.AddWithValue("@ChkMktValue", "CHK");
                    saFieldValue[23, 0] = "ChkMktValue"; saFieldValue[23, 1] = "'CHK'";
                }
                else
                {
                    objCmd.Parameters.AddWithValue("@ChkMktValue", "UNCHK");
                    saFieldValue[23, 0] = "ChkMktValue"; saFieldValue[23, 1] = "'UNCHK'";
                }
                objCmd.Parameters.AddWithValue("@rptview", ddlrptview.SelectedItem.Value.ToString().Trim());
                saFieldValue[24, 0] = "rptview"; saFieldValue[24, 1] = "'" + ddlrptview.SelectedItem.Value.ToString().Trim() + "'";
                // reportType is the first '~' part of the callback parameter, passed through
                // SPCALL unchanged.
                objCmd.Parameters.AddWithValue("@ReportOutput", reportType);
                saFieldValue[25, 0] = "ReportOutput"; saFieldValue[25, 1] = "'" + reportType + "'";
                objCmd.Parameters.AddWithValue("@ReportSubOutput", ddlExcelEmail.SelectedItem.Value.ToString().Trim());
                saFieldValue[26, 0] = "ReportSubOutput"; saFieldValue[26, 1] = "'" + ddlExcelEmail.SelectedItem.Value.ToString().Trim() + "'";
                if (chkSpotExp.Checked == true)
                {
                    objCmd.Parameters.AddWithValue("@ChkSpotExp", "CHK");
                    saFieldValue[27, 0] = "ChkSpotExp"; saFieldValue[27, 1] = "'CHK'";
                }
                else
                {
                    objCmd.Parameters.AddWithValue("@ChkSpotExp", "UNCHK");
                    saFieldValue[27, 0] = "ChkSpotExp"; saFieldValue[27, 1] = "'UNCHK'";
                }

                this.oGenericMethod = new GenericMethod();
                // The debug switch is looked up with the key "<UserSegID>~GS_DEBUGSTATE". Only a
                // result of 1 writes the file, named from the procedure name plus a 14-digit
                // yyyyMMddHHmmss timestamp under ../ExportFiles/ServerDebugging/.
                if (oGenericMethod.CallGeneric_ScalerFunction_Int("GetGlobalSettingsValue", Session["UserSegID"].ToString() + "~" + "GS_DEBUGSTATE") == 1)
                {
                    string timestamp = oGenericMethod.GetDate().ToString("yyyyMMddHHmmss");
                    string appPath = "../ExportFiles/ServerDebugging/" + strsapname + timestamp + ".txt";
                    oGenericMethod.WriteFile(oGenericMethod.OldSpExecuteWriter(saFieldValue, strsapname), appPath, false);
                }

                SqlDataAdapter objAdp = new SqlDataAdapter();
                objAdp.SelectCommand = objCmd;
                // A CommandTimeout of 0 removes the time limit, so a long-running report call
                // waits until the procedure finishes.
                objCmd.CommandTimeout = 0;
                // Reset drops the tables and schema from any earlier fill, so the shared ds holds
                // only this call's results.
                ds.Reset();
                objAdp.Fill(ds);
                objAdp.Dispose();
                // With zero tables the method falls through to return null after the finally block
                // has disposed the connection.
                if (ds.Tables.Count > 0)
                {
                    // The same dataset object is also kept in ViewState and returned, so later
                    // steps on this page can read it from either place.
                    this.ViewState["dataset"] = ds;
                    return ds;
                }
            }
            finally
            {
                if (objConn != null)
                {
                    objConn.Dispose();
                }
            }
        }
        return null;
    }
    
    /// <summary>
    /// Acts only when the view is "0": report type "0" runs the detail export and any other type
    /// runs the summary export. For any other view the click does nothing.
    /// </summary>
    protected void btnExportMF_Click(object sender, EventArgs e)
    {
        if (ddlrptview.SelectedItem.Value.ToString().Trim() == "0")
        {
            if (ddlrpttype.SelectedItem.Value.ToString().Trim() == "0")
            {
               MultiExport_Rpttypeclientwise_Detail();
            }
            else
            {
               MultiExport_Rpttypeclientwise_Summary();
            }
        }
    }
}
