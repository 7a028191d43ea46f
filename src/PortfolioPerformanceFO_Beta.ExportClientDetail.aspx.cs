/*
 * Builds the detail-level F&O portfolio performance export from the DataSet cached in ViewState.
 * It renames the source columns into a display table, drops the raw columns, and drops further
 * columns according to the B/F quantity, net premium and MTM-basis controls. It then takes one of
 * four export paths: per-client distribution files (full or open-position), a single open-position
 * file, or the full report with a company header and an end-of-report footer. Each earlier path
 * returns, so only one export happens per call.
 */
#region using directives

using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using DevExpress.Web.ASPxEditors;
#endregion

public partial class Reports_PortfolioPerformanceFO_Beta : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState, System.Web.UI.ICallbackEventHandler
{
    private void export_rpttypeclientwise_detail()
    {
       
            // The cast assumes ViewState["dataset"] holds a DataSet, and the result is kept in the
            // page's ds field.
            this.ds = ((DataSet)this.ViewState["dataset"]);
            DataTable dt = new DataTable();
            // Copy followed by Clear keeps the full source schema with no rows. The source columns
            // must exist so that "Premium" can be filled and repositioned, and so that the later
            // Remove calls find their targets.
            dt = ds.Tables[0].Copy();
            dt.Clear();
            // The type, precision and width arrays are positional and hold 18 entries each, one
            // per display column in the order they are added below.
            string[] strDataType = { "V", "V", "V", "N", "N", "N", "N", "N", "N", "N", "N", "N", "N", "N", "N", "N", "N", "N" };
            string[] strPrecison = { "40", "40", "40", "18,2", "18,2", "18,2", "18,2", "18,2", "18,2", "18,2", "18,2", "18,2", "18,2", "18,2", "18,2", "18,2", "18,2", "18,2" };
            string[] strWidth = { "30", "10", "12", "15", "15", "15", "15", "15", "15", "15", "15", "15", "15", "15", "15", "15", "15", "15" };

            // The ArrayList copies are handed to the exporter together with the plain arrays on
            // the full-column export paths.
            ArrayList alstrDataType = new ArrayList(strDataType);
            ArrayList alstrPrecison = new ArrayList(strPrecison);
            ArrayList alstrWidth = new ArrayList(strWidth);
            // Display columns are appended after all the copied source columns. Every one is typed
            // as string, so the copied values are stored as text.
            dt.Columns.Add("Asset", System.Type.GetType("System.String"));
            dt.Columns.Add("Instr. Type", System.Type.GetType("System.String"));
            dt.Columns.Add("Expiry", System.Type.GetType("System.String"));
            dt.Columns.Add("Strike", System.Type.GetType("System.String"));
            dt.Columns.Add("B/F Qty", System.Type.GetType("System.String"));
            dt.Columns.Add("Buy Qty", System.Type.GetType("System.String"));
            dt.Columns.Add("Buy Avg", System.Type.GetType("System.String"));
            dt.Columns.Add("Sell Qty", System.Type.GetType("System.String"));
            dt.Columns.Add("Sell Avg", System.Type.GetType("System.String"));
            dt.Columns.Add("Booked P/L", System.Type.GetType("System.String"));
            // The source's "Premium" column moves here, after Booked P/L.
            dt.Columns["Premium"].SetOrdinal(dt.Columns.Count - 1);
            // Because Premium now sits last, these columns land after it. The final order is Asset
            // … Booked P/L, Premium, C/F Qty … Exposure.
            dt.Columns.Add("C/F Qty", System.Type.GetType("System.String"));
            dt.Columns.Add("Avg.Cost (Residual)", System.Type.GetType("System.String"));
            dt.Columns.Add("Close Price (Instr)", System.Type.GetType("System.String"));
            dt.Columns.Add("Close Price (Asset)", System.Type.GetType("System.String"));
            dt.Columns.Add("MTM (Instr.Close)", System.Type.GetType("System.String"));
            dt.Columns.Add("MTM (Asset.Close)", System.Type.GetType("System.String"));
            dt.Columns.Add("Total P/L (Instr.Close)", System.Type.GetType("System.String"));
            dt.Columns.Add("Total P/L (Asset.Close)", System.Type.GetType("System.String"));
            dt.Columns.Add("Exposure", System.Type.GetType("System.String"));
            // Rows are added in the same order as the source rows, so dt.Rows[r] always pairs with
            // ds.Tables[0].Rows[r]. The per-client split below relies on that alignment.
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                DataRow newdr = dt.NewRow();
                newdr["Asset"] = dr["TICKERSYMBOL"];
                newdr["Instr. Type"] = dr["SERIES"];
                newdr["Expiry"] = dr["EXPIRY"];
                newdr["Strike"] = dr["STRIKEPRICE1"];
                newdr["B/F Qty"] = dr["BFQTY"];
                newdr["Buy Qty"] = dr["BUYQTY"];
                newdr["Buy Avg"] = dr["BUYAVG"];
                newdr["Sell Qty"] = dr["SELLQTY"];
                newdr["Sell Avg"] = dr["SELLAVG"];
                newdr["Booked P/L"] = dr["BOOKEDPL"];
                // "Premium" is not added in the list above, so this assignment relies on the
                // copied source schema already holding a "Premium" column; it is the one source
                // column kept under its own name, moved after Booked P/L.
                newdr["Premium"] = dr["Premium"];
                newdr["C/F Qty"] = dr["CFQTY"];
                newdr["Avg.Cost (Residual)"] = dr["AVGCOSTRESEDUAL"];
                newdr["Close Price (Instr)"] = dr["CLOSEPRICEINSTRU"];
                newdr["Close Price (Asset)"] = dr["CLOSEPRICEASSET"];
                newdr["MTM (Instr.Close)"] = dr["MTMINSTRUCLOSE"];
                newdr["MTM (Asset.Close)"] = dr["MTMASSETCLOSE"];
                newdr["Total P/L (Instr.Close)"] = dr["TOTALPLINSTRUCLOSE"];
                newdr["Total P/L (Asset.Close)"] = dr["TOTALPLASSETCLOSE"];
                newdr["Exposure"] = dr["EXPOSURE"];

                dt.Rows.Add(newdr);

            }

