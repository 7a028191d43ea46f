/*
 * Builds one Excel export per table of the report data set held in session, then zips the results.
 * Each table is first grouped by GRPID. Each group gets an optional heading row, one row per
 * client and an optional group-total row. The columns carry booked P/L, optional premium, MTM and
 * total P/L for the chosen close basis, and exposure, all as formatted money text. The header
 * lines in MYHeader and the file-name suffix exlTime are built once and shared by every file.
 * After the loop, SingleExcelZipFile is called with a name carrying the same exlTime suffix.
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
using BusinessLogicLayer;
using System.IO;
using Ionic.Zip;
public partial class Reports_PortfolioPerformanceFO_Beta : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState, System.Web.UI.ICallbackEventHandler 
{
    private void MultiExport_Rpttypeclientwise_Summary()
    {
        // The data set must already be in session under "dsFetch"; each of its tables becomes one
        // exported workbook.
        DsFetch = (DataSet)Session["dsFetch"];
     
        // exlTime is this date string with colons and spaces stripped so it can sit inside file
        // names; for example "10:15 AM" becomes "1015AM".
        exlDateTime = oGenericMethod.GetDate(113).ToString();
        exlTime = exlDateTime.Replace(":", "");
        exlTime = exlTime.Replace(" ", "");
        // Looks up the name of the company whose id is in session "LastCompany". Row 0, column 0
        // of the result is read for the third header line, so the lookup must return at least one
        // row.
        CompanyName = oDBEngine.GetDataTable("tbl_master_company", "cmp_Name", " cmp_internalId='" + HttpContext.Current.Session["LastCompany"].ToString() + "'");
        // This timestamp comes from oDBEngine.GetDate(113), a separate call from the
        // oGenericMethod one used for exlDateTime above.
        strheading = "Report DateTime : " + oDBEngine.GetDate(113).ToString() + " ; ";
        // When the group selector's value is "1", the text of the group-type selector is added in
        // brackets before the rest of the heading.
        if (ddlGroup.SelectedItem.Value.ToString() == "1")
        {
            strheading = strheading.ToString().Trim() + "[" + ddlgrouptype.SelectedItem.Text.ToString().Trim() + "]";
        }
        

        // Value "0" means a single as-on date taken from dtfor; any other value gives a from–to
        // period built from dtfrom and dtto.
        if (ddldate.SelectedItem.Value.ToString() == "0")
        {
            strheading = strheading.ToString().Trim() + ddlGroup.SelectedItem.Text.ToString().Trim() + " Wise Report As On Date : " + oconverter.ArrangeDate2(dtfor.Value.ToString());
        }
        else
        {
            strheading = strheading.ToString().Trim() + ddlGroup.SelectedItem.Text.ToString().Trim() + " Wise Report Period :" + oconverter.ArrangeDate2(dtfrom.Value.ToString()) + " - " + oconverter.ArrangeDate2(dtto.Value.ToString());
        }


        // These three header lines are handed unchanged to every workbook exported in the loop
        // below.
        MYHeader[0] = "Download On: " + exlDateTime;
        MYHeader[1] = strheading;
        MYHeader[2] = CompanyName.Rows[0][0].ToString() + " - " + HttpContext.Current.Session["Segmentname"].ToString();
        

        // The folder is resolved on disk through MapPath and created if absent. The export later
        // maps the relative path below again, so both must name the same folder.
        if (!Directory.Exists(HttpContext.Current.Server.MapPath("..\\ExportFiles\\FifoPortfolioPerformance\\")))
        {
            Directory.CreateDirectory(HttpContext.Current.Server.MapPath("..\\ExportFiles\\FifoPortfolioPerformance\\"));
        }
        string path = "../ExportFiles/FifoPortfolioPerformance/";
        string filename = "";

        // One pass per table in the data set, each producing its own file name and workbook.
        for (int j = 0; j < DsFetch.Tables.Count; j++)
        {
            dtMain = DsFetch.Tables[j];
            // ViewState holds only the current table; each pass overwrites it, so after the loop
            // it holds the last table.
            this.ViewState["dataset1"] = dtMain;

            // With group value "0", or with ddlExcelEmail at "0", the file name starts with column
            // 20 of the first row and clientInternalID takes column 0. Otherwise the group code is
            // looked up from the id in column 21. Every branch reads Rows[0], so each table needs
            // at least one row.
            if (ddlGroup.SelectedItem.Value.ToString() == "0")
            {
                filename = dtMain.Rows[0][20].ToString() + "_FifoPortfolioPerformance" + exlTime;
                clientInternalID = dtMain.Rows[0][0].ToString();
            }
            else if (ddlExcelEmail.SelectedItem.Value.ToString().Trim() == "0")
            {
                filename = dtMain.Rows[0][20].ToString() + "_FifoPortfolioPerformance" + exlTime;
                clientInternalID = dtMain.Rows[0][0].ToString();
            }
            else
            {
                GroupCode = oDBEngine.GetDataTable("tbl_master_groupmaster", "gpm_code", " gpm_id='" + dtMain.Rows[0][21].ToString() + "'");
                filename = GroupCode.Rows[0][0].ToString() + "_FifoPortfolioPerformance" + exlTime;
                grpcode = GroupCode.Rows[0][0].ToString();
            }


            // ToTable(true, ...) keeps one row per distinct GRPID and GRPNAME pair. Binding these
            // to cmbgroup makes its items drive the group loop below.
            DataView view1 = new DataView(DsFetch.Tables[j]);
            dtgroupcontactid = view1.ToTable(true, "GRPID", "GRPNAME");
            if (dtgroupcontactid.Rows.Count > 0)
            {
                cmbgroup.DataSource = dtgroupcontactid;
                cmbgroup.DataValueField = "GRPID";
                cmbgroup.DataTextField = "GRPNAME";
                cmbgroup.DataBind();
            }

            // The three template lists describe nine columns in the order name, UCC, booked P/L,
            // premium, MTM instrument close, MTM asset close, total P/L instrument close, total
            // P/L asset close and exposure.
            DataTable FinalResult = new DataTable();
            int removedCount = 0;
            FinalResult.Clear();
            string[] AlignMENT = { "V", "V", "V", "N", "N", "N", "N", "N", "N" };
            string[] FieldsWidth = { "40", "40", "40", "18,2", "18,2", "18,2", "18,2", "18,2", "18,2" };
            string[] HeaderWidth = { "30", "10", "12", "15", "15", "15", "15", "15", "15" };
            System.Collections.ArrayList alAlign = new System.Collections.ArrayList(AlignMENT);
            System.Collections.ArrayList alFieldsWidth = new System.Collections.ArrayList(FieldsWidth);
            System.Collections.ArrayList alHeaderWidth = new System.Collections.ArrayList(HeaderWidth);

            // Every column is a string because each amount is stored already formatted by
            // formatmoneyinUs rather than as a number.
            FinalResult.Columns.Add("Client Name", System.Type.GetType("System.String"));
            FinalResult.Columns.Add("UCC", System.Type.GetType("System.String"));
            FinalResult.Columns.Add("Booked P/L", System.Type.GetType("System.String"));
            if (chknetpremium.Checked == true)
            {
                FinalResult.Columns.Add("Premium", System.Type.GetType("System.String"));
            }
            // removedCount counts how many template entries have already been removed,
            // because each removal shifts the later indexes left. For example, with premium off
            // and basis "1": index 3 is removed (count 1), then MTM asset close at 5 - 1 = 4, then
            // total asset close at 7 - 2 = 5. Each time the remaining instrument-close column is
            // the one kept.
            if (chknetpremium.Checked == false)
            {
                alAlign.RemoveAt(3);
                alFieldsWidth.RemoveAt(3);
                alHeaderWidth.RemoveAt(3);
                removedCount = 1;
            }
            // ddlmtmcalbasis "1" keeps only the instrument-close MTM column, "2" keeps only the
            // asset-close one, and any other value adds both, instrument close first.
            if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
            {
                FinalResult.Columns.Add("MTM (Instr.Close)", System.Type.GetType("System.String"));
                alAlign.RemoveAt(5 - removedCount);
                alFieldsWidth.RemoveAt(5 - removedCount);
                alHeaderWidth.RemoveAt(5 - removedCount);
                removedCount = 2;
            }
            else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
            {
                FinalResult.Columns.Add("MTM (Asset.Close)", System.Type.GetType("System.String"));
                alAlign.RemoveAt(4 - removedCount);
                alFieldsWidth.RemoveAt(4 - removedCount);
                alHeaderWidth.RemoveAt(4 - removedCount);
                removedCount = 2;
            }
            else
            {
                FinalResult.Columns.Add("MTM (Instr.Close)", System.Type.GetType("System.String"));
                FinalResult.Columns.Add("MTM (Asset.Close)", System.Type.GetType("System.String"));
            }
            // Total P/L follows the same basis choice as MTM, so for "1" or "2" the row has
            // exactly one MTM and one total column of the same kind.
            if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
            {
                FinalResult.Columns.Add("Total P/L (Instr.Close)", System.Type.GetType("System.String"));
                alAlign.RemoveAt(7 - removedCount);
                alFieldsWidth.RemoveAt(7 - removedCount);
                alHeaderWidth.RemoveAt(7 - removedCount);
                removedCount = 3;
            }
            else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
            {
                FinalResult.Columns.Add("Total P/L (Asset.Close)", System.Type.GetType("System.String"));
                alAlign.RemoveAt(6 - removedCount);
                alFieldsWidth.RemoveAt(6 - removedCount);
                alHeaderWidth.RemoveAt(6 - removedCount);
                removedCount = 3;
            }
            else
            {
                FinalResult.Columns.Add("Total P/L (Instr.Close)", System.Type.GetType("System.String"));
                FinalResult.Columns.Add("Total P/L (Asset.Close)", System.Type.GetType("System.String"));
            }
            // Exposure is always added last, after whichever P/L columns were chosen.
            FinalResult.Columns.Add("Exposure", System.Type.GetType("System.String"));

            
            // For each group this adds a heading row, the group's client rows and a total row.
            // When ChkDISTRIBUTION is checked, only the client rows are written, so groups follow
            // each other without separators.
            for (int i = 0; i < cmbgroup.Items.Count; i++)
            {
                if (ChkDISTRIBUTION.Checked == false)
                {
                    DataRow drw = FinalResult.NewRow();
                    // The heading row reads as the group selector's text, then " Name:", then the
                    // group's display name. Every other cell stays empty.
                    drw["Client Name"] = ddlGroup.SelectedItem.Text.ToString().Trim() + " Name:" + cmbgroup.Items[i].Text.ToString().Trim();
                    drw["UCC"] = "";
                    FinalResult.Rows.Add(drw);
                }
                DataView view = new DataView();
                // DefaultView is the table's own shared view, so setting RowFilter replaces the
                // previous group's filter. ToTable then takes a separate copy holding only this
                // group's rows.
                view = DsFetch.Tables[j].DefaultView;
                view.RowFilter = "GRPID='" + cmbgroup.Items[i].Value + "'";
                DataTable dtData = new DataTable();
                dtData = view.ToTable();

                // A DBNull source value leaves its cell empty. Any other value is converted to
                // decimal from its string form and formatted as money text.
                for (int K = 0; K < dtData.Rows.Count; K++)
                {
                    DataRow dr = FinalResult.NewRow();
                    dr["Client Name"] = dtData.Rows[K]["CLIENTNAME"].ToString().Trim();
                    dr["UCC"] = dtData.Rows[K]["UCC"].ToString().Trim();
                    if (dtData.Rows[K]["CUSTOMERID_BOOKEDPL"] != DBNull.Value)
                    {
                        dr["Booked P/L"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtData.Rows[K]["CUSTOMERID_BOOKEDPL"].ToString()));
                    }
                    // Premium is written only when its column was created above; writing to a
                    // column that does not exist would make the DataRow indexer throw.
                    if (chknetpremium.Checked == true)
                    {
                        if (dtData.Rows[K]["CUSTOMERID_Premium"] != DBNull.Value)
                        {
                            dr["Premium"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtData.Rows[K]["CUSTOMERID_Premium"].ToString()));
                        }
                    }
                    // The same rule applies to the MTM cells: each branch writes only the columns
                    // the matching branch above created for this basis.
                    if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
                    {
                        if (dtData.Rows[K]["CUSTOMERID_MTMINSTRUCLOSE"] != DBNull.Value)
                        {
                            dr["MTM (Instr.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtData.Rows[K]["CUSTOMERID_MTMINSTRUCLOSE"].ToString()));
                        }
                    }
                    else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
                    {
                        if (dtData.Rows[K]["CUSTOMERID_MTMASSETCLOSE"] != DBNull.Value)
                        {
                            dr["MTM (Asset.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtData.Rows[K]["CUSTOMERID_MTMASSETCLOSE"].ToString()));
                        }
                    }
                    else
                    {
                        if (dtData.Rows[K]["CUSTOMERID_MTMINSTRUCLOSE"] != DBNull.Value)
                        {
                            dr["MTM (Instr.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtData.Rows[K]["CUSTOMERID_MTMINSTRUCLOSE"].ToString()));
                        }
                        if (dtData.Rows[K]["CUSTOMERID_MTMASSETCLOSE"] != DBNull.Value)
                        {
                            dr["MTM (Asset.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtData.Rows[K]["CUSTOMERID_MTMASSETCLOSE"].ToString()));
                        }
                    }
                    // Total P/L cells follow the same three-way basis split as MTM, again matching
                    // the columns created earlier.
                    if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
                    {
                        if (dtData.Rows[K]["CUSTOMERID_TOTALPLINSTRUCLOSE"] != DBNull.Value)
                        {
                            dr["Total P/L (Instr.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtData.Rows[K]["CUSTOMERID_TOTALPLINSTRUCLOSE"].ToString()));
                        }
                    }
                    else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
                    {

                        if (dtData.Rows[K]["CUSTOMERID_TOTALPLASSETCLOSE"] != DBNull.Value)
                        {
                            dr["Total P/L (Asset.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtData.Rows[K]["CUSTOMERID_TOTALPLASSETCLOSE"].ToString()));
                        }
                    }
                    else
                    {
                        if (dtData.Rows[K]["CUSTOMERID_TOTALPLINSTRUCLOSE"] != DBNull.Value)
                        {
                            dr["Total P/L (Instr.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtData.Rows[K]["CUSTOMERID_TOTALPLINSTRUCLOSE"].ToString()));
                        }
                        if (dtData.Rows[K]["CUSTOMERID_TOTALPLASSETCLOSE"] != DBNull.Value)
                        {
                            dr["Total P/L (Asset.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtData.Rows[K]["CUSTOMERID_TOTALPLASSETCLOSE"].ToString()));
                        }
                    }
                    // Exposure has no basis choice, so it is filled for every client row that has
                    // a value.
                    if (dtData.Rows[K]["CUSTOMERID_Exposure"] != DBNull.Value)
                    {
                        dr["Exposure"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtData.Rows[K]["CUSTOMERID_Exposure"].ToString()));
                    }

                    FinalResult.Rows.Add(dr);
                }

                // The group-total row reads the GROUP_ columns from the first row of the filtered
                // group. That row exists because the GRPID value came from this same table.
                if (ChkDISTRIBUTION.Checked == false)
                {
                    DataRow dr2 = FinalResult.NewRow();
                    // Only the label and the amount columns are set, so UCC stays empty on the
                    // total row.
                    dr2["Client Name"] = "Group Total :";
                    if (dtData.Rows[0]["GROUP_BOOKEDPL"] != DBNull.Value)
                    {
                        dr2["Booked P/L"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtData.Rows[0]["GROUP_BOOKEDPL"].ToString()));
                    }
                    if (chknetpremium.Checked == true)
                    {
                        if (dtData.Rows[0]["GROUP_Premium"] != DBNull.Value)
                        {
                            dr2["Premium"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtData.Rows[0]["GROUP_Premium"].ToString()));
                        }
                    }
                    // The total row repeats the basis split used for the client rows so it fills
                    // only columns that exist.
                    if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
                    {
                        if (dtData.Rows[0]["GROUP_MTMINSTRUCLOSE"] != DBNull.Value)
                        {
                            dr2["MTM (Instr.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtData.Rows[0]["GROUP_MTMINSTRUCLOSE"].ToString()));
                        }
                    }
                    else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
                    {
                        if (dtData.Rows[0]["GROUP_MTMASSETCLOSE"] != DBNull.Value)
                        {
                            dr2["MTM (Asset.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtData.Rows[0]["GROUP_MTMASSETCLOSE"].ToString()));
                        }
                    }
                    else
                    {
                        if (dtData.Rows[0]["GROUP_MTMINSTRUCLOSE"] != DBNull.Value)
                        {
                            dr2["MTM (Instr.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtData.Rows[0]["GROUP_MTMINSTRUCLOSE"].ToString()));
                        }
                        if (dtData.Rows[0]["GROUP_MTMASSETCLOSE"] != DBNull.Value)
                        {
                            dr2["MTM (Asset.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtData.Rows[0]["GROUP_MTMASSETCLOSE"].ToString()));
                        }
                    }
                    if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
                    {
                        if (dtData.Rows[0]["GROUP_TOTALPLINSTRUCLOSE"] != DBNull.Value)
                        {
                            dr2["Total P/L (Instr.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtData.Rows[0]["GROUP_TOTALPLINSTRUCLOSE"].ToString()));
                        }
                    }
                    else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
                    {
                        if (dtData.Rows[0]["GROUP_TOTALPLASSETCLOSE"] != DBNull.Value)
                        {
                            dr2["Total P/L (Asset.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtData.Rows[0]["GROUP_TOTALPLASSETCLOSE"].ToString()));
                        }
                    }
                    else
                    {
                        if (dtData.Rows[0]["GROUP_TOTALPLINSTRUCLOSE"] != DBNull.Value)
                        {
                            dr2["Total P/L (Instr.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtData.Rows[0]["GROUP_TOTALPLINSTRUCLOSE"].ToString()));
                        }
                        if (dtData.Rows[0]["GROUP_TOTALPLASSETCLOSE"] != DBNull.Value)
                        {
                            dr2["Total P/L (Asset.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtData.Rows[0]["GROUP_TOTALPLASSETCLOSE"].ToString()));
                        }
                    }
                    // Group exposure is filled whenever the first row carries it, whatever basis
                    // is chosen.
                    if (dtData.Rows[0]["GROUP_Exposure"] != DBNull.Value)
                    {
                        dr2["Exposure"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dtData.Rows[0]["GROUP_Exposure"].ToString()));
                    }
                    FinalResult.Rows.Add(dr2);
                }
            }
            // The layout passed to the exporter has nine entries when premium is shown and eight
            // when it is not, one per column when both MTM bases are shown. The earlier template
            // lists are not passed. Column widths for the name and the amounts differ from that
            // template: 150 and 18,4.
            if (chknetpremium.Checked == true)
            {
                // With premium shown, the name column is 150 wide with alignment "V", and every
                // amount column uses "18,4" with alignment "N".
                string[] newAlignment = { "V", "V", "N", "N", "N", "N", "N", "N", "N" };
                string[] newFieldsWidth = { "150", "12", "18,4", "18,4", "18,4", "18,4", "18,4", "18,4", "18,4" };
                string[] newHeaderwidth = { "35", "12", "12", "12", "12", "12", "12", "12", "12" };
                // "2007" is passed as the Excel format argument. Each table is exported under its
                // own file name into the mapped ExportFiles folder with the shared MYHeader lines.
                oGenericExcelExport.ExportToMultipleExcel(newAlignment, newFieldsWidth, newHeaderwidth, FinalResult, Server.MapPath(path), "2007", filename, MYHeader, null);
            }
            else if (chknetpremium.Checked == false)
            {
                // Without premium, the arrays drop one amount entry to match the smaller column
                // count of FinalResult.
                string[] AlignMENT1 = { "V", "V", "N", "N", "N", "N", "N", "N" };
                string[] FieldsWidth1 = { "150", "12", "18,4", "18,4", "18,4", "18,4", "18,4", "18,4" };
                string[] HeaderWidth1 = { "35", "12", "12", "12", "12", "12", "12", "12" };
                oGenericExcelExport.ExportToMultipleExcel(AlignMENT1, FieldsWidth1, HeaderWidth1, FinalResult, Server.MapPath(path), "2007", filename, MYHeader, null);
            }
        }
        // Runs once after every table has been handed to the exporter. The zip name reuses
        // exlTime, so it matches the suffix of the individual file names.
        SingleExcelZipFile("MultipleExcelFilesForFifoPortfolioPerformance" + exlTime);
    }
   
}
