/*
 * Builds the client-wise detail export of the portfolio performance report: for each table in the
 * DataSet kept in session under "dsFetch" it writes one Excel workbook, then passes a batch name
 * to SingleExcelZipFile. Each table is split into groups by GRPID and into clients by CUSTOMERID,
 * using the page's cmbgroup and cmbclient controls as working lists. The rows are flattened into a
 * string-only table that holds group and client name rows, one row per position, an "Asset Total"
 * row per MASTERPRODUCTID, a blank row and a "Client Total" row. Which columns exist depends on
 * the date mode and on the B/F, premium and MTM-basis selections, and writes into optional columns
 * are guarded by the same tests that created them. Page fields such as DsFetch, MYHeader and
 * exlTime are filled at the start and read by the later steps.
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
using DevExpress.Web.ASPxEditors;
using System.IO;
using Ionic.Zip;




public partial class Reports_PortfolioPerformanceFO_Beta : System.Web.UI.Page, System.Web.UI.ICallbackEventHandler, System.Web.SessionState.IRequiresSessionState
{
   

    /// <summary>
    /// Needs the session keys "dsFetch", "LastCompany" and "Segmentname" to be set. Each fetched
    /// table needs at least one row, because its first row is read by position (columns 0, 58 and
    /// 59) to name the output file. Rows[0] on an empty table throws before anything is written.
    /// </summary>
    private void MultiExport_Rpttypeclientwise_Detail()
    {
        // Reads the report tables stored in session by the fetch step. Each table in this DataSet
        // becomes one workbook in the loop below, so a set with N tables produces N files.
        DsFetch = (System.Data.DataSet)Session["dsFetch"];
        // The report time is kept in exlDateTime for the "Download On" header line. The next two
        // lines strip colons and spaces from a copy of it so the copy can be used in file names.
        exlDateTime = this.oGenericMethod.GetDate(113).ToString();
        // exlTime becomes the common suffix of every workbook name and of the zip batch name, so
        // all files from one run share it and files from separate runs do not overwrite each other
        // unless they fall on the same timestamp.
        exlTime = exlDateTime.Replace(":", "");
        exlTime = exlTime.Replace(" ", "");
        // Looks up the current company's name by the internal id in session. The header line below
        // reads Rows[0][0], so this query must return at least one row.
        CompanyName = oDBEngine.GetDataTable("tbl_master_company", "cmp_Name", " cmp_internalId='" + Session["LastCompany"].ToString() + "'");
        // The heading is built in steps. It starts with the report time, then optionally adds the
        // group type in brackets, then adds the date part. Trim removes the trailing space after
        // ";" first. Example: "Report DateTime : T ; " becomes "Report DateTime : T ;" and then
        // "Report DateTime : T ;[Type]".
        strheading = "Report DateTime : " + oDBEngine.GetDate(113).ToString() + " ; ";
        // Group value "1" adds the selected group type text in brackets. Other group values add
        // nothing here.
        if (ddlGroup.SelectedItem.Value.ToString() == "1")
        {
            strheading = strheading.ToString().Trim() + "[" + ddlgrouptype.SelectedItem.Text.ToString().Trim() + "]";
        }
        // Date mode "0" reports a single as-on date from dtfor. Any other value reports a period
        // from dtfrom to dtto. Mode "1" also decides below whether the B/F Qty column exists.
        if (ddldate.SelectedItem.Value.ToString() == "0")
            strheading = strheading.ToString().Trim() + ddlGroup.SelectedItem.Text.ToString().Trim() + " Wise Report As On Date : " + oconverter.ArrangeDate2(dtfor.Value.ToString());
        else
            strheading = strheading.ToString().Trim() + ddlGroup.SelectedItem.Text.ToString().Trim() + " Wise Report Period :" + oconverter.ArrangeDate2(dtfrom.Value.ToString()) + " - " + oconverter.ArrangeDate2(dtto.Value.ToString());

        // MYHeader carries three header lines (download time, heading, company and segment) that
        // are handed unchanged to every workbook written in the loop.
        MYHeader[0] = "Download On: " + exlDateTime;
        MYHeader[1] = strheading;
        // The segment name comes straight from session, so "Segmentname" must be present or
        // ToString on null throws.
        MYHeader[2] = CompanyName.Rows[0][0].ToString() + " - " + Session["Segmentname"].ToString();

        // The export folder is created on first use. CreateDirectory also creates any missing
        // parent folders of the mapped path.
        if (!System.IO.Directory.Exists(Server.MapPath("..\\ExportFiles\\FifoPortfolioPerformance\\")))
        {
            System.IO.Directory.CreateDirectory(Server.MapPath("..\\ExportFiles\\FifoPortfolioPerformance\\"));
        }
        // This relative path is mapped again with Server.MapPath at export time, so it must name
        // the same folder that was just checked and created.
        string path = "../ExportFiles/FifoPortfolioPerformance/";
        string Filename = "";

        // One pass per fetched table. Everything from the column layout to the export is rebuilt
        // from scratch in each pass.
        for (int dataTablecount = 0; dataTablecount < DsFetch.Tables.Count; dataTablecount++)
        {
            dtMain = DsFetch.Tables[dataTablecount];
            // ViewState is overwritten on every pass, so after the loop it holds only the last
            // table.
            this.ViewState["dataset1"] = dtMain;

            // The file name comes from the first row's column 58 when grouping value is "0", or
            // when the Excel/email choice is "0". Otherwise it comes from the group code looked up
            // by the id in column 59. Example: column 58 value "C1" gives
            // "C1_FifoPortfolioPerformance" followed by exlTime.
            if (ddlGroup.SelectedItem.Value.ToString() == "0")
            {
                Filename = dtMain.Rows[0][58] + "_FifoPortfolioPerformance" + exlTime;
                clientInternalID = dtMain.Rows[0][0].ToString();
            }
            else
            {
                if (ddlExcelEmail.SelectedItem.Value.ToString().Trim() == "0")
                {
                    Filename = dtMain.Rows[0][58].ToString() + "_FifoPortfolioPerformance" + exlTime;
                    clientInternalID = dtMain.Rows[0][0].ToString();
                }
                else
                {
                    // Looks up the group code from tbl_master_groupmaster by the id in column 59
                    // of the first row. The next line reads Rows[0][0], so the id must match a
                    // group.
                    GroupCode = oDBEngine.GetDataTable("tbl_master_groupmaster", "gpm_code", " gpm_id='" + dtMain.Rows[0][59].ToString() + "'");
                    Filename = GroupCode.Rows[0][0] + "_FifoPortfolioPerformance" + exlTime;
                    grpcode = GroupCode.Rows[0][0].ToString();
                }
            }

            //group

            System.Data.DataView dv = new DataView(DsFetch.Tables[dataTablecount]);
            // Passing true to ToTable keeps only distinct GRPID and GRPNAME pairs, so each group
            // appears once in cmbgroup whatever the number of its rows. The combo is rebound only
            // when at least one pair exists.
            dtgroupcontactid = dv.ToTable(true, "GRPID", "GRPNAME");

            if (dtgroupcontactid.Rows.Count > 0)
            {

                cmbgroup.DataSource = dtgroupcontactid;
                cmbgroup.DataValueField = "GRPID";
                cmbgroup.DataTextField = "GRPNAME";
                cmbgroup.DataBind();
            }

            #region"creating Table"
            // removedCount tracks how many entries have been taken out of the spec lists so far.
            // It is used to shift the fixed positions of later removals.
            int removedCount = 0;
            // A new output table is made for each input table. Every column is String because
            // cells hold labels such as "Client Name:..." and numbers that are already formatted
            // as text.
            System.Data.DataTable targetTable = new DataTable();
            targetTable.Clear();

            // Spec lists with one entry per column of the widest layout minus one: data type,
            // precision and width, 18 entries each, trimmed below as columns are left out.
            string[] strDataType = {"V", "V", "V", 
                                 "N", "N", "N", "N", "N", "N","N","N", "N", "N","N","N","N","N","N"};

            string[] strPrecison = {"40", "40", "40",
                                    "18,2", "18,2", "18,2", "18,2", "18,2", "18,2",
                                   "18,2","18,2", "18,2", "18,2","18,2","18,2","18,2","18,2","18,2"};

            string[] strWidth = {"30", "10", "12", 
                                 "15", "15",  "15", "15", "15","15","15", "15", "15", "15","15","15","15","15","15"};


            // ArrayList copies are used so that RemoveAt can shrink the lists in step with the
            // optional columns while the arrays stay as declared.
            System.Collections.ArrayList alstrDataType = new System.Collections.ArrayList(strDataType);
            System.Collections.ArrayList alstrPrecison = new System.Collections.ArrayList(strPrecison);
            System.Collections.ArrayList alstrWidth = new System.Collections.ArrayList(strWidth);

            // The first four columns are always present and identify the position: asset ticker,
            // instrument type, expiry and strike.
            targetTable.Columns.Add("Asset", System.Type.GetType("System.String"));
            targetTable.Columns.Add("Instr. Type", System.Type.GetType("System.String"));
            targetTable.Columns.Add("Expiry", System.Type.GetType("System.String"));
            targetTable.Columns.Add("Strike", System.Type.GetType("System.String"));

            // B/F Qty is added only for a period report with B/F not suppressed. Otherwise its
            // spec at position 4 is removed and removedCount becomes 1.
            if (ddldate.SelectedItem.Value.ToString() == "1" && ChkBFQty.Checked == false)
                targetTable.Columns.Add("B/F Qty", System.Type.GetType("System.String"));
            else
            {
                alstrDataType.RemoveAt(4);
                alstrPrecison.RemoveAt(4);
                alstrWidth.RemoveAt(4);
                // removedCount is the offset taken off the fixed positions below, because each earlier
                // removal has already shifted later entries left.
                removedCount = 1;
            }


            // The buy, sell and booked P/L columns are always present. The asset total rows fill
            // only the quantities and booked P/L, not the averages.
            targetTable.Columns.Add("Buy Qty", System.Type.GetType("System.String"));
            targetTable.Columns.Add("Buy Avg", System.Type.GetType("System.String"));
            targetTable.Columns.Add("Sell Qty", System.Type.GetType("System.String"));
            targetTable.Columns.Add("Sell Avg", System.Type.GetType("System.String"));
            targetTable.Columns.Add("Booked P/L", System.Type.GetType("System.String"));


            if (chknetpremium.Checked == true) 
                targetTable.Columns.Add("Premium", System.Type.GetType("System.String"));
           else
            {
                // Premium's spec is at position 8 in the full list, adjusted by removedCount. Example:
                // with B/F dropped (removedCount 1), it is removed at position 7.
                alstrDataType.RemoveAt(8-removedCount);
                alstrPrecison.RemoveAt(8-removedCount);
                alstrWidth.RemoveAt(8-removedCount);
                removedCount = 2;
            }


            // C/F Qty and the residual average cost are always present. Only detail rows fill the
            // average cost.
            targetTable.Columns.Add("C/F Qty", System.Type.GetType("System.String"));

            targetTable.Columns.Add("Avg.Cost (Residual)", System.Type.GetType("System.String"));

            // MTM basis "1" keeps only the instrument-close columns and basis "2" keeps only the
            // asset-close columns. Any other value keeps both. The same three-way test is repeated
            // for close price, MTM and total P/L so the columns stay in a fixed order.
            if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
            {
                // The instrument close column is named "Close Price (Instrmnt)" in basis "1" but
                // "Close Price (Instr)" when both bases are shown. The row writes below use the
                // matching name in each branch, so both must change together.
                targetTable.Columns.Add("Close Price (Instrmnt)", System.Type.GetType("System.String"));
                // In basis "1" the asset close spec at 12 minus removedCount is removed. Example: with
                // B/F dropped and Premium kept (removedCount 1), that is position 11.
                alstrDataType.RemoveAt(12 - removedCount);
                alstrPrecison.RemoveAt(12 - removedCount);
                alstrWidth.RemoveAt(12 - removedCount);
                removedCount = 3;
            }
            else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
            {
                targetTable.Columns.Add("Close Price (Asset)", System.Type.GetType("System.String"));
                // In basis "2" the instrument close spec at 11 minus removedCount is removed instead.
                alstrDataType.RemoveAt(11 - removedCount);
                alstrPrecison.RemoveAt(11 - removedCount);
                alstrWidth.RemoveAt(11 - removedCount);
                removedCount = 3;
            }
            else
            {
                targetTable.Columns.Add("Close Price (Instr)", System.Type.GetType("System.String"));
                targetTable.Columns.Add("Close Price (Asset)", System.Type.GetType("System.String"));
            }

            if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
            {
                targetTable.Columns.Add("MTM (Instr.Close)", System.Type.GetType("System.String"));
                // removedCount was set to 3 in the close-price step of basis "1", so this removes
                // position 14 - 3 = 11.
                alstrDataType.RemoveAt(14 - removedCount);
                alstrPrecison.RemoveAt(14 - removedCount);
                alstrWidth.RemoveAt(14 - removedCount);
                removedCount = 4;
            }
            else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
            {
                targetTable.Columns.Add("MTM (Asset.Close)", System.Type.GetType("System.String"));
                // In basis "2" removedCount is 3 here, so this removes position 13 - 3 = 10.
                alstrDataType.RemoveAt(13 - removedCount);
                alstrPrecison.RemoveAt(13 - removedCount);
                alstrWidth.RemoveAt(13 - removedCount);
                removedCount = 4;
            }
            else
            {
                targetTable.Columns.Add("MTM (Instr.Close)", System.Type.GetType("System.String"));
                targetTable.Columns.Add("MTM (Asset.Close)", System.Type.GetType("System.String"));
            }

            if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
            {
                targetTable.Columns.Add("Total P/L (Instr.Close)", System.Type.GetType("System.String"));
                // removedCount is 4 at this point in basis "1", so this removes position 16 - 4 =
                // 12.
                alstrDataType.RemoveAt(16 - removedCount);
                alstrPrecison.RemoveAt(16 - removedCount);
                alstrWidth.RemoveAt(16 - removedCount);
                removedCount = 5;
            }
            else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
            {
                targetTable.Columns.Add("Total P/L (Asset.Close)", System.Type.GetType("System.String"));
                // In basis "2" removedCount is 4 here, so this removes position 15 - 4 = 11.
                alstrDataType.RemoveAt(15 - removedCount);
                alstrPrecison.RemoveAt(15 - removedCount);
                alstrWidth.RemoveAt(15 - removedCount);
                removedCount = 5;
            }
            else
            {
                targetTable.Columns.Add("Total P/L (Instr.Close)", System.Type.GetType("System.String"));
                targetTable.Columns.Add("Total P/L (Asset.Close)", System.Type.GetType("System.String"));
            }
           // Exposure is always the last column. Every row type fills it when its source value is
           // not null.
           targetTable.Columns.Add("Exposure", System.Type.GetType("System.String"));
            
           #endregion


            // Holds the MASTERPRODUCTID of the previous detail row. A change in this value marks
            // the end of an asset and triggers its total row.
            string a = null;
          

            #region client name
            DataView dvdate = new DataView(DsFetch.Tables[dataTablecount]);
            DataTable DSClient = new System.Data.DataTable();
            // Distinct clients across the whole table. The count is stored in i, which is reused
            // below as the row index over a client's rows.
            DSClient = dvdate.ToTable(true, "CUSTOMERID", "CLIENTNAME");
            int i = DSClient.Rows.Count;  
            #endregion
            // One pass per group bound into cmbgroup above. The combo's items, not the table,
            // drive this loop.
            for (int groupsno = 0; groupsno < cmbgroup.Items.Count; groupsno++)
            {

                #region Group name
                // Without distribution, the group name row is written once per group. With
                // distribution it is written again before every client inside the client loop
                // instead.
                if (ChkDISTRIBUTION.Checked == false)
                {
                    System.Data.DataRow targetRow = targetTable.NewRow();
                    targetRow["Asset"] = ddlGroup.SelectedItem.Text.ToString().Trim() + " Name:" + cmbgroup.Items[groupsno].Text.ToString().Trim();
                    targetRow["Instr. Type"] = "";
                   
                    targetTable.Rows.Add(targetRow);

                }
                #endregion

                #region Select by grouping

                DataView dvgroupid = new DataView();
                // This uses the table's shared DefaultView, so the RowFilter set here stays on the
                // table after this step. ToTable copies the visible rows, so dt is not affected
                // when the filter is changed later for the client lookup.
                dvgroupid = DsFetch.Tables[dataTablecount].DefaultView;
                // The group id is quoted, so the filter compares GRPID as text. Example: group
                // value 7 gives the filter GRPID='7'.
                dvgroupid.RowFilter = "GRPID='" + cmbgroup.Items[groupsno].Value + "'";
                DataTable dt = new DataTable();
                dt = dvgroupid.ToTable();

                DataView dvclient = new DataView(dt);
                // Distinct CUSTOMERID and CLIENTNAME pairs within this group. cmbclient is cleared
                // and rebound only when at least one client exists, otherwise it keeps its
                // previous list.
                Distinctclient = dvclient.ToTable(true, "CUSTOMERID", "CLIENTNAME");

                if (Distinctclient.Rows.Count > 0)
                {
                    cmbclient.Items.Clear();
                    cmbclient.DataSource = Distinctclient;
                    cmbclient.DataTextField = "CLIENTNAME";
                    cmbclient.DataValueField = "CUSTOMERID";
                    cmbclient.DataBind();
                }
                #endregion


                #region 
                // One pass per client of the current group. Each pass emits a name row, the
                // client's detail and asset total rows, a blank row and a client total row.
                for (int n = 0; n < cmbclient.Items.Count; n++)
                {
                    
                    #region Client name
                    if (ChkDISTRIBUTION.Checked == true)
                    {
                        System.Data.DataRow groupRow = targetTable.NewRow();
                        groupRow["Asset"] = ddlGroup.SelectedItem.Text.ToString().Trim() + " Name:" + cmbgroup.Items[groupsno].Text.ToString().Trim();
                        targetTable.Rows.Add(groupRow);
                    }

                    // Client name row, labelled "Client Name:" plus the client's display text in
                    // the Asset column.
                    System.Data.DataRow pArentRow = targetTable.NewRow();
                    pArentRow["Asset"] ="Client Name:"+ cmbclient.Items[n].Text.ToString().Trim();
                    // When neither distribution nor open position is checked, Instr. Type is set
                    // to an empty string instead of being left null.
                    if (ChkDISTRIBUTION.Checked == false && chkOpenPosition.Checked == false)
                    {
                        pArentRow["Instr. Type"] = "";
                    }
                    targetTable.Rows.Add(pArentRow);

                    DataView dvclientid = new DataView();
                    dvclientid = DsFetch.Tables[dataTablecount].DefaultView;
                    // Replaces the group filter on the shared default view with a filter on
                    // CUSTOMERID alone, so the copied rows are all rows of this client in the
                    // table, not only those of the current group.
                    dvclientid.RowFilter = "CUSTOMERID='" + cmbclient.Items[n].Value + "'";
                    DataTable dtclientid = new DataTable();
                    dtclientid = dvclientid.ToTable();
                    #endregion


                    #region client data
                    // Resetting the previous asset id for each client stops the first row of a
                    // client from emitting a total for the last asset of the previous client.
                    a = null;
                    // i is declared outside this loop, so after it ends i equals the row count and
                    // i - 1 addresses the client's last row for the final totals. The client list
                    // comes from rows of this table, so the filter returns at least one row.
                    for (i = 0; i < dtclientid.Rows.Count; i++)
                    {
                            #region Asset name
                        // An asset ends when a non-null previous id differs from the current row's
                        // id. Example: ids P1, P1, P2: nothing at rows 0 and 1, then at row 2 a
                        // total for P1 is built from row 1.
                        if (a != null && (a != dtclientid.Rows[i]["MASTERPRODUCTID"].ToString()))
                             {
                                 System.Data.DataRow Row1 = targetTable.NewRow();
                                 Row1["Asset"] = "Asset Total :";

                               
                                 // B/F Qty is written only in the same case that created the
                                 // column, since a write to a column that does not exist would
                                 // throw.
                                 if (ddldate.SelectedItem.Value.ToString() == "1" && ChkBFQty.Checked == false)
                                 if (dtclientid.Rows[i-1]["MASTERPRODUCTID_BFQTY"] != System.DBNull.Value)
                                     Row1["B/F Qty"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtclientid.Rows[i-1]["MASTERPRODUCTID_BFQTY"].ToString()));

                                 // Asset totals are not summed here. They are read from the
                                 // MASTERPRODUCTID_* columns of the asset's last row, which the
                                 // fetched data carries on each row. Averages, average cost and
                                 // close prices stay empty in total rows.
                                 if (dtclientid.Rows[i-1]["MASTERPRODUCTID_BUYQTY"] != System.DBNull.Value)
                                     Row1["Buy Qty"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtclientid.Rows[i-1]["MASTERPRODUCTID_BUYQTY"].ToString()));

                                 if (dtclientid.Rows[i-1]["MASTERPRODUCTID_SELLQTY"] != System.DBNull.Value)
                                     Row1["Sell Qty"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtclientid.Rows[i-1]["MASTERPRODUCTID_SELLQTY"].ToString()));

                                 if (dtclientid.Rows[i-1]["MASTERPRODUCTID_BOOKEDPL"] != System.DBNull.Value)
                                     Row1["Booked P/L"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtclientid.Rows[i-1]["MASTERPRODUCTID_BOOKEDPL"].ToString()));

                                 // Premium is written only when the premium column was added,
                                 // matching the column creation above.
                                 if (chknetpremium.Checked == true)
                                     if (dtclientid.Rows[i-1]["MASTERPRODUCTID_Premium"] != System.DBNull.Value)
                                         Row1["Premium"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtclientid.Rows[i-1]["MASTERPRODUCTID_Premium"].ToString()));

                                 if (dtclientid.Rows[i-1]["MASTERPRODUCTID_CFQTY"] != System.DBNull.Value)
                                     Row1["C/F Qty"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtclientid.Rows[i-1]["MASTERPRODUCTID_CFQTY"].ToString()));

                                 // The MTM branches mirror the column choice by basis, so each
                                 // write targets a column that exists under the current selection.
                                 if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
                                 {
                                     if (dtclientid.Rows[i-1]["MASTERPRODUCTID_MTMINSTRUCLOSE"] != System.DBNull.Value)
                                         Row1["MTM (Instr.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtclientid.Rows[i-1]["MASTERPRODUCTID_MTMINSTRUCLOSE"].ToString()));
                                 }
                                 else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
                                 {
                                     if (dtclientid.Rows[i-1]["MASTERPRODUCTID_MTMASSETCLOSE"] != System.DBNull.Value)
                                         Row1["MTM (Asset.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtclientid.Rows[i-1]["MASTERPRODUCTID_MTMASSETCLOSE"].ToString()));
                                 }
                                 else
                                 {
                                     if (dtclientid.Rows[i-1]["MASTERPRODUCTID_MTMINSTRUCLOSE"] != System.DBNull.Value)
                                         Row1["MTM (Instr.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtclientid.Rows[i - 1]["MASTERPRODUCTID_MTMINSTRUCLOSE"].ToString()));
                                     if (dtclientid.Rows[i-1]["MASTERPRODUCTID_MTMASSETCLOSE"] != System.DBNull.Value)
                                         Row1["MTM (Asset.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtclientid.Rows[i-1]["MASTERPRODUCTID_MTMASSETCLOSE"].ToString()));
                                 }

                                 // Total P/L for the asset follows the same three-way basis choice
                                 // as the columns, reading the instrument-close or asset-close
                                 // aggregate or both.
                                 if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
                                 {
                                     if (dtclientid.Rows[i-1]["MASTERPRODUCTID_TOTALPLINSTRUCLOSE"] != System.DBNull.Value)
                                         Row1["Total P/L (Instr.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtclientid.Rows[i-1]["MASTERPRODUCTID_TOTALPLINSTRUCLOSE"].ToString()));
                                 }
                                 else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
                                 {
                                     if (dtclientid.Rows[i-1]["MASTERPRODUCTID_TOTALPLASSETCLOSE"] != System.DBNull.Value)
                                         Row1["Total P/L (Asset.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtclientid.Rows[i-1]["MASTERPRODUCTID_TOTALPLASSETCLOSE"].ToString()));
                                 }
                                 else
                                 {
                                     if (dtclientid.Rows[i-1]["MASTERPRODUCTID_TOTALPLINSTRUCLOSE"] != System.DBNull.Value)
                                         Row1["Total P/L (Instr.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtclientid.Rows[i - 1]["MASTERPRODUCTID_TOTALPLINSTRUCLOSE"].ToString()));
                                     if (dtclientid.Rows[i-1]["MASTERPRODUCTID_TOTALPLASSETCLOSE"] != System.DBNull.Value)
                                         Row1["Total P/L (Asset.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtclientid.Rows[i-1]["MASTERPRODUCTID_TOTALPLASSETCLOSE"].ToString()));
                                 }

                                 if (dtclientid.Rows[i-1]["MASTERPRODUCTID_EXPOSURE"] != System.DBNull.Value)
                                     Row1["Exposure"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtclientid.Rows[i-1]["MASTERPRODUCTID_EXPOSURE"].ToString()));

                                 targetTable.Rows.Add(Row1);
                             }
                        #endregion
                             
                            // Detail row for the current position, added after any asset total so
                            // that the total sits below the rows of the asset it closes.
                            System.Data.DataRow dsrow1 = targetTable.NewRow();


                                // The ticker is shown only on the first row of each asset, because
                                // the comparison runs before the previous id is updated. Later
                                // rows of the same asset leave Asset empty.
                                if (a != dtclientid.Rows[i]["MASTERPRODUCTID"].ToString() && dtclientid.Rows[i]["TICKERSYMBOL"] != System.DBNull.Value)
                            {
                            dsrow1["Asset"] = dtclientid.Rows[i]["TICKERSYMBOL"].ToString();
                            }                          
                            // Updating the previous id must follow both the boundary check and the
                            // ticker check, or neither would see the change.
                            a = dtclientid.Rows[i]["MASTERPRODUCTID"].ToString();

                            // Series, expiry and strike are copied as plain text without number
                            // formatting. Null values leave the cell empty.
                            if (dtclientid.Rows[i]["SERIES"] != System.DBNull.Value)
                            dsrow1["Instr. Type"] = dtclientid.Rows[i]["SERIES"].ToString();

                            if (dtclientid.Rows[i]["EXPIRY"] != System.DBNull.Value)
                            dsrow1["Expiry"] = dtclientid.Rows[i]["EXPIRY"].ToString();

                            if (dtclientid.Rows[i]["STRIKEPRICE"] != System.DBNull.Value)
                            dsrow1["Strike"] = dtclientid.Rows[i]["STRIKEPRICE"].ToString();

                            // B/F Qty for the row uses the same guard as the column, plus a null
                            // check on the source value.
                            if (ddldate.SelectedItem.Value.ToString() == "1" && ChkBFQty.Checked == false && dtclientid.Rows[i]["BFQTY"] != System.DBNull.Value)
                            dsrow1["B/F Qty"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtclientid.Rows[i]["BFQTY"].ToString()));

                            // Numeric values are parsed with Convert.ToDecimal from their text
                            // form and then formatted by formatmoneyinUs. A non-numeric value
                            // would throw here.
                            if (dtclientid.Rows[i]["BUYQTY"] != System.DBNull.Value)
                            dsrow1["Buy Qty"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtclientid.Rows[i]["BUYQTY"].ToString()));

                            if (dtclientid.Rows[i]["BUYAVG"] != System.DBNull.Value)
                            dsrow1["Buy Avg"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtclientid.Rows[i]["BUYAVG"].ToString()));

                            if (dtclientid.Rows[i]["SELLQTY"] != System.DBNull.Value)
                            dsrow1["Sell Qty"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtclientid.Rows[i]["SELLQTY"].ToString()));

                            if (dtclientid.Rows[i]["SELLAVG"] != System.DBNull.Value)
                            dsrow1["Sell Avg"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtclientid.Rows[i]["SELLAVG"].ToString()));

                            if (dtclientid.Rows[i]["BOOKEDPL"] != System.DBNull.Value)
                            dsrow1["Booked P/L"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtclientid.Rows[i]["BOOKEDPL"].ToString()));

                            // Row premium is written only when the premium column exists.
                            if (chknetpremium.Checked == true)
                            if (dtclientid.Rows[i]["Premium"] != System.DBNull.Value)
                                dsrow1["Premium"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtclientid.Rows[i]["Premium"].ToString()));

                            if (dtclientid.Rows[i]["CFQTY"] != System.DBNull.Value)
                            dsrow1["C/F Qty"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtclientid.Rows[i]["CFQTY"].ToString()));

                            if (dtclientid.Rows[i]["AVGCOSTRESEDUAL"] != System.DBNull.Value)
                            dsrow1["Avg.Cost (Residual)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtclientid.Rows[i]["AVGCOSTRESEDUAL"].ToString()));

                            // Close prices follow the basis choice. Basis "1" writes into "Close
                            // Price (Instrmnt)" and the both-bases case writes into "Close Price
                            // (Instr)", matching the names created above.
                            if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
                            {
                                if (dtclientid.Rows[i]["CLOSEPRICEINSTRU"] != System.DBNull.Value)
                                    dsrow1["Close Price (Instrmnt)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtclientid.Rows[i]["CLOSEPRICEINSTRU"].ToString()));
                            }
                            else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
                            {
                                if (dtclientid.Rows[i]["CLOSEPRICEASSET"] != System.DBNull.Value)
                                    dsrow1["Close Price (Asset)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtclientid.Rows[i]["CLOSEPRICEASSET"].ToString()));
                            }
                            else
                            {
                                if (dtclientid.Rows[i]["CLOSEPRICEINSTRU"] != System.DBNull.Value)
                                    dsrow1["Close Price (Instr)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtclientid.Rows[i]["CLOSEPRICEINSTRU"].ToString()));
                                if (dtclientid.Rows[i]["CLOSEPRICEASSET"] != System.DBNull.Value)
                                    dsrow1["Close Price (Asset)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtclientid.Rows[i]["CLOSEPRICEASSET"].ToString()));
                            }

                            // MTM per row uses the instrument-close or asset-close value, or both,
                            // by the same basis test as the columns.
                            if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
                            {
                                if (dtclientid.Rows[i]["MTMINSTRUCLOSE"] != System.DBNull.Value)
                                    dsrow1["MTM (Instr.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtclientid.Rows[i]["MTMINSTRUCLOSE"].ToString()));
                            }
                            else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
                            {
                                if (dtclientid.Rows[i]["MTMASSETCLOSE"] != System.DBNull.Value)
                                    dsrow1["MTM (Asset.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtclientid.Rows[i]["MTMASSETCLOSE"].ToString()));
                            }
                            else
                            {
                                if (dtclientid.Rows[i]["MTMINSTRUCLOSE"] != System.DBNull.Value)
                                    dsrow1["MTM (Instr.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtclientid.Rows[i]["MTMINSTRUCLOSE"].ToString()));
                                if (dtclientid.Rows[i]["MTMASSETCLOSE"] != System.DBNull.Value)
                                    dsrow1["MTM (Asset.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtclientid.Rows[i]["MTMASSETCLOSE"].ToString()));
                            }

                            // Total P/L per row follows the same basis rule as MTM.
                            if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
                            {
                                if (dtclientid.Rows[i]["TOTALPLINSTRUCLOSE"] != System.DBNull.Value)
                                    dsrow1["Total P/L (Instr.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtclientid.Rows[i]["TOTALPLINSTRUCLOSE"].ToString()));
                            }
                            else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
                            {
                                if (dtclientid.Rows[i]["TOTALPLASSETCLOSE"] != System.DBNull.Value)
                                    dsrow1["Total P/L (Asset.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtclientid.Rows[i]["TOTALPLASSETCLOSE"].ToString()));
                            }
                            else
                            {
                                if (dtclientid.Rows[i]["TOTALPLINSTRUCLOSE"] != System.DBNull.Value)
                                    dsrow1["Total P/L (Instr.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtclientid.Rows[i]["TOTALPLINSTRUCLOSE"].ToString()));
                                if (dtclientid.Rows[i]["TOTALPLASSETCLOSE"] != System.DBNull.Value)
                                    dsrow1["Total P/L (Asset.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtclientid.Rows[i]["TOTALPLASSETCLOSE"].ToString()));
                            }

                            if (dtclientid.Rows[i]["Exposure"] != System.DBNull.Value)
                                dsrow1["Exposure"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtclientid.Rows[i]["EXPOSURE"].ToString()));

                            // The detail row is added even when every source value is null, so
                            // each input row yields exactly one output row.
                            targetTable.Rows.Add(dsrow1);
                    }
                    #endregion

                        #region Last Asset name
                    // The last asset of a client has no following row to trigger its total, so it
                    // is closed here from row i - 1. Example: ids P1, P1, P2 give the P2 total
                    // from row 2.
                    System.Data.DataRow Rowlast = targetTable.NewRow();
                    Rowlast["Asset"] = "Asset Total :";

                    // The B/F guard matches the column's creation test, with the null check in the
                    // same condition.
                    if ( ddldate.SelectedItem.Value.ToString() == "1" && ChkBFQty.Checked == false && dtclientid.Rows[i - 1]["MASTERPRODUCTID_BFQTY"] != System.DBNull.Value)
                        Rowlast["B/F Qty"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtclientid.Rows[i - 1]["MASTERPRODUCTID_BFQTY"].ToString()));

                    if (dtclientid.Rows[i-1]["MASTERPRODUCTID_BUYQTY"] != System.DBNull.Value)
                        Rowlast["Buy Qty"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtclientid.Rows[i-1]["MASTERPRODUCTID_BUYQTY"].ToString()));

                    if (dtclientid.Rows[i-1]["MASTERPRODUCTID_SELLQTY"] != System.DBNull.Value)
                        Rowlast["Sell Qty"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtclientid.Rows[i-1]["MASTERPRODUCTID_SELLQTY"].ToString()));

                    if (dtclientid.Rows[i-1]["MASTERPRODUCTID_BOOKEDPL"] != System.DBNull.Value)
                        Rowlast["Booked P/L"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtclientid.Rows[i-1]["MASTERPRODUCTID_BOOKEDPL"].ToString()));

                    // Premium for the last asset total is written only when the premium column
                    // exists.
                    if (chknetpremium.Checked == true)
                    if (dtclientid.Rows[i-1]["MASTERPRODUCTID_Premium"] != System.DBNull.Value)
                        Rowlast["Premium"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtclientid.Rows[i-1]["MASTERPRODUCTID_Premium"].ToString()));

                    if (dtclientid.Rows[i-1]["MASTERPRODUCTID_CFQTY"] != System.DBNull.Value)
                        Rowlast["C/F Qty"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtclientid.Rows[i-1]["MASTERPRODUCTID_CFQTY"].ToString()));

                    // The MTM columns of the last asset total follow the same basis choice as
                    // everywhere else.
                    if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
                    {
                        if (dtclientid.Rows[i-1]["MASTERPRODUCTID_MTMINSTRUCLOSE"] != System.DBNull.Value)
                            Rowlast["MTM (Instr.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtclientid.Rows[i - 1]["MASTERPRODUCTID_MTMINSTRUCLOSE"].ToString()));
                    }
                    else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
                    {
                        if (dtclientid.Rows[i-1]["MASTERPRODUCTID_MTMASSETCLOSE"] != System.DBNull.Value)
                            Rowlast["MTM (Asset.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtclientid.Rows[i-1]["MASTERPRODUCTID_MTMASSETCLOSE"].ToString()));
                    }
                    else
                    {
                        if (dtclientid.Rows[i-1]["MASTERPRODUCTID_MTMINSTRUCLOSE"] != System.DBNull.Value)
                            Rowlast["MTM (Instr.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtclientid.Rows[i-1]["MASTERPRODUCTID_MTMINSTRUCLOSE"].ToString()));

                        if (dtclientid.Rows[i-1]["MASTERPRODUCTID_MTMASSETCLOSE"] != System.DBNull.Value)
                            Rowlast["MTM (Asset.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtclientid.Rows[i-1]["MASTERPRODUCTID_MTMASSETCLOSE"].ToString()));
                    }

                    // The total P/L columns of the last asset total follow the same basis choice.
                    if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
                    {
                        if (dtclientid.Rows[i-1]["MASTERPRODUCTID_TOTALPLINSTRUCLOSE"] != System.DBNull.Value)
                            Rowlast["Total P/L (Instr.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtclientid.Rows[i-1]["MASTERPRODUCTID_TOTALPLINSTRUCLOSE"].ToString()));
                    }
                    else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
                    {
                        if (dtclientid.Rows[i-1]["MASTERPRODUCTID_TOTALPLASSETCLOSE"] != System.DBNull.Value)
                            Rowlast["Total P/L (Asset.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtclientid.Rows[i-1]["MASTERPRODUCTID_TOTALPLASSETCLOSE"].ToString()));
                    }
                    else
                    {
                        if (dtclientid.Rows[i-1]["MASTERPRODUCTID_TOTALPLINSTRUCLOSE"] != System.DBNull.Value)
                            Rowlast["Total P/L (Instr.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtclientid.Rows[i-1]["MASTERPRODUCTID_TOTALPLINSTRUCLOSE"].ToString()));
                        if (dtclientid.Rows[i-1]["MASTERPRODUCTID_TOTALPLASSETCLOSE"] != System.DBNull.Value)
                            Rowlast["Total P/L (Asset.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtclientid.Rows[i-1]["MASTERPRODUCTID_TOTALPLASSETCLOSE"].ToString()));
                    }


                    if (dtclientid.Rows[i-1]["MASTERPRODUCTID_EXPOSURE"] != System.DBNull.Value)
                        Rowlast["Exposure"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtclientid.Rows[i-1]["MASTERPRODUCTID_EXPOSURE"].ToString()));

                    targetTable.Rows.Add(Rowlast);

                    // Empty row that separates the client's asset rows from its client total row.
                    System.Data.DataRow dsrow = targetTable.NewRow();
                    targetTable.Rows.Add(dsrow);
                    #endregion

                    #region Client Total
                    // The client total reads the CUSTOMERID_* aggregates from the client's last
                    // row. Only booked P/L, premium, MTM, total P/L and exposure are filled, and
                    // quantities stay empty.
                    System.Data.DataRow Rowlast1 = targetTable.NewRow();
                    Rowlast1["Asset"] = "Client Total :";
                    if (dtclientid.Rows[i-1]["CUSTOMERID_BOOKEDPL"] != System.DBNull.Value)
                        Rowlast1["Booked P/L"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtclientid.Rows[i-1]["CUSTOMERID_BOOKEDPL"].ToString()));

                    // Premium is written only when the premium column exists.
                    if (chknetpremium.Checked == true)
                    if (dtclientid.Rows[i-1]["CUSTOMERID_Premium"] != System.DBNull.Value)
                        Rowlast1["Premium"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtclientid.Rows[i-1]["CUSTOMERID_Premium"].ToString()));

                    // The client MTM follows the basis choice so that it lands in the MTM column
                    // or columns that exist.
                    if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
                    {
                        if (dtclientid.Rows[i-1]["CUSTOMERID_MTMINSTRUCLOSE"] != System.DBNull.Value)
                            Rowlast1["MTM (Instr.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtclientid.Rows[i-1]["CUSTOMERID_MTMINSTRUCLOSE"].ToString()));
                    }
                    else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
                    {
                        if (dtclientid.Rows[i-1]["CUSTOMERID_MTMASSETCLOSE"] != System.DBNull.Value)
                            Rowlast1["MTM (Asset.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtclientid.Rows[i-1]["CUSTOMERID_MTMASSETCLOSE"].ToString()));
                    }
                    else
                    {
                        if (dtclientid.Rows[i-1]["CUSTOMERID_MTMINSTRUCLOSE"] != System.DBNull.Value)
                            Rowlast1["MTM (Instr.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtclientid.Rows[i-1]["CUSTOMERID_MTMINSTRUCLOSE"].ToString()));

                        if (dtclientid.Rows[i-1]["CUSTOMERID_MTMASSETCLOSE"] != System.DBNull.Value)
                            Rowlast1["MTM (Asset.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtclientid.Rows[i-1]["CUSTOMERID_MTMASSETCLOSE"].ToString()));
                    }

                    // The client total P/L follows the same basis choice.
                    if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
                    {
                        if (dtclientid.Rows[i-1]["CUSTOMERID_TOTALPLINSTRUCLOSE"] != System.DBNull.Value)
                            Rowlast1["Total P/L (Instr.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtclientid.Rows[i-1]["CUSTOMERID_TOTALPLINSTRUCLOSE"].ToString()));
                    }
                    else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
                    {
                        if (dtclientid.Rows[i-1]["CUSTOMERID_TOTALPLASSETCLOSE"] != System.DBNull.Value)
                            Rowlast1["Total P/L (Asset.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtclientid.Rows[i-1]["CUSTOMERID_TOTALPLASSETCLOSE"].ToString()));
                    }
                    else
                    {
                        if (dtclientid.Rows[i-1]["CUSTOMERID_TOTALPLINSTRUCLOSE"] != System.DBNull.Value)
                            Rowlast1["Total P/L (Instr.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtclientid.Rows[i-1]["CUSTOMERID_TOTALPLINSTRUCLOSE"].ToString()));
                        if (dtclientid.Rows[i-1]["CUSTOMERID_TOTALPLASSETCLOSE"] != System.DBNull.Value)
                            Rowlast1["Total P/L (Asset.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtclientid.Rows[i-1]["CUSTOMERID_TOTALPLASSETCLOSE"].ToString()));
                    }

                    if (dtclientid.Rows[i-1]["CUSTOMERID_Exposure"] != System.DBNull.Value)
                        Rowlast1["Exposure"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtclientid.Rows[i-1]["CUSTOMERID_Exposure"].ToString()));
                    targetTable.Rows.Add(Rowlast1);


                    #endregion

                }
         
                #endregion
      
            }


            // The formatting arrays passed to the writer have 20 entries when Premium is shown and
            // 19 when it is not: one per column when B/F Qty and both MTM bases are present.
            if (chknetpremium.Checked == true)
            {
                #region"Excel Sheet formatting"
                // Type, precision and width per output column for the writer: three "V" entries
                // and then "N" entries, with precision "18,4" and width "12" for every numeric
                // column.
                string[] Documentstrtype = {"V", "V", "V",
                                 "N", "N", "N", "N", "N", "N", "N", "N", "N", "N", "N", "N","N", "N", "N", "N", "N"};

                string[] Documentstrtypeprecison = {"150", "12", "12",
                                    "18,4", "18,4", "18,4", "18,4", "18,4", "18,4","18,4","18,4", "18,4", "18,4", "18,4", "18,4", "18,4", "18,4", "18,4", "18,4", "18,4"};

                string[] Documentstrtypewidth = {"35", "12", "12", 
                                 "12", "12", "12", "12", "12", "12","12","12", "12", "12","12","12","12", "12", "12", "12", "12"};
                #endregion

                // Writes this table as one workbook named Filename into the mapped export folder,
                // with the three MYHeader lines and the "2007" argument.
                oGenericExcelExport.ExportToMultipleExcel(Documentstrtype, Documentstrtypeprecison, Documentstrtypewidth, targetTable, Server.MapPath(path), "2007", Filename, MYHeader);


            }
            else
            {
                if (!chknetpremium.Checked)
                {
                    #region"Excel Sheet formatting"
                    // Same formatting as the premium case but with 19 entries, one fewer, for the
                    // layout without the premium column.
                    string[] Documentstrtype = {"V", "V", "V",
                                 "N", "N", "N", "N", "N", "N","N", "N", "N","N","N","N", "N", "N", "N", "N"};

                    string[] Documentstrtypeprecison = {"150", "12", "12",
                                    "18,4", "18,4", "18,4", "18,4", "18,4", "18,4","18,4","18,4", "18,4", "18,4", "18,4", "18,4", "18,4", "18,4", "18,4", "18,4"};

                    string[] Documentstrtypewidth = {"35", "12", "12", 
                                 "12", "12", "12", "12", "12", "12","12","12", "12", "12","12","12", "12", "12", "12", "12"};
                    #endregion

                    // Same export call as in the premium branch, using the 19-entry formatting
                    // lists.
                    oGenericExcelExport.ExportToMultipleExcel(Documentstrtype, Documentstrtypeprecison, Documentstrtypewidth, targetTable, Server.MapPath(path), "2007", Filename, MYHeader);
                }
            }
        }
        // Runs once after every table has been written. The batch name shares the exlTime suffix
        // with the workbook names of this run.
        SingleExcelZipFile("MultipleExcelFilesForFifoPortfolioPerformance" + exlTime);
    }
}