            // Removing the raw source columns leaves the display columns in front.
            // DataColumnCollection.Remove(string) throws ArgumentException for a name that is
            // absent, so the source table must contain every column listed here.
            dt.Columns.Remove("TICKERSYMBOL");
            dt.Columns.Remove("SERIES");
            dt.Columns.Remove("EXPIRY");
            dt.Columns.Remove("STRIKEPRICE1");
            dt.Columns.Remove("BFQTY");
            dt.Columns.Remove("BUYQTY");
            dt.Columns.Remove("BUYAVG");
            dt.Columns.Remove("SELLQTY");
            dt.Columns.Remove("SELLAVG");
            dt.Columns.Remove("BOOKEDPL");
            dt.Columns.Remove("CFQTY");
            dt.Columns.Remove("AVGCOSTRESEDUAL");
            dt.Columns.Remove("CLOSEPRICEINSTRU");
            dt.Columns.Remove("CLOSEPRICEASSET");
            dt.Columns.Remove("MTMINSTRUCLOSE");
            dt.Columns.Remove("MTMASSETCLOSE");
            dt.Columns.Remove("TOTALPLINSTRUCLOSE");
            dt.Columns.Remove("TOTALPLASSETCLOSE");
            dt.Columns.Remove("EXPOSURE");
            dt.Columns.Remove("CUSTOMERID");
            dt.Columns.Remove("PRODUCTID");
            dt.Columns.Remove("MASTERPRODUCTID");
            dt.Columns.Remove("ASSETNAME");
            dt.Columns.Remove("SCRIPNAME");
            dt.Columns.Remove("EXPIRYDATE");
            dt.Columns.Remove("SERIESID");
            dt.Columns.Remove("STRIKEPRICE");
            dt.Columns.Remove("MASTERPRODUCTID_SELLQTY");
            dt.Columns.Remove("MASTERPRODUCTID_BUYQTY");
            dt.Columns.Remove("MASTERPRODUCTID_CFQTY");
            dt.Columns.Remove("MASTERPRODUCTID_BFQTY");
            dt.Columns.Remove("MASTERPRODUCTID_BOOKEDPL");
            dt.Columns.Remove("MASTERPRODUCTID_MTMINSTRUCLOSE");
            dt.Columns.Remove("MASTERPRODUCTID_MTMASSETCLOSE");
            dt.Columns.Remove("MASTERPRODUCTID_Exposure");
            dt.Columns.Remove("MASTERPRODUCTID_TOTALPLASSETCLOSE");
            dt.Columns.Remove("MASTERPRODUCTID_TOTALPLINSTRUCLOSE");
            dt.Columns.Remove("MASTERPRODUCTID_Premium");
            dt.Columns.Remove("CUSTOMERID_BOOKEDPL");
            dt.Columns.Remove("CUSTOMERID_MTMINSTRUCLOSE");
            dt.Columns.Remove("CUSTOMERID_MTMASSETCLOSE");
            dt.Columns.Remove("CUSTOMERID_Exposure");
            dt.Columns.Remove("CUSTOMERID_TOTALPLASSETCLOSE");
            dt.Columns.Remove("CUSTOMERID_TOTALPLINSTRUCLOSE");
            dt.Columns.Remove("GROUP_BOOKEDPL");
            dt.Columns.Remove("GROUP_MTMINSTRUCLOSE");
            dt.Columns.Remove("GROUP_MTMASSETCLOSE");
            dt.Columns.Remove("GROUP_Exposure");
            dt.Columns.Remove("GROUP_TOTALPLASSETCLOSE");
            dt.Columns.Remove("GROUP_TOTALPLINSTRUCLOSE");
            dt.Columns.Remove("GROUP_SELLQTY");
            dt.Columns.Remove("GROUP_BUYQTY");
            dt.Columns.Remove("GROUP_CFQTY");
            dt.Columns.Remove("GROUP_BFQTY");
            dt.Columns.Remove("GROUP_Premium");
            dt.Columns.Remove("CUSTOMERID_Premium");
            dt.Columns.Remove("CLIENTNAME");
            dt.Columns.Remove("UCC");
            dt.Columns.Remove("GRPID");
            dt.Columns.Remove("GRPNAME");
            dt.Columns.Remove("DATE");
            // The non-short-circuit & evaluates both sides, but the result matches &&. For
            // example, ddldate "0" with ChkBFQty checked drops B/F Qty, while ddldate "1" keeps it
            // whatever the checkbox says.
            if (ddldate.SelectedItem.Value.ToString() != "1" & ChkBFQty.Checked == true)
            {
                dt.Columns.Remove("B/F Qty");
            }

