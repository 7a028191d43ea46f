/*
 * Builds the client-wise summary of the F&O portfolio performance report from the DataSet held in
 * ViewState, as a table of preformatted strings grouped by the items of cmbgroup. The premium
 * checkbox and the MTM basis dropdown decide which money columns exist. The same choices trim
 * three parallel format lists so each keeps one entry per created column. In normal mode each
 * group yields a heading row, one row per client and a group total row, and the table is saved to
 * ViewState with a header table and a footer table. In distribution mode each client becomes its
 * own small table, and each group's tables go to ExcelExportDistCopy, named by UCC.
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
using System.Data.SqlClient;
using System.Data.OleDb;
using DevExpress.Web.ASPxEditors;
using System.Web.Services;
using Ionic.Zip;


public partial class Reports_PortfolioPerformanceFO_Beta : System.Web.UI.Page, System.Web.UI.ICallbackEventHandler
{







    /// <summary>
    /// Needs ViewState["dataset"] to hold a DataSet whose first table has GRPID, CLIENTNAME and UCC
    /// columns, plus the CUSTOMERID_ and GROUP_ money columns read below. The control settings must
    /// not change between building the columns and filling them, since both steps test the same
    /// checkbox and dropdown values.
    /// </summary>
    private void export_rpttypeclientwise_summary()
    {
        // Reassigns the page-level ds field, so later code on this page sees this stored DataSet.
        ds = (DataSet)ViewState["dataset"];
        DataTable dtFinal = new DataTable();

        dtFinal.Clear();
        int removedCount = 0;

        // The three arrays run in parallel, with one entry for each possible column in this order:
        // Client Name, UCC, Booked P/L, Premium, MTM (Instr.Close), MTM (Asset.Close), Total P/L
        // (Instr.Close), Total P/L (Asset.Close), Exposure. V marks the three text columns and N
        // the six numeric ones.
        string[] FieldsDetails = { "V", "V", "V", "N", "N", "N", "N", "N", "N" };
        string[] FieldsWidth = { "40", "40", "40", "18,2", "18,2", "18,2", "18,2", "18,2", "18,2" };
        string[] FieldsColWidth = { "30", "10", "12", "15", "15", "15", "15", "15", "15" };

        // Only these ArrayList copies are trimmed below, while the arrays keep all nine entries.
        ArrayList colsWidth = new ArrayList(FieldsColWidth);
        ArrayList fieldsMergeAlign = new ArrayList(FieldsWidth);
        ArrayList fieldsValFormat = new ArrayList(FieldsDetails);

        #region Declare Columns
        dtFinal.Columns.Add(new DataColumn("Client Name", System.Type.GetType("System.String")));
        dtFinal.Columns.Add(new DataColumn("UCC", System.Type.GetType("System.String")));
        dtFinal.Columns.Add(new DataColumn("Booked P/L", System.Type.GetType("System.String")));
        // The Premium column exists only when chknetpremium is checked. Every later write to it
        // tests the same checkbox, because the DataRow indexer throws on a column name the table
        // lacks.
        if (chknetpremium.Checked)
        {
            dtFinal.Columns.Add(new DataColumn("Premium", System.Type.GetType("System.String")));
        }
        else
        {
            // Removing index 3 moves every later entry down by one, so removedCount records the shift
            // before the later RemoveAt calls.
            fieldsValFormat.RemoveAt(3);
            fieldsMergeAlign.RemoveAt(3);
            colsWidth.RemoveAt(3);
            removedCount = 1;
        }
        // Value 1 keeps only the instrument-close MTM column and value 2 only the asset-close one.
        // Any other value creates both columns and removes no list entries.
        if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
        {
            dtFinal.Columns.Add(new DataColumn("MTM (Instr.Close)", System.Type.GetType("System.String")));
            // The index subtracts removedCount to reach the entry after any earlier removals. The full
            // arrays are never trimmed and are still passed to the distribution export alongside
            // these lists.
            fieldsValFormat.RemoveAt(5 - removedCount);
            fieldsMergeAlign.RemoveAt(5 - removedCount);
            colsWidth.RemoveAt(5 - removedCount);
            removedCount = removedCount + 1;
        }
        else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
        {
            dtFinal.Columns.Add(new DataColumn("MTM (Asset.Close)", System.Type.GetType("System.String")));
            // Basis 2 removes the MTM (Instr.Close) entry, which starts at index 4.
            fieldsValFormat.RemoveAt(4 - removedCount);
            fieldsMergeAlign.RemoveAt(4 - removedCount);
            colsWidth.RemoveAt(4 - removedCount);
            removedCount = removedCount + 1;
        }
        else
        {
            dtFinal.Columns.Add(new DataColumn("MTM (Instr.Close)", System.Type.GetType("System.String")));
            dtFinal.Columns.Add(new DataColumn("MTM (Asset.Close)", System.Type.GetType("System.String")));
        }
        // Worked example with premium unchecked and basis 1. Index 3 is removed first, then 5 - 1
        // = 4 removes MTM (Asset.Close), then 7 - 2 = 5 removes Total P/L (Asset.Close). That
        // leaves six entries for the six columns: Client Name, UCC, Booked P/L, MTM (Instr.Close),
        // Total P/L (Instr.Close) and Exposure.
        if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
        {
            dtFinal.Columns.Add(new DataColumn("Total P/L (Instr.Close)", System.Type.GetType("System.String")));
            fieldsValFormat.RemoveAt(7 - removedCount);
            fieldsMergeAlign.RemoveAt(7 - removedCount);
            colsWidth.RemoveAt(7 - removedCount);
            removedCount = 3;
        }
        else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
        {
            dtFinal.Columns.Add(new DataColumn("Total P/L (Asset.Close)", System.Type.GetType("System.String")));
            // Basis 2 removes the Total P/L (Instr.Close) entry, which starts at index 6.
            fieldsValFormat.RemoveAt(6 - removedCount);
            fieldsMergeAlign.RemoveAt(6 - removedCount);
            colsWidth.RemoveAt(6 - removedCount);
            removedCount = 3;

        }
        else
        {
            dtFinal.Columns.Add(new DataColumn("Total P/L (Instr.Close)", System.Type.GetType("System.String")));
            dtFinal.Columns.Add(new DataColumn("Total P/L (Asset.Close)", System.Type.GetType("System.String")));
        }
        // Exposure is added in every case as the last column, matching the last entry left in each
        // list.
        dtFinal.Columns.Add(new DataColumn("Exposure", System.Type.GetType("System.String")));
        #endregion
        // Makes one pass per group listed in cmbgroup. The group's clients are picked from the
        // first table by its GRPID value.
        for (int i1 = 0; i1 < cmbgroup.Items.Count; i1++)
        {

            // In normal mode the group heading row appears once, before the group's clients, and
            // its UCC is set to an empty string.
            if (!ChkDISTRIBUTION.Checked)
            {
                DataRow r1 = dtFinal.NewRow();
                r1["Client Name"] = ddlGroup.SelectedItem.Text.ToString().Trim() + " Name:" + cmbgroup.Items[i1].Text.ToString().Trim();
                r1["UCC"] = "";
                dtFinal.Rows.Add(r1);
            }
            DataView dv1 = new DataView();
            dv1 = ds.Tables[0].DefaultView;
            // The filter is set on the shared DefaultView of the first table and stays there after
            // the loop. ToTable copies the matching rows into dt.
            dv1.RowFilter = "GRPID='" + cmbgroup.Items[i1].Value + "'";
            DataTable dt = new DataTable();
            dt = dv1.ToTable();
            // Both arrays are sized to this group's client count, so distribution mode fills one
            // slot per client. In normal mode they stay unfilled.
            DataTable[] distarr = new DataTable[dt.Rows.Count];
            string[] distArrName = new string[dt.Rows.Count];
            for (int j = 0; j < dt.Rows.Count; j++)
            {
                // Distribution mode repeats the heading before every client, so each per-client
                // table starts with its group heading.
                if (ChkDISTRIBUTION.Checked)
                {
                    DataRow r1 = dtFinal.NewRow();
                    r1["Client Name"] = ddlGroup.SelectedItem.Text.ToString().Trim() + " Name:" + cmbgroup.Items[i1].Text.ToString().Trim();

                    dtFinal.Rows.Add(r1);
                }

                DataRow r = dtFinal.NewRow();
                r["Client Name"] = dt.Rows[j]["CLIENTNAME"].ToString().Trim();
                r["UCC"] = dt.Rows[j]["UCC"].ToString().Trim();
                // Each money value goes through its string form to a decimal and then through
                // formatmoneyinUs. A DBNull value skips the assignment and leaves the cell empty.
                if (dt.Rows[j]["CUSTOMERID_BOOKEDPL"] != DBNull.Value)
                {
                    r["Booked P/L"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dt.Rows[j]["CUSTOMERID_BOOKEDPL"].ToString()));
                }
                // The checkbox test comes first, so the CUSTOMERID_Premium field is read only when
                // the Premium column exists.
                if (chknetpremium.Checked && dt.Rows[j]["CUSTOMERID_Premium"] != DBNull.Value)
                {
                    r["Premium"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dt.Rows[j]["CUSTOMERID_Premium"].ToString()));
                }
                // Writes only the MTM columns created for the selected basis, following the same
                // three-way split as the column setup.
                if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
                {
                    if (dt.Rows[j]["CUSTOMERID_MTMINSTRUCLOSE"] != DBNull.Value)
                    {
                        r["MTM (Instr.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dt.Rows[j]["CUSTOMERID_MTMINSTRUCLOSE"].ToString()));
                    }
                }
                else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
                {
                    if (dt.Rows[j]["CUSTOMERID_MTMASSETCLOSE"] != DBNull.Value)
                    {
                        r["MTM (Asset.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dt.Rows[j]["CUSTOMERID_MTMASSETCLOSE"].ToString()));
                    }
                }
                else
                {
                    if (dt.Rows[j]["CUSTOMERID_MTMINSTRUCLOSE"] != DBNull.Value)
                    {
                        r["MTM (Instr.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dt.Rows[j]["CUSTOMERID_MTMINSTRUCLOSE"].ToString()));
                    }
                    if (dt.Rows[j]["CUSTOMERID_MTMASSETCLOSE"] != DBNull.Value)
                    {
                        r["MTM (Asset.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dt.Rows[j]["CUSTOMERID_MTMASSETCLOSE"].ToString()));
                    }
                }

                // The Total P/L columns follow the same basis split as the MTM columns above.
                if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
                {
                    if (dt.Rows[j]["CUSTOMERID_TOTALPLINSTRUCLOSE"] != DBNull.Value)
                    {
                        r["Total P/L (Instr.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dt.Rows[j]["CUSTOMERID_TOTALPLINSTRUCLOSE"].ToString()));
                    }
                }
                else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
                {
                    if (dt.Rows[j]["CUSTOMERID_TOTALPLASSETCLOSE"] != DBNull.Value)
                    {
                        r["Total P/L (Asset.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dt.Rows[j]["CUSTOMERID_TOTALPLASSETCLOSE"].ToString()));
                    }
                }
                else
                {
                    if (dt.Rows[j]["CUSTOMERID_TOTALPLINSTRUCLOSE"] != DBNull.Value)
                    {
                        r["Total P/L (Instr.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dt.Rows[j]["CUSTOMERID_TOTALPLINSTRUCLOSE"].ToString()));
                    }
                    if (dt.Rows[j]["CUSTOMERID_TOTALPLASSETCLOSE"] != DBNull.Value)
                    {
                        r["Total P/L (Asset.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dt.Rows[j]["CUSTOMERID_TOTALPLASSETCLOSE"].ToString()));
                    }
                }

                if (dt.Rows[j]["CUSTOMERID_Exposure"] != DBNull.Value)
                {
                    r["Exposure"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dt.Rows[j]["CUSTOMERID_Exposure"].ToString()));
                }
                dtFinal.Rows.Add(r);
                // At this point dtFinal holds the heading row and this client row. Copy keeps both
                // rows in the client's slot, and Clear empties dtFinal so the next client starts
                // from no rows. The trimmed UCC names the slot.
                if (ChkDISTRIBUTION.Checked)
                {
                    distarr[j] = dtFinal.Copy();
                    distArrName[j] = Convert.ToString(dt.Rows[j]["UCC"]).Trim();
                    dtFinal.Clear();
                }
            }
            // Only normal mode gets a group total row, labelled "Group Total :" with an empty UCC.
            if (ChkDISTRIBUTION.Checked == false)
            {
                DataRow r2 = dtFinal.NewRow();
                r2["Client Name"] = "Group Total :";
                // All group totals are read from the GROUP_ columns of the group's first row.
                if (dt.Rows[0]["GROUP_BOOKEDPL"] != DBNull.Value)
                {
                    r2["Booked P/L"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dt.Rows[0]["GROUP_BOOKEDPL"].ToString()));
                }
                // As with the client rows, the checkbox test keeps this from touching a Premium
                // column that was never created.
                if (chknetpremium.Checked && dt.Rows[0]["GROUP_Premium"] != DBNull.Value)
                {
                    r2["Premium"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dt.Rows[0]["GROUP_Premium"].ToString()));
                }
                // The total row fills the same basis-dependent columns as the client rows, using
                // the GROUP_ fields.
                if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
                {
                    if (dt.Rows[0]["GROUP_MTMINSTRUCLOSE"] != DBNull.Value)
                    {
                        r2["MTM (Instr.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dt.Rows[0]["GROUP_MTMINSTRUCLOSE"].ToString()));
                    }
                }
                else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
                {
                    if (dt.Rows[0]["GROUP_MTMASSETCLOSE"] != DBNull.Value)
                    {
                        r2["MTM (Asset.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dt.Rows[0]["GROUP_MTMASSETCLOSE"].ToString()));
                    }
                }
                else
                {
                    if (dt.Rows[0]["GROUP_MTMINSTRUCLOSE"] != DBNull.Value)
                    {
                        r2["MTM (Instr.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dt.Rows[0]["GROUP_MTMINSTRUCLOSE"].ToString()));
                    }
                    if (dt.Rows[0]["GROUP_MTMASSETCLOSE"] != DBNull.Value)
                    {
                        r2["MTM (Asset.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dt.Rows[0]["GROUP_MTMASSETCLOSE"].ToString()));
                    }
                }

                if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
                {
                    if (dt.Rows[0]["GROUP_TOTALPLINSTRUCLOSE"] != DBNull.Value)
                    {
                        r2["Total P/L (Instr.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dt.Rows[0]["GROUP_TOTALPLINSTRUCLOSE"].ToString()));
                    }
                }
                else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
                {
                    if (dt.Rows[0]["GROUP_TOTALPLASSETCLOSE"] != DBNull.Value)
                    {
                        r2["Total P/L (Asset.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dt.Rows[0]["GROUP_TOTALPLASSETCLOSE"].ToString()));
                    }
                }

                else
                {
                    if (dt.Rows[0]["GROUP_TOTALPLINSTRUCLOSE"] != DBNull.Value)
                    {
                        r2["Total P/L (Instr.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dt.Rows[0]["GROUP_TOTALPLINSTRUCLOSE"].ToString()));
                    }
                    if (dt.Rows[0]["GROUP_TOTALPLASSETCLOSE"] != DBNull.Value)
                    {
                        r2["Total P/L (Asset.Close)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dt.Rows[0]["GROUP_TOTALPLASSETCLOSE"].ToString()));
                    }
                }
                if (dt.Rows[0]["GROUP_Exposure"] != DBNull.Value)
                {
                    r2["Exposure"] = oconverter.formatmoneyinUs(Convert.ToDecimal(dt.Rows[0]["GROUP_Exposure"].ToString()));
                }
                dtFinal.Rows.Add(r2);
            }
            // Runs once per group, after all its clients. The full arrays, the trimmed lists, and
            // this group's per-client tables and UCC names go to the export together.
            if (ChkDISTRIBUTION.Checked)
            {
                ExcelExportDistCopy(FieldsDetails, FieldsWidth, FieldsColWidth, fieldsValFormat, fieldsMergeAlign, colsWidth, distarr, distArrName);
            }
        }
            // The header, the footer and the built table are saved only in normal mode.
            // Distribution mode leaves those ViewState entries as they were.
            if (ChkDISTRIBUTION.Checked == false)
            {
                DataTable dtREportHeader = new DataTable();
                DataTable dtReportFooter = new DataTable();
                DataTable dtCompany = new DataTable();
                dtREportHeader.Columns.Add(new DataColumn("Header", typeof(string)));
                DataRow r = dtREportHeader.NewRow();
                // The company name is looked up in tbl_master_company by the id in
                // Session["LastCompany"], with single quotes doubled for the SQL literal. The
                // first value of the first returned row becomes the first header line.
                dtCompany = oDBEngine.GetDataTable("tbl_master_company", "cmp_Name"," cmp_internalId='" + Session["LastCompany"].ToString().Replace("'", "''") + "'");
                r[0] = dtCompany.Rows[0][0].ToString(); 
                dtREportHeader.Rows.Add(r);
                r = dtREportHeader.NewRow();
                // segmentname starts null and gets a bracketed group type only when ddlGroup's
                // value is 1. Concatenation treats null as empty, so other groupings get no
                // bracket.
                string segmentname = null;
                if (ddlGroup.SelectedItem.Value.ToString() == "1")
                {
                    segmentname = "[" + ddlgrouptype.SelectedItem.Text.ToString().Trim() + "]";
                }
                // A ddldate value of 0 reports the single date in dtfor. Any other value reports
                // the dtfrom to dtto period, and each date passes through ArrangeDate2. For
                // example, a grouping shown as G with value 0 gives the title "G Wise Report For "
                // followed by the arranged date.
                if (ddldate.SelectedItem.Value.ToString() == "0")
                {
                    segmentname = ddlGroup.SelectedItem.Text.ToString().Trim() + " Wise " + segmentname + "Report For " + oconverter.ArrangeDate2(dtfor.Value.ToString());
                }
                else
                {
                    segmentname = ddlGroup.SelectedItem.Text.ToString().Trim() + " Wise " + segmentname + "Report Period " + oconverter.ArrangeDate2(dtfrom.Value.ToString()) + " - " + oconverter.ArrangeDate2(dtto.Value.ToString());

                }
                r[0] = "F&O Portfolio Performance Report:" + segmentname;
                dtREportHeader.Rows.Add(r);
                // Three blank rows follow the title, so the header table has five rows.
                r = dtREportHeader.NewRow();
                dtREportHeader.Rows.Add(r);
                r = dtREportHeader.NewRow();
                dtREportHeader.Rows.Add(r);
                r = dtREportHeader.NewRow();
                dtREportHeader.Rows.Add(r);
                // The footer table holds two blank rows followed by the end-of-report marker.
                dtReportFooter.Columns.Add(new DataColumn("Footer", typeof(string)));
                r = dtReportFooter.NewRow();
                dtReportFooter.Rows.Add(r);
                r = dtReportFooter.NewRow();
                dtReportFooter.Rows.Add(r);
                r = dtReportFooter.NewRow();
                r[0] = "* * *  End Of Report * * *   ";
                dtReportFooter.Rows.Add(r);
                // The built table, header and footer are stored under dtExport, dtReportHeader and
                // dtReportFooter.
                ViewState["dtExport"] = dtFinal;
                ViewState["dtReportHeader"] = dtREportHeader;
                ViewState["dtReportFooter"] = dtReportFooter;
            }
        
    }





}
