/*
 * Builds the summary form of the FIFO portfolio performance report for mailing. For each table
 * that an earlier step stored in Session["dsFetch"], it lays out one workbook of client rows,
 * optionally framed by group header and total rows. It writes that workbook under
 * ExportFiles/FifoPortfolioPerformance/Mail and queues one email per recipient address with the
 * workbook attached. The email button handler chooses this summary path or the detail path from
 * the report view and report type drop-downs. Recipients, file names and salutations come from the
 * client's contact and email records or from the group master record, depending on the grouping
 * and Excel-email selections. A separate method zips the sheets the Excel exporter wrote and
 * streams the archive to the browser.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using BusinessLogicLayer;
using System.Configuration;
using DevExpress.Web.ASPxEditors;
using System.Data;
using System.IO;
using System.Data.OleDb;



public partial class Reports_PortfolioPerformanceFO_Beta : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState, System.Web.UI.ICallbackEventHandler
   {
    /// <summary>
    /// Supplies the date formatting used in headings and subjects (ArrangeDate2) and the money
    /// formatting applied to every numeric report cell (formatmoneyinUs).
    /// </summary>
    Converter oconverter = new Converter();
    /// <summary>
    /// Runs every table lookup in this page against the connection named by the DBConnectionDefault
    /// app setting; each filter value is embedded in the SQL text with single quotes doubled.
    /// </summary>
    DBEngine oDBEngine = new DBEngine(ConfigurationManager.AppSettings["DBConnectionDefault"]);
    DataSet ds = new DataSet();
    DataTable dtgroupcontactid = new DataTable();
    private DataTable Distinctclient = new DataTable();
    ExcelFile objExcel = new ExcelFile();
    DataTable dtExport = new DataTable();
    DataTable dtReportHeader = new DataTable();
    DataTable dtReportFooter = new DataTable();
    GenericMethod oGenericMethod = new GenericMethod();
    /// <summary>
    /// Writes the workbooks; its Files list is what SingleExcelZipFile archives, so zipping only
    /// covers sheets exported through this same instance.
    /// </summary>
    GenericExcelExport oGenericExcelExport = new GenericExcelExport();
    GenericEmail genericEmail = new GenericEmail();
    DataTable dtMain = new DataTable();
    DataSet DsFetch = new DataSet();
    /// <summary>
    /// Holds the download timestamp; exlTime is the same text with colons and spaces stripped so it
    /// can be appended to file names.
    /// </summary>
    string exlDateTime = "";
    string exlTime = "";
    DataTable CompanyName = new DataTable();
    DataTable GroupCode = new DataTable();
    /// <summary>
    /// The three header lines handed to every export call: download time, report heading, and
    /// company name with segment.
    /// </summary>
    string[] MYHeader = new string[3];
    string strheading = string.Empty;
    /// <summary>
    /// Collects the queued emails through CreateEmailXML and persists them with SaveEmailXML, once
    /// per table in the mailing loop.
    /// </summary>
    GenericEmail oGenericEmail = new GenericEmail();
    DataTable GrpBrUsr = new DataTable();
    string tmpFileName = string.Empty;
    string pdfFileName = string.Empty;
    string zipFileName = string.Empty;
    string DBAttachmentPath = string.Empty;
    string UniqueID = string.Empty;
    string KeyVal = string.Empty;
    string exchName = "";
    string EmailSubject = "";
    /// <summary>
    /// These two keys keep their values from one table to the next; each branch sets the one it
    /// uses before reading it.
    /// </summary>
    string clientInternalID = string.Empty;
    string grpcode = string.Empty;

    /// <summary>
    /// Zips the sheets this page's exporter wrote into the FifoPortfolioPerformance export folder
    /// into one archive, deletes them once the archive is saved, and streams the archive to the
    /// browser. Files written by other requests into the same folder stay out of it.
    /// </summary>
    public void SingleExcelZipFile(string zipFileName)
    {
        // savedirec and the ViewState entry map to the same folder; the save uses the first and
        // the finally block reads the second.
        string savedirec = HttpContext.Current.Server.MapPath("../ExportFiles/FifoPortfolioPerformance/");
        ViewState["filespath"] = Server.MapPath("../ExportFiles/FifoPortfolioPerformance/");
        try
        {
            using (Ionic.Zip.ZipFile zip = new Ionic.Zip.ZipFile())
            {
                zip.CompressionLevel = Ionic.Zlib.CompressionLevel.BestCompression;
                // Only the sheets written in this request are taken, so earlier .zip archives and
                // other users' sheets in the same folder are never added to a new one.
                string[] files = (string[])oGenericExcelExport.Files.ToArray(typeof(string));
                // The empty directory argument places every sheet at the archive root instead of
                // under its folder path.
                zip.AddFiles(files, "");
                zip.Save(savedirec + zipFileName + ".zip");
                // Sheets are deleted only after Save returns, so if saving throws they stay on
                // disk and no delete is attempted.
                foreach (string file in files)
                {
                    File.Delete(file);
                }
            }
        }
        catch (Exception)
        {
        }
        finally
        {
            // Any exception during zipping is discarded above; here the archive is sent only if a
            // file with this name exists in the folder.
            string pathAndFile = ViewState["filespath"].ToString() + zipFileName + ".zip";
            FileInfo zipInfo = new FileInfo(pathAndFile);
            if (zipInfo.Exists)
            {
                Response.Clear();
                // The attachment disposition makes the browser download the archive under its own
                // file name instead of displaying it.
                Response.AddHeader("Content-Disposition", "attachment;filename=" + zipInfo.Name);
                Response.AddHeader("Content-Length", zipInfo.Length.ToString());
                Response.ContentType = "application/octet-stream";
                // Flushing sends the headers before the file body is written.
                Response.Flush();
                Response.WriteFile(zipInfo.FullName);
                // Response.End stops the request by throwing ThreadAbortException, so nothing
                // after this call runs in the page.
                Response.End();
            }
        }
    }

    /// <summary>
    /// Runs once per table in the fetched DataSet: it resolves the recipient and file name, builds
    /// a formatted DataTable, exports it, and queues and saves the emails. Each table must have at
    /// least one row, because row 0 is read for the file name and keys. Tables whose recipient
    /// lookup gives no usable address are skipped entirely.
    /// </summary>
    void MultiExportMail_Rpttypeclientwise_Summary()
    {
        // The cast needs a DataSet placed in session by an earlier request; if none is there,
        // reading Tables below fails.
        DsFetch = (DataSet)Session["dsFetch"];
        exlDateTime = oGenericMethod.GetDate(113).ToString();
        // Colons and spaces are removed so the timestamp can form part of a file name.
        exlTime = exlDateTime.Replace(":", "");
        exlTime = exlTime.Replace(" ", "");
        // Looks up the current company's name; MYHeader[2] reads row 0, so a matching company row
        // must exist.
        CompanyName = oDBEngine.GetDataTable("tbl_master_company", "cmp_Name", " cmp_internalId='" + HttpContext.Current.Session["LastCompany"].ToString().Replace("'", "''") + "'");
        strheading = "Report DateTime : " + oDBEngine.GetDate(113).ToString() + " ; ";
        // A grouping value of 1 adds the chosen group type in brackets to the heading.
        if (ddlGroup.SelectedItem.Value.ToString() == "1")
        {
            strheading = strheading.ToString().Trim() + "[" + ddlgrouptype.SelectedItem.Text.ToString().Trim() + "]";
        }

        // A date mode of 0 means a single as-on date; any other value reports the from–to period.
        if (ddldate.SelectedItem.Value.ToString() == "0")
        {
            strheading = strheading.ToString().Trim() + ddlGroup.SelectedItem.Text.ToString().Trim() + " Wise Report As On Date : " + oconverter.ArrangeDate2(dtfor.Value.ToString());
        }
        else
        {
            strheading = strheading.ToString().Trim() + ddlGroup.SelectedItem.Text.ToString().Trim() + " Wise Report Period :" + oconverter.ArrangeDate2(dtfrom.Value.ToString()) + " - " + oconverter.ArrangeDate2(dtto.Value.ToString());
        }
        MYHeader[0] = "Download On: " + exlDateTime;
        MYHeader[1] = strheading;
        MYHeader[2] = CompanyName.Rows[0][0].ToString() + " - " + HttpContext.Current.Session["Segmentname"].ToString();
        // The Mail folder is created before the loop so every export below has a target directory.
        if (!Directory.Exists(HttpContext.Current.Server.MapPath("..\\ExportFiles\\FifoPortfolioPerformance\\Mail\\")))
        {
            Directory.CreateDirectory(HttpContext.Current.Server.MapPath("..\\ExportFiles\\FifoPortfolioPerformance\\Mail\\"));
        }
        string path = "../ExportFiles/FifoPortfolioPerformance/Mail/";
        string fileName = "";

        // Each table yields its own workbook and its own set of emails.
        for (int h = 0; h < DsFetch.Tables.Count; h++)
        {
            dtMain = DsFetch.Tables[h]; // Data for the current file/sheet
            // Only the last table processed remains in ViewState once the loop ends.
            ViewState["dataset1"] = dtMain;

            // Determine file name and client/group ID based on grouping option
            if (ddlGroup.SelectedItem.Value.ToString() == "0") // Group by Client
            {
                // Client grouping: column 20 of the first row prefixes the file name and column 0
                // is the client key used for email and contact lookups.
                fileName = dtMain.Rows[0][20].ToString() + "_FifoPortfolioPerformance" + exlTime;
                clientInternalID = dtMain.Rows[0][0].ToString();
            }
            else if (ddlExcelEmail.SelectedItem.Value.ToString().Trim() == "0")
            {
                // Same as the client branch; with the Excel-email option at 0 the mail goes to the
                // client even under group grouping.
                fileName = dtMain.Rows[0][20].ToString() + "_FifoPortfolioPerformance" + exlTime;
                clientInternalID = dtMain.Rows[0][0].ToString();
            }
            else
            {
                // Column 21 holds the group ID
                GroupCode = oDBEngine.GetDataTable("tbl_master_groupmaster", "gpm_code", " gpm_id='" + dtMain.Rows[0][21].ToString().Replace("'", "''") + "'");
                // Group mailing: the group id in column 21 is resolved to its code, which names
                // the file and keys the group's email and description lookups; a missing group
                // master row makes row 0 unavailable.
                fileName = GroupCode.Rows[0][0].ToString() + "_FifoPortfolioPerformance" + exlTime;
                grpcode = GroupCode.Rows[0][0].ToString();
            }

            // Get email addresses based on grouping option
            if (ddlGroup.SelectedItem.Value.ToString() == "0") // Group by Client
            {
                // Requests three columns (address, contact id, CC address); only row 0 is used,
                // with column 0 as the main address and column 2 as the CC.
                emails = oDBEngine.GetFieldValue("tbl_master_email", "eml_email,eml_cntId,eml_ccemail ", "isnull(eml_status,'Y')<>'N' and eml_cntId='" + clientInternalID.Replace("'", "''") + "'", 3);
            }
            else if (ddlExcelEmail.SelectedItem.Value.ToString().Trim() == "0")
            {
                emails = oDBEngine.GetFieldValue("tbl_master_email", "eml_email,eml_cntId,eml_ccemail ", "isnull(eml_status,'Y')<>'N' and eml_cntId='" + clientInternalID.Replace("'", "''") + "'", 3);
            }
            else
            {
                // For group mailing, the address and CC come from the group master record matched
                // by code.
                emails = oDBEngine.GetFieldValue("tbl_master_groupmaster", "gpm_emailID,gpm_code,gpm_ccemailID ", "gpm_code='" + grpcode.Replace("'", "''") + "'", 3);
            }

            // Proceed if valid email found
            if (emails[0, 0] != "" && emails[0, 0] != "n")
            {
                // Reached only when the first address is neither empty nor "n"; otherwise this
                // table produces no workbook, no mail and no alert.
                string lstrTo = emails[0, 0];
                // With a CC present, the recipient string becomes "main,cc", which is later split
                // on commas into separate emails.
                if (emails[0, 2] != null && emails[0, 2] != "")
                {
                    // Combine primary and CC emails
                    lstrTo = emails[0, 0] + "," + emails[0, 2];
                }

                // Get name based on grouping option for email salutation
                string[,] contactName;
                if (ddlGroup.SelectedItem.Value.ToString() == "0") // Group by Client
                {
                    // Builds the salutation name as first, middle and last name, each trimmed,
                    // joined by single spaces.
                    contactName = oDBEngine.GetFieldValue("tbl_master_Contact", "Ltrim(Rtrim(isnull(cnt_firstName,'')))+' '+Ltrim(Rtrim(isnull(cnt_middleName,'')))+' '+ Ltrim(Rtrim(isnull(cnt_lastName,''))) ", "Cnt_InternalID='" + clientInternalID.Replace("'", "''") + "'", 1);
                }
                else if (ddlExcelEmail.SelectedItem.Value.ToString().Trim() == "0")
                {
                    contactName = oDBEngine.GetFieldValue("tbl_master_Contact", "Ltrim(Rtrim(isnull(cnt_firstName,'')))+' '+Ltrim(Rtrim(isnull(cnt_middleName,'')))+' '+ Ltrim(Rtrim(isnull(cnt_lastName,''))) ", "Cnt_InternalID='" + clientInternalID.Replace("'", "''") + "'", 1);
                }
                else
                {
                    // Group mail uses the group description as the salutation name.
                    contactName = oDBEngine.GetFieldValue("tbl_master_groupmaster", "gpm_Description ", "gpm_code='" + grpcode.Replace("'", "''") + "'", 1);
                }

                // Get distinct Group IDs and Names for 'cmbgroup' dropdown population
                DataView dv = new DataView(DsFetch.Tables[h]);
                // The distinct GRPID/GRPNAME pairs of this table become the groups iterated below,
                // in the order they first appear.
                dtgroupcontactid = dv.ToTable(true, new string[] { "GRPID", "GRPNAME" });

                // The table already has rows here, so the combo is rebound to this table's groups
                // on every pass.
                if (dtgroupcontactid.Rows.Count > 0)
                {
                    cmbgroup.DataSource = dtgroupcontactid;
                    cmbgroup.DataValueField = "GRPID";
                    cmbgroup.DataTextField = "GRPNAME";
                    cmbgroup.DataBind();
                }

                // Prepare data structure for Excel export
                DataTable dt = new DataTable();
                // removedCount counts how many entries have already been removed from the formatting lists.
                // Later RemoveAt calls subtract it from their original index. For example, with
                // Premium unchecked and the Instrument Close basis, index 3 is removed first
                // (removedCount=1). Then 5-1=4 is removed, which drops the original Asset Close MTM entry.
                // Then 7-2=5 is removed, which drops the original Asset Close Total entry.
                int removedCount = 0; // Offset counter for dynamic column widths/decimals/alignments
                dt.Clear();

                // Define Alignment, Decimals, ColumnWidth
                string[] myAlign = new string[] { "V", "V", "V", "N", "N", "N", "N", "N", "N" };
                string[] myDecimal = new string[] { "40", "40", "40", "18,2", "18,2", "18,2", "18,2", "18,2", "18,2" };
                string[] myColumnWidth = new string[] { "30", "10", "12", "15", "15", "15", "15", "15", "15" };

                // Convert arrays to ArrayLists for easier modification with conditional columns
                ArrayList align = new ArrayList(myAlign);
                ArrayList decimalarr = new ArrayList(myDecimal);
                ArrayList columenwidth = new ArrayList(myColumnWidth);

                // Add standard columns
                dt.Columns.Add("Client Name", System.Type.GetType("System.String"));
                dt.Columns.Add("UCC", System.Type.GetType("System.String"));
                dt.Columns.Add("Booked P/L", System.Type.GetType("System.String"));

                // Add conditional columns based on UI selections and adjust formatting arrays
                if (chknetpremium.Checked)
                {
                    dt.Columns.Add("Premium", System.Type.GetType("System.String"));
                }
                else
                {
                    // Remove Premium formatting if not selected
                    align.RemoveAt(3);
                    decimalarr.RemoveAt(3);
                    columenwidth.RemoveAt(3);
                    removedCount = 1;
                }

                // Add MTM columns based on selected basis
                if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1") // Instrument Close
                {
                    dt.Columns.Add("MTM (Instr.Close)", System.Type.GetType("System.String"));
                    // Adjust formatting array indices based on previous removals (removedCount)
                    align.RemoveAt(5 - removedCount);
                    decimalarr.RemoveAt(5 - removedCount);
                    columenwidth.RemoveAt(5 - removedCount);
                    removedCount = 2;
                }
                else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2") // Asset Close
                {
                    // For the Asset Close basis, 4-removedCount removes the original Instrument Close MTM
                    // entry when Premium was already removed.
                    dt.Columns.Add("MTM (Asset.Close)", System.Type.GetType("System.String"));
                    align.RemoveAt(4 - removedCount);
                    decimalarr.RemoveAt(4 - removedCount);
                    columenwidth.RemoveAt(4 - removedCount);
                    removedCount = 2;
                }
                else // Both
                {
                    // The Both basis keeps both MTM columns and removes no formatting entries.
                    dt.Columns.Add("MTM (Instr.Close)", System.Type.GetType("System.String"));
                    dt.Columns.Add("MTM (Asset.Close)", System.Type.GetType("System.String"));
                    // No indices removed here
                }

                // Add Total P/L columns based on selected basis
                if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
                {
                    dt.Columns.Add("Total P/L (Instr.Close)", System.Type.GetType("System.String"));
                    align.RemoveAt(7 - removedCount);
                    decimalarr.RemoveAt(7 - removedCount);
                    columenwidth.RemoveAt(7 - removedCount);
                    removedCount = 3;
                }
                else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
                {
                    dt.Columns.Add("Total P/L (Asset.Close)", System.Type.GetType("System.String"));
                    align.RemoveAt(6 - removedCount);
                    decimalarr.RemoveAt(6 - removedCount);
                    columenwidth.RemoveAt(6 - removedCount);
                    removedCount = 3;
                }
                else
                {
                    // Both basis: both total columns are added, giving nine columns when Premium
                    // is checked and eight when it is not.
                    dt.Columns.Add("Total P/L (Instr.Close)", System.Type.GetType("System.String"));
                    dt.Columns.Add("Total P/L (Asset.Close)", System.Type.GetType("System.String"));
                }

                // Exposure is always the last column.
                dt.Columns.Add("Exposure", System.Type.GetType("System.String"));

                // --- Populate the DataTable 'dt' ---
                for (int c = 0; c < cmbgroup.Items.Count; c++) // Loop through each group in the dropdown
                {
                    // Add group header row if not suppressed by 'ChkDISTRIBUTION'
                    if (!ChkDISTRIBUTION.Checked)
                    {
                        // Header row naming the grouping type and group, e.g. "Branch Name:North"
                        // when the grouping text is "Branch"; only Client Name and UCC are set,
                        // and the other cells stay empty.
                        DataRow dr = dt.NewRow();
                        dr["Client Name"] = ddlGroup.SelectedItem.Text.ToString().Trim() + " Name:" + cmbgroup.Items[c].Text.ToString().Trim();
                        dr["UCC"] = ""; // Empty UCC for group header
                        dt.Rows.Add(dr);
                    }

                    // Filter the current group's data from the master DataSet 'DsFetch'
                    DataView dv1 = new DataView();
                    // The filter is set on the table's shared DefaultView, so it replaces the
                    // previous group's filter; ToTable then copies only the matching rows. GRPID
                    // is compared as a quoted string.
                    dv1 = DsFetch.Tables[h].DefaultView;
                    dv1.RowFilter = "GRPID='" + cmbgroup.Items[c].Value + "'";
                    DataTable dtc = new DataTable();
                    dtc = dv1.ToTable();

                    // Loop through filtered rows
                    for (int i = 0; i < dtc.Rows.Count; i++)
                    {
                        // One detail row per client row of the group; cells whose source is DBNull
                        // stay empty.
                        DataRow dr = dt.NewRow();
                        dr["Client Name"] = dtc.Rows[i]["CLIENTNAME"].ToString().Trim();
                        dr["UCC"] = dtc.Rows[i]["UCC"].ToString().Trim();

                        // Populate columns based on availability and checkbox states, formatting numbers
                        if (dtc.Rows[i]["CUSTOMERID_BOOKEDPL"] != DBNull.Value)
                            dr["Booked P/L"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtc.Rows[i]["CUSTOMERID_BOOKEDPL"].ToString()));

                        // Premium is written only when its column exists, that is when the
                        // checkbox is checked.
                        if (chknetpremium.Checked && dtc.Rows[i]["CUSTOMERID_Premium"] != DBNull.Value)
                            dr["Premium"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtc.Rows[i]["CUSTOMERID_Premium"].ToString()));

                        // The basis value picks which MTM source columns are read: 1 Instrument
                        // Close, 2 Asset Close, anything else both, matching the columns added
                        // above.
                        if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
                        {
                            if (dtc.Rows[i]["CUSTOMERID_MTMINSTRUCLOSE"] != DBNull.Value)
                                dr["MTM (Instr.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtc.Rows[i]["CUSTOMERID_MTMINSTRUCLOSE"].ToString()));
                        }
                        else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
                        {
                            if (dtc.Rows[i]["CUSTOMERID_MTMASSETCLOSE"] != DBNull.Value)
                                dr["MTM (Asset.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtc.Rows[i]["CUSTOMERID_MTMASSETCLOSE"].ToString()));
                        }
                        else
                        {
                            if (dtc.Rows[i]["CUSTOMERID_MTMINSTRUCLOSE"] != DBNull.Value)
                                dr["MTM (Instr.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtc.Rows[i]["CUSTOMERID_MTMINSTRUCLOSE"].ToString()));
                            if (dtc.Rows[i]["CUSTOMERID_MTMASSETCLOSE"] != DBNull.Value)
                                dr["MTM (Asset.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtc.Rows[i]["CUSTOMERID_MTMASSETCLOSE"].ToString()));
                        }

                        if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
                        {
                            if (dtc.Rows[i]["CUSTOMERID_TOTALPLINSTRUCLOSE"] != DBNull.Value)
                                dr["Total P/L (Instr.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtc.Rows[i]["CUSTOMERID_TOTALPLINSTRUCLOSE"].ToString()));
                        }
                        else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
                        {
                            if (dtc.Rows[i]["CUSTOMERID_TOTALPLASSETCLOSE"] != DBNull.Value)
                                dr["Total P/L (Asset.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtc.Rows[i]["CUSTOMERID_TOTALPLASSETCLOSE"].ToString()));
                        }
                        else
                        {
                            if (dtc.Rows[i]["CUSTOMERID_TOTALPLINSTRUCLOSE"] != DBNull.Value)
                                dr["Total P/L (Instr.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtc.Rows[i]["CUSTOMERID_TOTALPLINSTRUCLOSE"].ToString()));
                            if (dtc.Rows[i]["CUSTOMERID_TOTALPLASSETCLOSE"] != DBNull.Value)
                                dr["Total P/L (Asset.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtc.Rows[i]["CUSTOMERID_TOTALPLASSETCLOSE"].ToString()));
                        }

                        // Each value is turned into text, parsed back with Convert.ToDecimal under
                        // the current culture, and then formatted as money.
                        if (dtc.Rows[i]["CUSTOMERID_Exposure"] != DBNull.Value)
                            dr["Exposure"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtc.Rows[i]["CUSTOMERID_Exposure"].ToString()));

                        // Add the populated data row to 'dt'
                        dt.Rows.Add(dr);
                    }

                    // Add group total row if not suppressed by 'ChkDISTRIBUTION'
                    if (!ChkDISTRIBUTION.Checked)
                    {
                        // The group total row reads the GROUP_ columns from the first filtered
                        // row, since the group totals are taken from that row rather than summed
                        // here.
                        DataRow dr = dt.NewRow();
                        dr["Client Name"] = "Group Total :";
                        // Populate columns based on availability and checkbox states, formatting numbers
                        if (dtc.Rows[0]["GROUP_BOOKEDPL"] != DBNull.Value)
                            dr["Booked P/L"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtc.Rows[0]["GROUP_BOOKEDPL"].ToString()));

                        // The totals follow the same Premium and basis rules as the detail rows,
                        // so they line up under the same columns.
                        if (chknetpremium.Checked && dtc.Rows[0]["GROUP_Premium"] != DBNull.Value)
                            dr["Premium"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtc.Rows[0]["GROUP_Premium"].ToString()));

                        if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
                        {
                            if (dtc.Rows[0]["GROUP_MTMINSTRUCLOSE"] != DBNull.Value)
                                dr["MTM (Instr.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtc.Rows[0]["GROUP_MTMINSTRUCLOSE"].ToString()));
                        }
                        else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
                        {
                            if (dtc.Rows[0]["GROUP_MTMASSETCLOSE"] != DBNull.Value)
                                dr["MTM (Asset.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtc.Rows[0]["GROUP_MTMASSETCLOSE"].ToString()));
                        }
                        else
                        {
                            if (dtc.Rows[0]["GROUP_MTMINSTRUCLOSE"] != DBNull.Value)
                                dr["MTM (Instr.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtc.Rows[0]["GROUP_MTMINSTRUCLOSE"].ToString()));
                            if (dtc.Rows[0]["GROUP_MTMASSETCLOSE"] != DBNull.Value)
                                dr["MTM (Asset.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtc.Rows[0]["GROUP_MTMASSETCLOSE"].ToString()));
                        }

                        if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
                        {
                            if (dtc.Rows[0]["GROUP_TOTALPLINSTRUCLOSE"] != DBNull.Value)
                                dr["Total P/L (Instr.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtc.Rows[0]["GROUP_TOTALPLINSTRUCLOSE"].ToString()));
                        }
                        else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
                        {
                            if (dtc.Rows[0]["GROUP_TOTALPLASSETCLOSE"] != DBNull.Value)
                                dr["Total P/L (Asset.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtc.Rows[0]["GROUP_TOTALPLASSETCLOSE"].ToString()));
                        }
                        else
                        {
                            if (dtc.Rows[0]["GROUP_TOTALPLINSTRUCLOSE"] != DBNull.Value)
                                dr["Total P/L (Instr.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtc.Rows[0]["GROUP_TOTALPLINSTRUCLOSE"].ToString()));
                            if (dtc.Rows[0]["GROUP_TOTALPLASSETCLOSE"] != DBNull.Value)
                                dr["Total P/L (Asset.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtc.Rows[0]["GROUP_TOTALPLASSETCLOSE"].ToString()));
                        }

                        if (dtc.Rows[0]["GROUP_Exposure"] != DBNull.Value)
                            dr["Exposure"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtc.Rows[0]["GROUP_Exposure"].ToString()));

                        // Add the group total row to 'dt'
                        dt.Rows.Add(dr);
                    }
                } // End of group loop (c)

                // The export uses these fixed lists, with 9 entries when Premium is checked and 8
                // when it is not, rather than the lists trimmed above: one per column with the
                // "Both" basis.
                if (chknetpremium.Checked)
                {
                    string[] myalign1 = new string[] { "V", "V", "N", "N", "N", "N", "N", "N", "N" };
                    string[] decimalarr1 = new string[] { "150", "12", "18,4", "18,4", "18,4", "18,4", "18,4", "18,4", "18,4" };
                    string[] columenwidth1 = new string[] { "35", "12", "12", "12", "12", "12", "12", "12", "12" };

                    // Writes the sheet as a 2007-format workbook named fileName into the Mail
                    // folder, with the three header lines above the data.
                    oGenericExcelExport.ExportToMultipleExcel(myalign1, decimalarr1, columenwidth1, dt, Server.MapPath(path), "2007", fileName, MYHeader, null);
                }
                else if (!chknetpremium.Checked)
                {
                    string[] myalign1 = new string[] { "V", "V", "N", "N", "N", "N", "N", "N" };
                    string[] decimalarr1 = new string[] { "150", "12", "18,4", "18,4", "18,4", "18,4", "18,4", "18,4" };
                    string[] columenwidth1 = new string[] { "35", "12", "12", "12", "12", "12", "12", "12" };

                    oGenericExcelExport.ExportToMultipleExcel(myalign1, decimalarr1, columenwidth1, dt, Server.MapPath(path), "2007", fileName, MYHeader, null);
                }

                // --- Email Handling ---
                // Email Subject construction
                exchName = oGenericMethod.GetExchangeName();
                // The subject starts from the exchange name and then adds the as-on date or the
                // from–to period, following the same date mode as the heading.
                EmailSubject = "Portfolio Performance(FiFo Basis) Statement [" + exchName + "]";
                // A relative path to the workbook just exported, built from the same fileName plus
                // .xlsx; it is attached to every email for this table.
                DBAttachmentPath = "ExportFiles\\FifoPortfolioPerformance\\Mail\\" + fileName + ".xlsx";
                if (ddldate.SelectedItem.Value.ToString() == "0")
                {
                    EmailSubject = EmailSubject + " As On Date : " + oconverter.ArrangeDate2(dtfor.Value.ToString());
                }
                else
                {
                    EmailSubject = EmailSubject + "From :" + oconverter.ArrangeDate2(dtfrom.Value.ToString()) + " To " + oconverter.ArrangeDate2(dtto.Value.ToString());
                }

                // Create one email per recipient address
                if (ddlGroup.SelectedItem.Value.ToString() == "0") // Group by Client
                {
                    // A "main,cc" string such as "a@x,b@y" produces two separate emails, one per
                    // address, each with the same attachment and subject.
                    if (lstrTo.Split(',').Length > 1) // Multiple emails
                    {
                        foreach (string to in lstrTo.Split(','))
                        {
                            // RelKeyCounter is incremented before each call, so every queued email
                            // gets its own key across all tables of this request.
                            oGenericEmail.CreateEmailXML(clientInternalID, Convert.ToString(RelKeyCounter = RelKeyCounter + 1), EmailSubject, "Y", new string[1] { DBAttachmentPath }, true, "", "../Reports/PortfolioPerformanceFO.aspx", to, contactName[0, 0]);
                        }
                    }
                    else // Single email
                    {
                        oGenericEmail.CreateEmailXML(clientInternalID, Convert.ToString(RelKeyCounter = RelKeyCounter + 1), EmailSubject, "Y", new string[1] { DBAttachmentPath }, true, "", "../Reports/PortfolioPerformanceFO.aspx", lstrTo, contactName[0, 0]);
                    }
                }
                else if (ddlExcelEmail.SelectedItem.Value.ToString().Trim() == "0")
                {
                    if (lstrTo.Split(',').Length > 1) // Multiple emails
                    {
                        foreach (string to in lstrTo.Split(','))
                        {
                            oGenericEmail.CreateEmailXML(clientInternalID, Convert.ToString(RelKeyCounter = RelKeyCounter + 1), EmailSubject, "Y", new string[1] { DBAttachmentPath }, true, "", "../Reports/PortfolioPerformanceFO.aspx", to, contactName[0, 0]);
                        }
                    }
                    else // Single email
                    {
                        oGenericEmail.CreateEmailXML(clientInternalID, Convert.ToString(RelKeyCounter = RelKeyCounter + 1), EmailSubject, "Y", new string[1] { DBAttachmentPath }, true, "", "../Reports/PortfolioPerformanceFO.aspx", lstrTo, contactName[0, 0]);
                    }
                }
                else
                {
                    if (lstrTo.Split(',').Length > 1) // Multiple emails
                    {
                        foreach (string to in lstrTo.Split(','))
                        {
                            // Group mail is keyed by the group code instead of a client id.
                            oGenericEmail.CreateEmailXML(grpcode, Convert.ToString(RelKeyCounter = RelKeyCounter + 1), EmailSubject, "Y", new string[1] { DBAttachmentPath }, true, "", "../Reports/PortfolioPerformanceFO.aspx", to, contactName[0, 0]);
                        }
                    }
                    else // Single email
                    {
                        oGenericEmail.CreateEmailXML(grpcode, Convert.ToString(RelKeyCounter = RelKeyCounter + 1), EmailSubject, "Y", new string[1] { DBAttachmentPath }, true, "", "../Reports/PortfolioPerformanceFO.aspx", lstrTo, contactName[0, 0]);
                    }
                }
                // --- End Email Handling ---

                GC.Collect();
                // Saving runs once per table, after that table's emails are queued.
                string retvalue = oGenericEmail.SaveEmailXML();
                if (retvalue == "Success")
                {
                    // The type and key are the same on every pass, so only the first registration
                    // made in the request is rendered and later alerts are not added.
                    this.Page.ClientScript.RegisterStartupScript(this.GetType(), "JS", "<script language='JavaScript'>alert('Email Created Successfully!!!');Page_Load();</script>");
                }
                else
                {
                    this.Page.ClientScript.RegisterStartupScript(this.GetType(), "JS", "<script language='JavaScript'>alert('Email Creation Failed!!!');Page_Load();</script>");
                }
            } // End if (valid email)
        } // End table loop (h)
    }

    /// <summary>
    /// Acts only when the report view is 0; for any other view the click does nothing.
    /// </summary>
    protected void btnemail_Click(object sender, EventArgs e)
    {
        if (ddlrptview.SelectedItem.Value.ToString().Trim() == "0")
        {
            if (ddlrpttype.SelectedItem.Value.ToString().Trim() == "0")
            {
                // Report type 0 takes the detail path; any other type produces the summary mailing
                // above.
                MultiExportMail_Rpttypeclientwise_Detail();
            }
            else
            {
                MultiExportMail_Rpttypeclientwise_Summary();
            }
        }
    }
}