            if (chknetpremium.Checked == false)
            {
                dt.Columns.Remove("Premium");
            }

            // Basis "1" keeps only the instrument-close price, MTM and total columns, and "2"
            // keeps only the asset-close ones. Any other value keeps both sets.
            if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
            {
                dt.Columns.Remove("Close Price (Asset)");
                dt.Columns.Remove("MTM (Asset.Close)");
                dt.Columns.Remove("Total P/L (Asset.Close)");
            }
            else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
            {
                dt.Columns.Remove("Close Price (Instr)");
                dt.Columns.Remove("MTM (Instr.Close)");
                dt.Columns.Remove("Total P/L (Instr.Close)");
            }

            // Colons and spaces are stripped from the timestamp so it can go into a file name; for
            // example "12:30:45" becomes "123045".
            string dttm = oGenericMethod.GetDate(113).ToString();
            string time = dttm.Replace(":", "");
            time = time.Replace(" ", "");
            // The session user id has its single quotes doubled before it is embedded in the
            // filter string. Rows[0] requires at least one matching user row, otherwise indexing
            // throws.
            DataTable user = oDBEngine.GetDataTable("tbl_master_user", "user_id", " user_id='" + System.Web.HttpContext.Current.Session["userid"].ToString().Replace("'", "''") + "'");
            string userlogin = user.Rows[0][0].ToString();

