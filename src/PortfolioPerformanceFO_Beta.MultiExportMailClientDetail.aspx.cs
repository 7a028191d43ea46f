/*
 * Builds one Excel workbook for each table of a report dataset held in session, and queues an
 * email carrying that workbook to the client or group that the table belongs to. For each table
 * the first row supplies the file name and the recipient key. The rows are then flattened into a
 * string-only DataTable with group headings, per-client line items, asset subtotals and client
 * totals. That table goes through the shared Excel exporter, after which email records are created
 * and saved. Page dropdowns and checkboxes decide which optional columns exist and which branch
 * fills them, so the column definitions and every cell write must change together.
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Security.Cryptography;

public partial class Reports_PortfolioPerformanceFO_Beta : System.Web.UI.Page, System.Web.UI.ICallbackEventHandler, System.Web.SessionState.IRequiresSessionState
{

    /// <summary>
    /// Expects Session["dsFetch"] to hold the finished report, with one table per mail recipient,
    /// and each table needs at least one row because row 0 supplies the file name and recipient
    /// key. A table whose email lookup returns "" or "n" in its first cell gets neither a workbook
    /// nor an email. Side effects include files in the Mail export folder, email records through
    /// oGenericEmail, a startup alert script and a ViewState entry.
    /// </summary>
    private void MultiExportMail_Rpttypeclientwise_Detail()
    {
        // The cast yields null if the session entry is missing or has expired, and the Tables loop
        // below would then throw a NullReferenceException.
        DsFetch = (DataSet)Session["dsFetch"];

        //Exporting Part Starts Here
        exlDateTime = oGenericMethod.GetDate(113).ToString();
        // Stripping colons and spaces turns the date-time text into a fragment usable in a file
        // name. The same suffix is appended to every file in this run, so runs made at different
        // times produce distinct files.
        exlTime = exlDateTime.Replace(":", "");
        exlTime = exlTime.Replace(" ", "");

        CompanyName = oDBEngine.GetDataTable("tbl_master_company", "cmp_Name", " cmp_internalId='" + HttpContext.Current.Session["LastCompany"].ToString().Replace("'", "''") + "'");
        // Builds the second header line. Each append calls Trim, which drops the trailing space of
        // " ; " before the next piece is attached, so "...; " followed by "[X]" becomes "...;[X]".
        strheading = "Report DateTime : " + oDBEngine.GetDate(113).ToString() + " ; ";
        // Only ddlGroup value "1" adds the selected group type, in brackets, ahead of the grouping
        // text.
        if (ddlGroup.SelectedItem.Value.ToString() == "1")
        {
            strheading = strheading.ToString().Trim() + "[" + ddlgrouptype.SelectedItem.Text.ToString().Trim() + "]";
        }

        // Value "0" means a single as-on date taken from dtfor. Any other value is treated as a
        // period from dtfrom to dtto, the same split the email subject uses further down.
        if (ddldate.SelectedItem.Value.ToString() == "0")
        {
            strheading = strheading.ToString().Trim() + ddlGroup.SelectedItem.Text.ToString().Trim() + " Wise Report As On Date : " + oconverter.ArrangeDate2(dtfor.Value.ToString());
        }
        else
        {
            strheading = strheading.ToString().Trim() + ddlGroup.SelectedItem.Text.ToString().Trim() + " Wise Report Period :" + oconverter.ArrangeDate2(dtfrom.Value.ToString()) + " - " + oconverter.ArrangeDate2(dtto.Value.ToString());
        }

        // MYHeader carries three header lines that go to every export in this method: the download
        // time, the report heading, and the company with its segment.
        MYHeader[0] = "Download On: " + exlDateTime;
        MYHeader[1] = strheading;
        // Throws if the company lookup returned no row or if Session["Segmentname"] is missing.
        MYHeader[2] = CompanyName.Rows[0][0].ToString() + " - " + HttpContext.Current.Session["Segmentname"].ToString();


        //Mail Export Part
        if (!Directory.Exists(HttpContext.Current.Server.MapPath("..\\ExportFiles\\FifoPortfolioPerformance\\Mail\\")))
        {
            // The folder is created once, before the table loop, so every export below can write
            // into it. Server.MapPath resolves the relative path against the current request.
            Directory.CreateDirectory(HttpContext.Current.Server.MapPath("..\\ExportFiles\\FifoPortfolioPerformance\\Mail\\"));
        }
        // This is the virtual form of the same folder and is mapped again at export time.
        // DBAttachmentPath further down is a third form of it, and all three must be kept in step
        // if the folder moves.
        string FilePath = "../ExportFiles/FifoPortfolioPerformance/Mail/";
        string filename1 = "";
        // Each table is handled end to end: name, recipient, workbook, email records and save. An
        // exception in one table, such as a lookup that returns no rows, ends the whole method, so
        // later tables get no file or email.
        for (int mnt = 0; mnt < DsFetch.Tables.Count; mnt++)
        {
            dtMain = DsFetch.Tables[mnt];
            // Overwritten on every pass, so after the loop ViewState holds only the last table.
            ViewState["dataset1"] = dtMain;
            // The client route is taken when ddlGroup is "0" or ddlExcelEmail is "0", and the
            // group route only when both differ. On the client route the file-name prefix comes
            // from column position 58 of row 0 and the recipient key from column 0. For example, a
            // prefix "C01" gives "C01_FifoPortfolioPerformance" followed by the timestamp digits.
            if (ddlGroup.SelectedItem.Value.ToString() == "0")
            {
                filename1 = dtMain.Rows[0][58].ToString() + "_FifoPortfolioPerformance" + exlTime;
                clientInternalID = dtMain.Rows[0][0].ToString();
            }
            else if (ddlExcelEmail.SelectedItem.Value.ToString().Trim() == "0")
            {
            filename1 = dtMain.Rows[0][58].ToString() + "_FifoPortfolioPerformance" + exlTime;
            clientInternalID =  dtMain.Rows[0][0].ToString();
            }
            else
            {
                // Group route: column position 59 of row 0 is matched against gpm_id, and the
                // resulting gpm_code both names the file and keys the group email lookup. The code
                // throws if no group row matches.
                GroupCode = oDBEngine.GetDataTable("tbl_master_groupmaster", "gpm_code", " gpm_id='" + dtMain.Rows[0][59].ToString().Replace("'", "''") + "'");
                filename1 = GroupCode.Rows[0][0].ToString() + "_FifoPortfolioPerformance" + exlTime;
                grpcode = GroupCode.Rows[0][0].ToString();
            }
            // The same three-way choice is used again, and the first two branches are identical.
            // They read the to address, contact id and cc address of email rows whose status is
            // not 'N'; a null status counts as 'Y'. The final argument 3 matches the three
            // selected columns.
            if (ddlGroup.SelectedItem.Value.ToString() == "0")
            {
                emails = oDBEngine.GetFieldValue("tbl_master_email", "eml_email,eml_cntId,eml_ccemail ", "isnull(eml_status,'Y')<>'N' and eml_cntId='" + clientInternalID.Replace("'", "''") + "'", 3);
            }
            else if (ddlExcelEmail.SelectedItem.Value.ToString().Trim() == "0")
            {
            emails = oDBEngine.GetFieldValue("tbl_master_email", "eml_email,eml_cntId,eml_ccemail ", "isnull(eml_status,'Y')<>'N' and eml_cntId='" + clientInternalID.Replace("'", "''") + "'", 3);
            }
            else
            {
                // The group route reads the group's own mail address, code and cc address in the
                // same column order, so the [0,0] and [0,2] reads below work for both routes.
                emails = oDBEngine.GetFieldValue("tbl_master_groupmaster", "gpm_emailID,gpm_code,gpm_ccemailID ", "gpm_code='" + grpcode.Replace("'", "''") + "'", 3);
                
            }

            // Cell [0,0] is the To address. An empty string or "n" skips every remaining step for
            // this table, including the workbook export.
            if (emails[0, 0] != "" && emails[0, 0] != "n")
            {
                // To and cc are joined into one comma-separated list. For example, "a@x" with cc
                // "b@y" gives "a@x,b@y", which is split later so that each address gets its own
                // email record.
                string addresses_ = emails[0, 0];
                // eml_email is for to email and eml_ccemail is for cc email
                if (emails[0, 2] != null && emails[0, 2] != "")
                {
                    addresses_ += "," + emails[0, 2];
                }


                // SET TO ADDRESS WITH NAME
                string[,] addressesName;

                // Gets the display name for the email. For contacts, the trimmed first, middle and
                // last names are joined with single spaces, and null parts become empty. A missing
                // middle name therefore leaves two spaces between first and last name. Only
                // addressesName[0,0] is used later.
                if (ddlGroup.SelectedItem.Value.ToString() == "0")
                {
                    addressesName = oDBEngine.GetFieldValue("tbl_master_Contact", "Ltrim(Rtrim(isnull(cnt_firstName,'')))+' '+Ltrim(Rtrim(isnull(cnt_middleName,'')))+' '+ Ltrim(Rtrim(isnull(cnt_lastName,''))) ", "Cnt_InternalID='" + clientInternalID.Replace("'", "''") + "'", 1);
                }
                else if (ddlExcelEmail.SelectedItem.Value.ToString().Trim() == "0")
                {
                    addressesName = oDBEngine.GetFieldValue("tbl_master_Contact", "Ltrim(Rtrim(isnull(cnt_firstName,'')))+' '+Ltrim(Rtrim(isnull(cnt_middleName,'')))+' '+ Ltrim(Rtrim(isnull(cnt_lastName,''))) ", "Cnt_InternalID='" + clientInternalID.Replace("'", "''") + "'", 1);
                }
                else
                {
                    addressesName = oDBEngine.GetFieldValue("tbl_master_groupmaster", "gpm_Description ", "gpm_code='" + grpcode.Replace("'", "''") + "'", 1);
                }



                #region Report


                // Distinct GRPID/GRPNAME pairs of this table drive the outer loop. The page
                // control cmbgroup serves as the list that holds them.
                DataView dv = new DataView(DsFetch.Tables[mnt]);
                dtgroupcontactid = dv.ToTable(true, "GRPID", "GRPNAME");

                if (dtgroupcontactid.Rows.Count > 0)
                {
                    cmbgroup.DataSource = dtgroupcontactid;
                    cmbgroup.DataValueField = "GRPID";
                    cmbgroup.DataTextField = "GRPNAME";
                    cmbgroup.DataBind();
                }

                // removedCount counts how many entries have been removed from the 18-slot format lists
                // so far, so each later RemoveAt index is shifted back to the right slot. For
                // example, with B/F Qty hidden and no premium, the close-price removal at 12
                // becomes index 10. The lists are rebuilt for each table, but the export further
                // on uses its own fixed arrays, not these.
                int removedCount = 0;
                // dnew holds every output row as text. Its column order fixes the workbook layout
                // and has to line up position by position with the fixed format arrays passed to
                // the exporter.
                DataTable dnew = new DataTable();
                dnew.Clear();
                string[] strDataType = { "V", "V", "V", "N", "N", "N", "N", "N", "N", "N", "N", "N", "N", "N", "N", "N", "N", "N" };
                ArrayList alstrDataType = new ArrayList(strDataType);
                string[] strPrecison = { "40", "40", "40", "18,2", "18,2", "18,2", "18,2", "18,2", "18,2", "18,2", "18,2", "18,2", "18,2", "18,2", "18,2", "18,2", "18,2", "18,2" };
                ArrayList alstrPrecison = new ArrayList(strPrecison);
                string[] strWidth = { "30", "10", "12", "15", "15", "15", "15", "15", "15", "15", "15", "15", "15", "15", "15", "15", "15", "15" };
                ArrayList alstrWidth = new ArrayList(strWidth);
                // These four text columns are always present. Later rows set only the cells they
                // need, and every other cell stays DBNull.
                dnew.Columns.Add("Asset", System.Type.GetType("System.String"));
                dnew.Columns.Add("Instr. Type", System.Type.GetType("System.String"));
                dnew.Columns.Add("Expiry", System.Type.GetType("System.String"));
                dnew.Columns.Add("Strike", System.Type.GetType("System.String"));

                #region Columns
                // B/F Qty exists only for a period report (ddldate "1") with ChkBFQty unchecked.
                // Every write to it below repeats this condition, because writing to a column that
                // dnew lacks throws an ArgumentException.
                if (ddldate.SelectedItem.Value.ToString() == "1" && !ChkBFQty.Checked)
                {
                    dnew.Columns.Add("B/F Qty", System.Type.GetType("System.String"));
                }

                else
                {
                    alstrDataType.RemoveAt(4);
                    alstrPrecison.RemoveAt(4);
                    alstrWidth.RemoveAt(4);
                    removedCount = 1;
                }
                dnew.Columns.Add("Buy Qty", System.Type.GetType("System.String"));

                dnew.Columns.Add("Buy Avg", System.Type.GetType("System.String"));
                dnew.Columns.Add("Sell Qty", System.Type.GetType("System.String"));
                dnew.Columns.Add("Sell Avg", System.Type.GetType("System.String"));
                dnew.Columns.Add("Booked P/L", System.Type.GetType("System.String"));
                // The Premium column exists only when chknetpremium is checked. The premium writes
                // below test the same box, and the export picks the 20-entry or 19-entry arrays on
                // the same test.
                if (chknetpremium.Checked)
                {
                    dnew.Columns.Add("Premium", System.Type.GetType("System.String"));
                }
                else
                {
                    alstrDataType.RemoveAt(8 - removedCount);
                    alstrPrecison.RemoveAt(8 - removedCount);
                    alstrWidth.RemoveAt(8 - removedCount);
                    removedCount = 2;
                }

                dnew.Columns.Add("C/F Qty", System.Type.GetType("System.String"));
                dnew.Columns.Add("Avg.Cost (Residual)", System.Type.GetType("System.String"));

                // ddlmtmcalbasis "1" keeps only the instrument-close columns, "2" keeps only the
                // asset-close columns, and any other value keeps both. The same three-way test is
                // repeated for MTM and Total P/L and in every fill block. Column names must match
                // exactly: the instrument close price is "Close Price (Instrmnt)" under "1" but
                // "Close Price (Instr)" when both are kept.
                if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
                {
                    dnew.Columns.Add("Close Price (Instrmnt)", System.Type.GetType("System.String"));
                    alstrDataType.RemoveAt(12 - removedCount);
                    alstrPrecison.RemoveAt(12 - removedCount);
                    alstrWidth.RemoveAt(12 - removedCount);
                    removedCount = 3;
                }
                else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
                {
                    dnew.Columns.Add("Close Price (Asset)", System.Type.GetType("System.String"));
                    alstrDataType.RemoveAt(11 - removedCount);
                    alstrPrecison.RemoveAt(11 - removedCount);
                    alstrWidth.RemoveAt(11 - removedCount);
                    removedCount = 3;
                }
                else
                {
                    dnew.Columns.Add("Close Price (Instr)", System.Type.GetType("System.String"));
                    dnew.Columns.Add("Close Price (Asset)", System.Type.GetType("System.String"));
                }

                if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
                {
                    dnew.Columns.Add("MTM (Instr.Close)", System.Type.GetType("System.String"));
                    alstrDataType.RemoveAt(14 - removedCount);
                    alstrPrecison.RemoveAt(14 - removedCount);
                    alstrWidth.RemoveAt(14 - removedCount);
                    removedCount = 4;
                }
                else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
                {
                    dnew.Columns.Add("MTM (Asset.Close)", System.Type.GetType("System.String"));
                    alstrDataType.RemoveAt(13 - removedCount);
                    alstrPrecison.RemoveAt(13 - removedCount);
                    alstrWidth.RemoveAt(13 - removedCount);
                    removedCount = 4;
                }

                else
                {
                    dnew.Columns.Add("MTM (Instr.Close)", System.Type.GetType("System.String"));
                    dnew.Columns.Add("MTM (Asset.Close)", System.Type.GetType("System.String"));
                }
                if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
                {
                    dnew.Columns.Add("Total P/L (Instr.Close)", System.Type.GetType("System.String"));
                    alstrDataType.RemoveAt(16 - removedCount);
                    alstrPrecison.RemoveAt(16 - removedCount);
                    alstrWidth.RemoveAt(16 - removedCount);
                    removedCount = 5;
                }

                else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
                {
                    dnew.Columns.Add("Total P/L (Asset.Close)", System.Type.GetType("System.String"));
                    alstrDataType.RemoveAt(15 - removedCount);
                    alstrPrecison.RemoveAt(15 - removedCount);
                    alstrWidth.RemoveAt(15 - removedCount);
                    removedCount = 5;
                }

                else
                {
                    dnew.Columns.Add("Total P/L (Instr.Close)", System.Type.GetType("System.String"));
                    dnew.Columns.Add("Total P/L (Asset.Close)", System.Type.GetType("System.String"));
                }
                // Exposure is always the last column, whatever options are chosen.
                dnew.Columns.Add("Exposure", System.Type.GetType("System.String"));
                #endregion
                DataView products = new DataView(DsFetch.Tables[mnt]);
                DataTable CustomerNat = new DataTable();

                CustomerNat = products.ToTable(true, "CUSTOMERID", "CLIENTNAME");

                // For each group the rows are written in this order: an optional group heading,
                // then for each client a heading, line items with asset subtotals, the last asset
                // subtotal, a blank row and the client total.
                for (int grpid = 0; grpid < cmbgroup.Items.Count; grpid++)
                {

                    if (!ChkDISTRIBUTION.Checked)
                    {
                        DataRow dr1 = dnew.NewRow();
                        dr1["Asset"] = ddlGroup.SelectedItem.Text.ToString().Trim() + " Name:" + cmbgroup.Items[grpid].Text.ToString().Trim();
                        dr1["Instr. Type"] = "";
                        dnew.Rows.Add(dr1);
                    }
                    // partners here and partners1 below are both the table's DefaultView, not new
                    // views. Setting RowFilter replaces the previous filter, so ToTable must run
                    // right after each filter to take a snapshot of the matching rows.
                    DataView partners = new DataView();
                    partners = DsFetch.Tables[mnt].DefaultView;
                    partners.RowFilter = "GRPID='" + cmbgroup.Items[grpid].Value + "'";
                    DataTable newpartners = new DataTable();
                    newpartners = partners.ToTable();
                    DataView products1 = new DataView(newpartners);
                    Distinctclient = new DataTable();
                    Distinctclient = products1.ToTable(true, "CUSTOMERID", "CLIENTNAME");

                    if (Distinctclient.Rows.Count > 0)
                    {
                        // Cleared before binding so the client list holds only this group's
                        // customers.
                        cmbclient.Items.Clear();
                        cmbclient.DataSource = Distinctclient;
                        cmbclient.DataValueField = "CUSTOMERID";
                        cmbclient.DataTextField = "CLIENTNAME";
                        cmbclient.DataBind();
                    }

                    for (int hoo = 0; hoo < cmbclient.Items.Count; hoo++)
                    {
                        if (ChkDISTRIBUTION.Checked)
                        {
                            // Distribution mode: the group heading is repeated before each
                            // client's block.
                            DataRow dr = dnew.NewRow();

                            dr["Asset"] = ddlGroup.SelectedItem.Text.ToString().Trim() + " Name:" + cmbgroup.Items[grpid].Text.ToString().Trim();
                            dnew.Rows.Add(dr);
                        }

                        DataRow dr2 = dnew.NewRow();


                        // Client heading row. Instr. Type is set to "" only when neither
                        // distribution nor open-position is checked; otherwise it is left as
                        // DBNull.
                        dr2["Asset"] = "Client Name:" + cmbclient.Items[hoo].Text.ToString().Trim();
                        if (!ChkDISTRIBUTION.Checked && !chkOpenPosition.Checked)
                        {
                            dr2["Instr. Type"] = "";
                        }
                        dnew.Rows.Add(dr2);

                        DataTable DtFiFoPortfolio;

                        DataView partners1 = new DataView();
                        partners1 = DsFetch.Tables[mnt].DefaultView;
                        // This filter matches CUSTOMERID across the whole table, not only within
                        // the current group's subset.
                        partners1.RowFilter = "CUSTOMERID='" + cmbclient.Items[hoo].Value + "'";
                        DtFiFoPortfolio = new DataTable();
                        DtFiFoPortfolio = partners1.ToTable();

                        // month holds the MASTERPRODUCTID of the previous line item and is null
                        // before the first one. Subtotals rely on rows of the same product being
                        // adjacent, because a change of id closes the previous product. For
                        // example, ids A, A, B give: A with ticker, A without ticker, Asset Total
                        // read from the second A row, then B with ticker. B's total is added after
                        // the loop.
                        string month = null;

                        int cnt;
                        for (cnt = 0; cnt < DtFiFoPortfolio.Rows.Count; cnt++)
                        {

                            ////////Instrument Total
                            if (month != null)
                            {

                                // Subtotals are not summed here. They are copied from the
                                // MASTERPRODUCTID_* columns of the previous row (cnt - 1), which
                                // must already carry the product totals. Only quantities, booked
                                // P/L, premium, C/F, MTM, total P/L and exposure are filled; the
                                // average and price cells stay empty in total rows.
                                if (month != DtFiFoPortfolio.Rows[cnt]["MASTERPRODUCTID"].ToString())
                                {
                                    DataRow dr1 = dnew.NewRow();
                                    dr1["Asset"] = "Asset Total :";
                                    // Same B/F condition as the column definition. The added
                                    // DBNull test keeps Convert.ToDecimal from receiving null
                                    // cells.
                                    if (ddldate.SelectedItem.Value.ToString() == "1" && !ChkBFQty.Checked && DtFiFoPortfolio.Rows[cnt - 1]["MASTERPRODUCTID_BFQTY"] != DBNull.Value)
                                    {
                                        // Each numeric cell is read as text, parsed by
                                        // Convert.ToDecimal under the current culture, and
                                        // reformatted by formatmoneyinUs. Text that does not parse
                                        // as a number raises a FormatException and ends the
                                        // method.
                                        dr1["B/F Qty"] = oconverter.formatmoneyinUs(Convert.ToDecimal(DtFiFoPortfolio.Rows[cnt - 1]["MASTERPRODUCTID_BFQTY"].ToString()));
                                    }

                                    if (DtFiFoPortfolio.Rows[cnt - 1]["MASTERPRODUCTID_BUYQTY"] != DBNull.Value)
                                    {

                                        dr1["Buy Qty"] = oconverter.formatmoneyinUs(Convert.ToDecimal(DtFiFoPortfolio.Rows[cnt - 1]["MASTERPRODUCTID_BUYQTY"].ToString()));
                                    }
                                    if (DtFiFoPortfolio.Rows[cnt - 1]["MASTERPRODUCTID_SELLQTY"] != DBNull.Value)
                                    {
                                        dr1["Sell Qty"] = oconverter.formatmoneyinUs(Convert.ToDecimal(DtFiFoPortfolio.Rows[cnt - 1]["MASTERPRODUCTID_SELLQTY"].ToString()));
                                    }
                                    if (DtFiFoPortfolio.Rows[cnt - 1]["MASTERPRODUCTID_BOOKEDPL"] != DBNull.Value)
                                    {
                                        dr1["Booked P/L"] = oconverter.formatmoneyinUs(Convert.ToDecimal(DtFiFoPortfolio.Rows[cnt - 1]["MASTERPRODUCTID_BOOKEDPL"].ToString()));
                                    }
                                    
                                    if (chknetpremium.Checked && DtFiFoPortfolio.Rows[cnt - 1]["MASTERPRODUCTID_Premium"] != DBNull.Value)
                                    {
                                        dr1["Premium"] = oconverter.formatmoneyinUs(Convert.ToDecimal(DtFiFoPortfolio.Rows[cnt - 1]["MASTERPRODUCTID_Premium"].ToString()));
                                    }
                                    if (DtFiFoPortfolio.Rows[cnt - 1]["MASTERPRODUCTID_CFQTY"] != DBNull.Value)
                                    {
                                        dr1["C/F Qty"] = oconverter.formatmoneyinUs(Convert.ToDecimal(DtFiFoPortfolio.Rows[cnt - 1]["MASTERPRODUCTID_CFQTY"].ToString()));
                                    }

                                    // Picks which MTM total to copy using the same basis rule that
                                    // added the columns, so only columns that exist in dnew are
                                    // written.
                                    if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
                                    {
                                        if (DtFiFoPortfolio.Rows[cnt - 1]["MASTERPRODUCTID_MTMINSTRUCLOSE"] != DBNull.Value)
                                        {
                                            dr1["MTM (Instr.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(DtFiFoPortfolio.Rows[cnt - 1]["MASTERPRODUCTID_MTMINSTRUCLOSE"].ToString()));
                                        }
                                    }
                                    else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
                                    {
                                        if (DtFiFoPortfolio.Rows[cnt - 1]["MASTERPRODUCTID_MTMASSETCLOSE"] != DBNull.Value)
                                        {
                                            dr1["MTM (Asset.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(DtFiFoPortfolio.Rows[cnt - 1]["MASTERPRODUCTID_MTMASSETCLOSE"].ToString()));
                                        }
                                    }
                                    else
                                    {
                                        if (DtFiFoPortfolio.Rows[cnt - 1]["MASTERPRODUCTID_MTMINSTRUCLOSE"] != DBNull.Value)
                                        {
                                            dr1["MTM (Instr.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(DtFiFoPortfolio.Rows[cnt - 1]["MASTERPRODUCTID_MTMINSTRUCLOSE"].ToString()));
                                        }
                                        if (DtFiFoPortfolio.Rows[cnt - 1]["MASTERPRODUCTID_MTMASSETCLOSE"] != DBNull.Value)
                                        {
                                            dr1["MTM (Asset.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(DtFiFoPortfolio.Rows[cnt - 1]["MASTERPRODUCTID_MTMASSETCLOSE"].ToString()));
                                        }
                                    }

                                    if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
                                    {
                                        if (DtFiFoPortfolio.Rows[cnt - 1]["MASTERPRODUCTID_TOTALPLINSTRUCLOSE"] != DBNull.Value)
                                        {
                                            dr1["Total P/L (Instr.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(DtFiFoPortfolio.Rows[cnt - 1]["MASTERPRODUCTID_TOTALPLINSTRUCLOSE"].ToString()));
                                        }
                                    }
                                    else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
                                    {
                                        if (DtFiFoPortfolio.Rows[cnt - 1]["MASTERPRODUCTID_TOTALPLASSETCLOSE"] != DBNull.Value)
                                        {
                                            dr1["Total P/L (Asset.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(DtFiFoPortfolio.Rows[cnt - 1]["MASTERPRODUCTID_TOTALPLASSETCLOSE"].ToString()));
                                        }
                                    }
                                    else
                                    {
                                        if (DtFiFoPortfolio.Rows[cnt - 1]["MASTERPRODUCTID_TOTALPLINSTRUCLOSE"] != DBNull.Value)
                                        {
                                            dr1["Total P/L (Instr.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(DtFiFoPortfolio.Rows[cnt - 1]["MASTERPRODUCTID_TOTALPLINSTRUCLOSE"].ToString()));
                                        }
                                        if (DtFiFoPortfolio.Rows[cnt - 1]["MASTERPRODUCTID_TOTALPLASSETCLOSE"] != DBNull.Value)
                                        {
                                            dr1["Total P/L (Asset.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(DtFiFoPortfolio.Rows[cnt - 1]["MASTERPRODUCTID_TOTALPLASSETCLOSE"].ToString()));
                                        }
                                    }

                                    if (DtFiFoPortfolio.Rows[cnt - 1]["MASTERPRODUCTID_EXPOSURE"] != DBNull.Value)
                                    {
                                        dr1["Exposure"] = oconverter.formatmoneyinUs(Convert.ToDecimal(DtFiFoPortfolio.Rows[cnt - 1]["MASTERPRODUCTID_EXPOSURE"].ToString()));
                                    }
                                    dnew.Rows.Add(dr1);
                                }
                            }
                            // Row for the current position. It is added after any subtotal written
                            // above, so each subtotal sits directly under its product's last line.
                            DataRow dr = dnew.NewRow();

                            if (month != DtFiFoPortfolio.Rows[cnt]["MASTERPRODUCTID"].ToString() && DtFiFoPortfolio.Rows[cnt]["TICKERSYMBOL"] != DBNull.Value)
                            {
                                dr["Asset"] = DtFiFoPortfolio.Rows[cnt]["TICKERSYMBOL"].ToString();

                            }
                            month = DtFiFoPortfolio.Rows[cnt]["MASTERPRODUCTID"].ToString();

                            // Series, expiry and strike are copied as plain text, without the
                            // numeric parse and format step.
                            if (DtFiFoPortfolio.Rows[cnt]["SERIES"] != DBNull.Value)
                            {
                                dr["Instr. Type"] = DtFiFoPortfolio.Rows[cnt]["SERIES"].ToString();
                            }


                            if (DtFiFoPortfolio.Rows[cnt]["EXPIRY"] != DBNull.Value)
                            {
                                dr["Expiry"] = DtFiFoPortfolio.Rows[cnt]["EXPIRY"].ToString();
                            }

                            if (DtFiFoPortfolio.Rows[cnt]["STRIKEPRICE"] != DBNull.Value)
                            {
                                dr["Strike"] = DtFiFoPortfolio.Rows[cnt]["STRIKEPRICE"].ToString();
                            }

                            if (ddldate.SelectedItem.Value.ToString() == "1" && !ChkBFQty.Checked && DtFiFoPortfolio.Rows[cnt]["BFQTY"] != DBNull.Value)
                            {
                                dr["B/F Qty"] = oconverter.formatmoneyinUs(Convert.ToDecimal(DtFiFoPortfolio.Rows[cnt]["BFQTY"].ToString()));
                            }



                            // Quantity, average and P/L cells use the parse-and-format step. A
                            // DBNull source leaves the cell empty.
                            if (DtFiFoPortfolio.Rows[cnt]["BUYQTY"] != DBNull.Value)
                            {
                                dr["Buy Qty"] = oconverter.formatmoneyinUs(Convert.ToDecimal(DtFiFoPortfolio.Rows[cnt]["BUYQTY"].ToString()));
                            }
                            if (DtFiFoPortfolio.Rows[cnt]["BUYAVG"] != DBNull.Value)
                            {
                                dr["Buy Avg"] = oconverter.formatmoneyinUs(Convert.ToDecimal(DtFiFoPortfolio.Rows[cnt]["BUYAVG"].ToString()));

                            }
                            if (DtFiFoPortfolio.Rows[cnt]["SELLQTY"] != DBNull.Value)
                            {
                                dr["Sell Qty"] = oconverter.formatmoneyinUs(Convert.ToDecimal(DtFiFoPortfolio.Rows[cnt]["SELLQTY"].ToString()));
                            }

                            if (DtFiFoPortfolio.Rows[cnt]["SELLAVG"] != DBNull.Value)
                            {
                                dr["Sell Avg"] = oconverter.formatmoneyinUs(Convert.ToDecimal(DtFiFoPortfolio.Rows[cnt]["SELLAVG"].ToString()));
                            }

                            if (DtFiFoPortfolio.Rows[cnt]["BOOKEDPL"] != DBNull.Value)
                            {
                                dr["Booked P/L"] = oconverter.formatmoneyinUs(Convert.ToDecimal(DtFiFoPortfolio.Rows[cnt]["BOOKEDPL"].ToString()));
                            }

                            // The premium test repeats the checkbox so the write only happens when
                            // the Premium column was added.
                            if (chknetpremium.Checked && DtFiFoPortfolio.Rows[cnt]["Premium"] != DBNull.Value)
                            {
                                dr["Premium"] = oconverter.formatmoneyinUs(Convert.ToDecimal(DtFiFoPortfolio.Rows[cnt]["Premium"].ToString()));
                            }
                            if (DtFiFoPortfolio.Rows[cnt]["CFQTY"] != DBNull.Value)
                            {
                                dr["C/F Qty"] = oconverter.formatmoneyinUs(Convert.ToDecimal(DtFiFoPortfolio.Rows[cnt]["CFQTY"].ToString()));
                            }

                            if (DtFiFoPortfolio.Rows[cnt]["AVGCOSTRESEDUAL"] != DBNull.Value)
                            {
                                dr["Avg.Cost (Residual)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(DtFiFoPortfolio.Rows[cnt]["AVGCOSTRESEDUAL"].ToString()));
                            }

                            // Close prices follow the basis rule. Under "1" the target column is
                            // named "Close Price (Instrmnt)", and in the both case it is named
                            // "Close Price (Instr)".
                            if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
                            {
                                if (DtFiFoPortfolio.Rows[cnt]["CLOSEPRICEINSTRU"] != DBNull.Value)
                                {
                                    dr["Close Price (Instrmnt)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(DtFiFoPortfolio.Rows[cnt]["CLOSEPRICEINSTRU"].ToString()));
                                }
                            }
                            else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
                            {
                                if (DtFiFoPortfolio.Rows[cnt]["CLOSEPRICEASSET"] != DBNull.Value)
                                {
                                    dr["Close Price (Asset)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(DtFiFoPortfolio.Rows[cnt]["CLOSEPRICEASSET"].ToString()));
                                }
                            }
                            else
                            {
                                if (DtFiFoPortfolio.Rows[cnt]["CLOSEPRICEINSTRU"] != DBNull.Value)
                                {
                                    dr["Close Price (Instr)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(DtFiFoPortfolio.Rows[cnt]["CLOSEPRICEINSTRU"].ToString()));
                                }
                                if (DtFiFoPortfolio.Rows[cnt]["CLOSEPRICEASSET"] != DBNull.Value)
                                {
                                    dr["Close Price (Asset)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(DtFiFoPortfolio.Rows[cnt]["CLOSEPRICEASSET"].ToString()));
                                }
                            }

                            if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
                            {
                                if (DtFiFoPortfolio.Rows[cnt]["MTMINSTRUCLOSE"] != DBNull.Value)
                                {
                                    dr["MTM (Instr.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(DtFiFoPortfolio.Rows[cnt]["MTMINSTRUCLOSE"].ToString()));
                                }
                            }
                            else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
                            {
                                if (DtFiFoPortfolio.Rows[cnt]["MTMASSETCLOSE"] != DBNull.Value)
                                {
                                    dr["MTM (Asset.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(DtFiFoPortfolio.Rows[cnt]["MTMASSETCLOSE"].ToString()));
                                }
                            }
                            else
                            {
                                if (DtFiFoPortfolio.Rows[cnt]["MTMINSTRUCLOSE"] != DBNull.Value)
                                {
                                    dr["MTM (Instr.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(DtFiFoPortfolio.Rows[cnt]["MTMINSTRUCLOSE"].ToString()));
                                }
                                if (DtFiFoPortfolio.Rows[cnt]["MTMASSETCLOSE"] != DBNull.Value)
                                {
                                    dr["MTM (Asset.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(DtFiFoPortfolio.Rows[cnt]["MTMASSETCLOSE"].ToString()));
                                }
                            }

                            if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
                            {
                                if (DtFiFoPortfolio.Rows[cnt]["TOTALPLINSTRUCLOSE"] != DBNull.Value)
                                {
                                    dr["Total P/L (Instr.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(DtFiFoPortfolio.Rows[cnt]["TOTALPLINSTRUCLOSE"].ToString()));
                                }
                            }
                            else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
                            {
                                if (DtFiFoPortfolio.Rows[cnt]["TOTALPLASSETCLOSE"] != DBNull.Value)
                                {
                                    dr["Total P/L (Asset.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(DtFiFoPortfolio.Rows[cnt]["TOTALPLASSETCLOSE"].ToString()));
                                }
                            }
                            else
                            {
                                if (DtFiFoPortfolio.Rows[cnt]["TOTALPLINSTRUCLOSE"] != DBNull.Value)
                                {
                                    dr["Total P/L (Instr.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(DtFiFoPortfolio.Rows[cnt]["TOTALPLINSTRUCLOSE"].ToString()));
                                }
                                if (DtFiFoPortfolio.Rows[cnt]["TOTALPLASSETCLOSE"] != DBNull.Value)
                                {
                                    dr["Total P/L (Asset.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(DtFiFoPortfolio.Rows[cnt]["TOTALPLASSETCLOSE"].ToString()));
                                }
                            }

                            // The test uses "Exposure" and the read uses "EXPOSURE". DataTable
                            // resolves both to the same column when only one column matches the
                            // name ignoring case.
                            if (DtFiFoPortfolio.Rows[cnt]["Exposure"] != DBNull.Value)
                            {
                                dr["Exposure"] = oconverter.formatmoneyinUs(Convert.ToDecimal(DtFiFoPortfolio.Rows[cnt]["EXPOSURE"].ToString()));
                            }


                            dnew.Rows.Add(dr);
                        }

                        // After the loop, cnt equals the client's row count, so cnt - 1 is the
                        // client's last row. That row carries the totals of the last product,
                        // which has no following id change to trigger its subtotal.
                        DataRow drTotal = dnew.NewRow();
                        drTotal["Asset"] = "Asset Total :";
                        if (ddldate.SelectedItem.Value.ToString() == "1" && !ChkBFQty.Checked && DtFiFoPortfolio.Rows[cnt - 1]["MASTERPRODUCTID_BFQTY"] != DBNull.Value)
                        {
                            drTotal["B/F Qty"] = oconverter.formatmoneyinUs(Convert.ToDecimal(DtFiFoPortfolio.Rows[cnt - 1]["MASTERPRODUCTID_BFQTY"].ToString()));
                        }

                        if (DtFiFoPortfolio.Rows[cnt - 1]["MASTERPRODUCTID_BUYQTY"] != DBNull.Value)
                        {

                            drTotal["Buy Qty"] = oconverter.formatmoneyinUs(Convert.ToDecimal(DtFiFoPortfolio.Rows[cnt - 1]["MASTERPRODUCTID_BUYQTY"].ToString()));
                        }
                        if (DtFiFoPortfolio.Rows[cnt - 1]["MASTERPRODUCTID_SELLQTY"] != DBNull.Value)
                        {
                            drTotal["Sell Qty"] = oconverter.formatmoneyinUs(Convert.ToDecimal(DtFiFoPortfolio.Rows[cnt - 1]["MASTERPRODUCTID_SELLQTY"].ToString()));
                        }
                        if (DtFiFoPortfolio.Rows[cnt - 1]["MASTERPRODUCTID_BOOKEDPL"] != DBNull.Value)
                        {
                            drTotal["Booked P/L"] = oconverter.formatmoneyinUs(Convert.ToDecimal(DtFiFoPortfolio.Rows[cnt - 1]["MASTERPRODUCTID_BOOKEDPL"].ToString()));
                        }
                        
                        if (chknetpremium.Checked && DtFiFoPortfolio.Rows[cnt - 1]["MASTERPRODUCTID_Premium"] != DBNull.Value)
                        {
                            drTotal["Premium"] = oconverter.formatmoneyinUs(Convert.ToDecimal(DtFiFoPortfolio.Rows[cnt - 1]["MASTERPRODUCTID_Premium"].ToString()));
                        }
                        if (DtFiFoPortfolio.Rows[cnt - 1]["MASTERPRODUCTID_CFQTY"] != DBNull.Value)
                        {
                            drTotal["C/F Qty"] = oconverter.formatmoneyinUs(Convert.ToDecimal(DtFiFoPortfolio.Rows[cnt - 1]["MASTERPRODUCTID_CFQTY"].ToString()));
                        }

                        if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
                        {
                            if (DtFiFoPortfolio.Rows[cnt - 1]["MASTERPRODUCTID_MTMINSTRUCLOSE"] != DBNull.Value)
                            {
                                drTotal["MTM (Instr.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(DtFiFoPortfolio.Rows[cnt - 1]["MASTERPRODUCTID_MTMINSTRUCLOSE"].ToString()));
                            }
                        }
                        else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
                        {
                            if (DtFiFoPortfolio.Rows[cnt - 1]["MASTERPRODUCTID_MTMASSETCLOSE"] != DBNull.Value)
                            {
                                drTotal["MTM (Asset.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(DtFiFoPortfolio.Rows[cnt - 1]["MASTERPRODUCTID_MTMASSETCLOSE"].ToString()));
                            }
                        }
                        else
                        {
                            if (DtFiFoPortfolio.Rows[cnt - 1]["MASTERPRODUCTID_MTMINSTRUCLOSE"] != DBNull.Value)
                            {
                                drTotal["MTM (Instr.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(DtFiFoPortfolio.Rows[cnt - 1]["MASTERPRODUCTID_MTMINSTRUCLOSE"].ToString()));
                            }
                            if (DtFiFoPortfolio.Rows[cnt - 1]["MASTERPRODUCTID_MTMASSETCLOSE"] != DBNull.Value)
                            {
                                drTotal["MTM (Asset.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(DtFiFoPortfolio.Rows[cnt - 1]["MASTERPRODUCTID_MTMASSETCLOSE"].ToString()));
                            }
                        }

                        if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
                        {
                            if (DtFiFoPortfolio.Rows[cnt - 1]["MASTERPRODUCTID_TOTALPLINSTRUCLOSE"] != DBNull.Value)
                            {
                                drTotal["Total P/L (Instr.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(DtFiFoPortfolio.Rows[cnt - 1]["MASTERPRODUCTID_TOTALPLINSTRUCLOSE"].ToString()));
                            }
                        }
                        else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
                        {
                            if (DtFiFoPortfolio.Rows[cnt - 1]["MASTERPRODUCTID_TOTALPLASSETCLOSE"] != DBNull.Value)
                            {
                                drTotal["Total P/L (Asset.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(DtFiFoPortfolio.Rows[cnt - 1]["MASTERPRODUCTID_TOTALPLASSETCLOSE"].ToString()));
                            }
                        }
                        else
                        {
                            if (DtFiFoPortfolio.Rows[cnt - 1]["MASTERPRODUCTID_TOTALPLINSTRUCLOSE"] != DBNull.Value)
                            {
                                drTotal["Total P/L (Instr.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(DtFiFoPortfolio.Rows[cnt - 1]["MASTERPRODUCTID_TOTALPLINSTRUCLOSE"].ToString()));
                            }
                            if (DtFiFoPortfolio.Rows[cnt - 1]["MASTERPRODUCTID_TOTALPLASSETCLOSE"] != DBNull.Value)
                            {
                                drTotal["Total P/L (Asset.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(DtFiFoPortfolio.Rows[cnt - 1]["MASTERPRODUCTID_TOTALPLASSETCLOSE"].ToString()));
                            }
                        }

                        if (DtFiFoPortfolio.Rows[cnt - 1]["MASTERPRODUCTID_EXPOSURE"] != DBNull.Value)
                        {
                            drTotal["Exposure"] = oconverter.formatmoneyinUs(Convert.ToDecimal(DtFiFoPortfolio.Rows[cnt - 1]["MASTERPRODUCTID_EXPOSURE"].ToString()));
                        }
                        dnew.Rows.Add(drTotal);


                        // An empty row separates the last asset subtotal from the client total.
                        DataRow dr12 = dnew.NewRow();

                        dnew.Rows.Add(dr12);

                        // The client total copies the CUSTOMERID_* columns from the client's last
                        // row. Quantity, average and price cells stay empty in this row.
                        DataRow dr11 = dnew.NewRow();
                        dr11["Asset"] = "Client Total :";
                        if (DtFiFoPortfolio.Rows[cnt - 1]["CUSTOMERID_BOOKEDPL"] != DBNull.Value)
                        {
                            dr11["Booked P/L"] = oconverter.formatmoneyinUs(Convert.ToDecimal(DtFiFoPortfolio.Rows[cnt - 1]["CUSTOMERID_BOOKEDPL"].ToString()));
                        }
                        
                        if (chknetpremium.Checked && DtFiFoPortfolio.Rows[cnt - 1]["CUSTOMERID_Premium"] != DBNull.Value)
                        {
                            dr11["Premium"] = oconverter.formatmoneyinUs(Convert.ToDecimal(DtFiFoPortfolio.Rows[cnt - 1]["CUSTOMERID_Premium"].ToString()));
                        }

                        if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
                        {
                            if (DtFiFoPortfolio.Rows[cnt - 1]["CUSTOMERID_MTMINSTRUCLOSE"] != DBNull.Value)
                            {
                                dr11["MTM (Instr.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(DtFiFoPortfolio.Rows[cnt - 1]["CUSTOMERID_MTMINSTRUCLOSE"].ToString()));
                            }
                        }
                        else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
                        {
                            if (DtFiFoPortfolio.Rows[cnt - 1]["CUSTOMERID_MTMASSETCLOSE"] != DBNull.Value)
                            {
                                dr11["MTM (Asset.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(DtFiFoPortfolio.Rows[cnt - 1]["CUSTOMERID_MTMASSETCLOSE"].ToString()));
                            }
                        }
                        else
                        {
                            if (DtFiFoPortfolio.Rows[cnt - 1]["CUSTOMERID_MTMINSTRUCLOSE"] != DBNull.Value)
                            {
                                dr11["MTM (Instr.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(DtFiFoPortfolio.Rows[cnt - 1]["CUSTOMERID_MTMINSTRUCLOSE"].ToString()));
                            }
                            if (DtFiFoPortfolio.Rows[cnt - 1]["CUSTOMERID_MTMASSETCLOSE"] != DBNull.Value)
                            {
                                dr11["MTM (Asset.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(DtFiFoPortfolio.Rows[cnt - 1]["CUSTOMERID_MTMASSETCLOSE"].ToString()));
                            }
                        }

                        if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
                        {
                            if (DtFiFoPortfolio.Rows[cnt - 1]["CUSTOMERID_TOTALPLINSTRUCLOSE"] != DBNull.Value)
                            {
                                dr11["Total P/L (Instr.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(DtFiFoPortfolio.Rows[cnt - 1]["CUSTOMERID_TOTALPLINSTRUCLOSE"].ToString()));
                            }
                        }
                        else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
                        {
                            if (DtFiFoPortfolio.Rows[cnt - 1]["CUSTOMERID_TOTALPLASSETCLOSE"] != DBNull.Value)
                            {
                                dr11["Total P/L (Asset.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(DtFiFoPortfolio.Rows[cnt - 1]["CUSTOMERID_TOTALPLASSETCLOSE"].ToString()));
                            }
                        }
                        else
                        {
                            if (DtFiFoPortfolio.Rows[cnt - 1]["CUSTOMERID_TOTALPLINSTRUCLOSE"] != DBNull.Value)
                            {
                                dr11["Total P/L (Instr.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(DtFiFoPortfolio.Rows[cnt - 1]["CUSTOMERID_TOTALPLINSTRUCLOSE"].ToString()));
                            }
                            if (DtFiFoPortfolio.Rows[cnt - 1]["CUSTOMERID_TOTALPLASSETCLOSE"] != DBNull.Value)
                            {
                                dr11["Total P/L (Asset.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(DtFiFoPortfolio.Rows[cnt - 1]["CUSTOMERID_TOTALPLASSETCLOSE"].ToString()));
                            }
                        }

                        if (DtFiFoPortfolio.Rows[cnt - 1]["CUSTOMERID_Exposure"] != DBNull.Value)
                        {
                            dr11["Exposure"] = oconverter.formatmoneyinUs(Convert.ToDecimal(DtFiFoPortfolio.Rows[cnt - 1]["CUSTOMERID_Exposure"].ToString()));
                        }
                        dnew.Rows.Add(dr11);
                    }
                }
                // These fixed format arrays have 20 entries with premium and 19 without: one per
                // column of dnew when B/F Qty and both MTM bases are present.
                if (chknetpremium.Checked)
                {
                    string[] Documentstrtype = { "V", "V", "V", "N", "N", "N", "N", "N", "N", "N", "N", "N", "N", "N", "N", "N", "N", "N", "N", "N" };
                    string[] Documentstrtypeprecison = { "150", "12", "12", "18,4", "18,4", "18,4", "18,4", "18,4", "18,4", "18,4", "18,4", "18,4", "18,4", "18,4", "18,4", "18,4", "18,4", "18,4", "18,4", "18,4" };
                    string[] Documentstrtypewidth = { "35", "12", "12", "12", "12", "12", "12", "12", "12", "12", "12", "12", "12", "12", "12", "12", "12", "12", "12", "12" };

                    // Writes dnew to the mapped Mail folder under filename1, with MYHeader as the
                    // header lines and "2007" passed as the format argument. The two branches
                    // differ only in whether the arrays hold the Premium entry.
                    oGenericExcelExport.ExportToMultipleExcel(Documentstrtype, Documentstrtypeprecison, Documentstrtypewidth, dnew, Server.MapPath(FilePath), "2007", filename1, MYHeader, null);
                }
                else if (!chknetpremium.Checked)
                {
                    string[] Documentstrtype = { "V", "V", "V", "N", "N", "N", "N", "N", "N", "N", "N", "N", "N", "N", "N", "N", "N", "N", "N" };
                    string[] Documentstrtypeprecison = { "150", "12", "12", "18,4", "18,4", "18,4", "18,4", "18,4", "18,4", "18,4", "18,4", "18,4", "18,4", "18,4", "18,4", "18,4", "18,4", "18,4", "18,4" };
                    string[] Documentstrtypewidth = { "35", "12", "12", "12", "12", "12", "12", "12", "12", "12", "12", "12", "12", "12", "12", "12", "12", "12", "12" };
                    oGenericExcelExport.ExportToMultipleExcel(Documentstrtype, Documentstrtypeprecison, Documentstrtypewidth, dnew, Server.MapPath(FilePath), "2007", filename1, MYHeader, null);
                }

                #endregion




                // The subject is fixed text plus the exchange name in brackets, followed by a date
                // part chosen by the same ddldate rule as the heading. The period form is appended
                // without a leading space.
                exchName = oGenericMethod.GetExchangeName();
                EmailSubject = "Portfolio Performance(FiFo Basis) Statement [" + exchName.ToString() + "]";
                // App-relative attachment path stored with each email record. It assumes the
                // export produced filename1 with an .xlsx extension in the Mail folder.
                DBAttachmentPath = "ExportFiles\\FifoPortfolioPerformance\\Mail\\" + filename1 + ".xlsx";
                if (ddldate.SelectedItem.Value.ToString() == "0")
                {
                    EmailSubject = EmailSubject + " As On Date : " + oconverter.ArrangeDate2(dtfor.Value.ToString());
                }
                else
                {
                    EmailSubject = EmailSubject + "From :" + oconverter.ArrangeDate2(dtfrom.Value.ToString()) + " To " + oconverter.ArrangeDate2(dtto.Value.ToString());
                }
                // Same client or group choice as before. Client records are keyed by
                // clientInternalID and group records by grpcode, and the display name comes from
                // addressesName[0,0] in both cases.
                if (ddlGroup.SelectedItem.Value.ToString() == "0")
                {
                    // With more than one address after splitting, each address gets its own record
                    // and its own key; otherwise a single record is created. For example, with
                    // RelKeyCounter at 4 and "a@x,b@y", two records get keys "5" and "6".
                    // RelKeyCounter is a field, so keys keep rising across tables.
                    if (addresses_.Split(',').Length > 1)
                    {
                        foreach (string Emails1 in addresses_.Split(','))
                        {
                            oGenericEmail.CreateEmailXML(clientInternalID, (RelKeyCounter = RelKeyCounter + 1).ToString(), EmailSubject, "Y", new string[1] { DBAttachmentPath }, true, "", "../Reports/PortfolioPerformanceFO.aspx", Emails1, addressesName[0, 0]);
                        }
                    }
                    else
                    {
                    oGenericEmail.CreateEmailXML(clientInternalID, (RelKeyCounter = RelKeyCounter + 1).ToString(), EmailSubject, "Y", new string[1] { DBAttachmentPath }, true, "", "../Reports/PortfolioPerformanceFO.aspx", addresses_, addressesName[0, 0]);
                    }
                    }
                    else if (ddlExcelEmail.SelectedItem.Value.ToString().Trim() == "0")
                    {
                        if (addresses_.Split(',').Length > 1)
                        {
                            foreach (string Emails1 in addresses_.Split(','))
                            {
                            oGenericEmail.CreateEmailXML(clientInternalID, (RelKeyCounter = RelKeyCounter + 1).ToString(), EmailSubject, "Y", new string[1] { DBAttachmentPath }, true, "", "../Reports/PortfolioPerformanceFO.aspx", Emails1, addressesName[0, 0]);
                            }
                        }
                        else
                        {
                        oGenericEmail.CreateEmailXML(clientInternalID, (RelKeyCounter = RelKeyCounter + 1).ToString(), EmailSubject, "Y", new string[1] { DBAttachmentPath }, true, "", "../Reports/PortfolioPerformanceFO.aspx", addresses_, addressesName[0, 0]);
                        }
                    }
                else
                {
                    if (addresses_.Split(',').Length > 1)
                    {
                        foreach (string Emails1 in addresses_.Split(','))
                        {
                            oGenericEmail.CreateEmailXML(grpcode, (RelKeyCounter = RelKeyCounter + 1).ToString(), EmailSubject, "Y", new string[1] { DBAttachmentPath }, true, "", "../Reports/PortfolioPerformanceFO.aspx", Emails1, addressesName[0, 0]);
                        }
                    }
                    else
                    {
                    oGenericEmail.CreateEmailXML(grpcode, (RelKeyCounter = RelKeyCounter + 1).ToString(), EmailSubject, "Y", new string[1] { DBAttachmentPath }, true, "", "../Reports/PortfolioPerformanceFO.aspx", addresses_, addressesName[0, 0]);
                    }
                    }
                // Forces a full garbage collection once per emailed table, after its workbook has
                // been written and its email records created.
                GC.Collect();

                // Runs once per table after that table's records are created, so each table's
                // emails are saved separately. Only the exact string "Success" counts as success.
                string k1 = oGenericEmail.SaveEmailXML();
                if (k1 == "Success")
                {
                    // ClientScript registers one script per type and key pair, and "JS" is reused
                    // each time. When several tables are processed, only the first table's alert
                    // reaches the browser, which then calls Page_Load().
                    this.Page.ClientScript.RegisterStartupScript(this.GetType(), "JS", "<script language='JavaScript'>alert('Email Created Successfully!!!');Page_Load();</script>");
                }
                else
                {
                    this.Page.ClientScript.RegisterStartupScript(this.GetType(), "JS", "<script language='JavaScript'>alert('Email Creation Failed!!!');Page_Load();</script>");
                }
            }
        }
    }
}