            string sFilename;
            sFilename = "";
            // This name is used only by the full-report path at the end. The distribution and
            // open-position paths build their own names.
            sFilename = "F&O Portfolio Performance Report_" + userlogin + "_" + time;
            string grptype = null;
            // When the group selector is not "1", grptype stays null. C# concatenates null as
            // empty, so the title then reads "… Wise Report …" with no bracketed group type.
            if (ddlGroup.SelectedItem.Value.ToString() == "1")
            {
                grptype = "[" + ddlgrouptype.SelectedItem.Text.ToString().Trim() + "]";
            }
            // ddldate "0" produces an as-on-date title from dtfor. Any other value produces a
            // period title from dtfrom and dtto.
            if (ddldate.SelectedItem.Value.ToString() == "0")
            {
                grptype = "F&O Portfolio Performance Report: " + ddlGroup.SelectedItem.Text.ToString().Trim() + " Wise " + grptype + "Report As On Date : " + oconverter.ArrangeDate2(dtfor.Value.ToString());
            }
            else
            {
                grptype = "F&O Portfolio Performance Report: " + ddlGroup.SelectedItem.Text.ToString().Trim() + " Wise " + grptype + "Report Period :" + oconverter.ArrangeDate2(dtfrom.Value.ToString()) + " - " + oconverter.ArrangeDate2(dtto.Value.ToString());
            }

            DataTable exporttable = new DataTable();
            DataTable footertable = new DataTable();
            // As with the user lookup, the company row must exist, because Rows[0][0] supplies the
            // first header line.
            DataTable dttable = oDBEngine.GetDataTable("tbl_master_company", "cmp_Name", " cmp_internalId='" + Session["LastCompany"].ToString().Replace("'", "''") + "'");
            exporttable.Columns.Add(new DataColumn("Header", typeof(string)));

            // Header rows in order are the company name, the report title, and two blank spacer
            // rows.
            DataRow drHeader2 = exporttable.NewRow();
            drHeader2[0] = dttable.Rows[0][0].ToString();
            exporttable.Rows.Add(drHeader2);
            DataRow drHeader1 = exporttable.NewRow();
            drHeader1[0] = grptype.ToString().Trim();
            exporttable.Rows.Add(drHeader1);
            DataRow drHeader3 = exporttable.NewRow();
            exporttable.Rows.Add(drHeader3);
            DataRow drHeader4 = exporttable.NewRow();
            exporttable.Rows.Add(drHeader4);
            footertable.Columns.Add(new DataColumn("Footer", typeof(string)));
            // The footer is two blank spacer rows followed by the end-of-report marker.
            DataRow drfooter2 = footertable.NewRow();
            footertable.Rows.Add(drfooter2);
            DataRow drfooter3 = footertable.NewRow();
            footertable.Rows.Add(drfooter3);

            DataRow drfooter1 = footertable.NewRow();
            drfooter1[0] = "* * *  End Of Report * * *   ";
            footertable.Rows.Add(drfooter1);
            #region
            // FIstDT Client wise distribution copy
            DataView view1 = new DataView(ds.Tables[0]);
            DataTable selected = new DataTable();
            // The distinct filter runs over the CUSTOMERID and CLIENTNAME pair. A customer id
            // appearing with two different names would therefore get two slots, and both would
            // collect the same rows.
            selected = view1.ToTable(true, "CUSTOMERID", "CLIENTNAME");
            DataTable[] dtsplitbyclient = new DataTable[selected.Rows.Count];
            string[] sFilename1 = new string[selected.Rows.Count];
            // Each slot gets its client's rows of dt (whose rows follow the source rows in order)
            // and is named after the client's UCC.
            for (int k = 0; k < selected.Rows.Count; k++)
            {
                // Cloning after all the column removals gives each client table the same trimmed
                // schema as dt. For example, source rows with customer ids A, B, A yield slot 0
                // holding dt rows 0 and 2, and slot 1 holding row 1.
                dtsplitbyclient[k] = dt.Clone();
                for (int r = 0; r < ds.Tables[0].Rows.Count; r++)
                {
                    if (ds.Tables[0].Rows[r]["CUSTOMERID"].ToString() == selected.Rows[k]["CUSTOMERID"].ToString())
                    {
                        dtsplitbyclient[k].ImportRow(dt.Rows[r]);
                        // The name is overwritten on every matching row, so each file ends up
                        // named after the UCC on that client's last row.
                        sFilename1[k] = ds.Tables[0].Rows[r]["UCC"].ToString().Trim();
                    }
                }
            }
            // Distribution takes precedence over the plain open-position and full exports, because
            // both branches return straight after writing the per-client files.
            if (ChkDISTRIBUTION.Checked)
            {
                    if (chkOpenPosition.Checked)
                    {
                        #region Remove()
                        string[] strDataType11 = { "V", "V", "V", "N", "N" };
                        string[] strPrecison11 = { "40", "40", "40", "18,2", "18,2" };
                        string[] strWidth11 = { "30", "10", "12", "15", "15" };

                        ArrayList alstrDataType11 = new ArrayList(strDataType);
                        ArrayList alstrPrecison11 = new ArrayList(strPrecison);
                        ArrayList alstrWidth11 = new ArrayList(strWidth);

                        foreach (DataTable dttoremove in dtsplitbyclient)
                        {
                            // The loop walks backwards so RemoveAt does not shift indices it has
                            // yet to visit. Stopping above index 3 keeps the first four columns.
                            // If only display columns remain, indices 18 down to 4 are visited and
                            // only C/F Qty survives, leaving Asset, Instr. Type, Expiry, Strike
                            // and C/F Qty.
                            for (int columnnumber = dttoremove.Columns.Count - 1; columnnumber > 3; columnnumber--)
                            {
                                if (dttoremove.Columns[columnnumber].ColumnName != "C/F Qty")
                                {
                                    dttoremove.Columns.RemoveAt(columnnumber);
                                }
                            }
                        }
                        #endregion 
                        // The five-entry type, precision and width arrays line up with the five
                        // columns left after trimming.
                        ExcelExportDistCopy(strDataType11, strPrecison11, strWidth11, alstrDataType11, alstrPrecison11, alstrWidth11, dtsplitbyclient, sFilename1);
                        return;
                    }
                    // Without the open-position option, each client file carries every column
                    // still in dt, described by the full arrays.
                    ExcelExportDistCopy(strDataType, strPrecison, strWidth, alstrDataType, alstrPrecison, alstrWidth, dtsplitbyclient, sFilename1);
                    return;
            }
            if (chkOpenPosition.Checked)
            {
                        // These three ViewState entries are cleared before the open-position
                        // export.
                        this.ViewState["dtExport"] = null;
                        this.ViewState["dtReportHeader"] = null;
                        this.ViewState["dtReportFooter"] = null;
                        #region Remove()
                        string[] strDataType1 = { "V", "V", "V", "N", "N" };
                        string[] strPrecison1 = { "40", "40", "40", "18,2", "18,2" };
                        string[] strWidth1 = { "30", "10", "12", "15", "15" };

                        ArrayList alstrDataType1 = new ArrayList(strDataType);
                        ArrayList alstrPrecison1 = new ArrayList(strPrecison);
                        ArrayList alstrWidth1 = new ArrayList(strWidth);

                        // This is the same backward trim used for the distribution tables, applied
                        // here to the single combined table.
                        for (int columnnumber = dt.Columns.Count - 1; columnnumber > 3; columnnumber--)
                        {
                            if (dt.Columns[columnnumber].ColumnName != "C/F Qty")
                            {
                                dt.Columns.RemoveAt(columnnumber);
                            }
                        }
                        #endregion
                        // The exporter takes arrays of tables and names, so the single table and
                        // its name are wrapped in one-element arrays.
                        DataTable[] dts = new DataTable[1];
                        dts[0] = dt;

                        this.oDBEngine.GetDataTable("tbl_master_contact ", "ltrim(rtrim(cnt_ucc))", "cnt_internalid='" + cmbclient.Items[0].Value.Replace("'", "''") + "'");
                        string[] filename = new string[1];
                        // The name is built from the session segment and user ids plus
                        // DateTime.Now.Ticks, so repeated exports by the same user get distinct
                        // names.
                        filename[0] = "PortfolioClientDetailReport_" + Session["usersegid"] + "_" + Session["userid"] + "_" + DateTime.Now.Ticks;
                        ExcelExportDistCopy(strDataType1, strPrecison1, strWidth1, alstrDataType1, alstrPrecison1, alstrWidth1, dts, filename);
                        return;
            }
            // The full report is sent only when no distribution or open-position files were
            // written above; the third argument is a comma-separated pair of total labels.
            objExcel.ExportToExcelforExcel(dt, sFilename, "Asset Total :,Client Total :", exporttable, footertable);

            #endregion
        
        }
    
}
