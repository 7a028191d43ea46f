/*
 * Builds the table behind the scrip-wise detail export of the F&O portfolio performance report,
 * plus a header table and a footer table, all from the dataset the page saved earlier in
 * ViewState. The method walks every asset listed in cmbgroup, then every scrip under that asset,
 * and emits heading rows, one row per client, a scrip total and an asset total. Which columns
 * exist, and which source fields fill them, depends on ddldate, ChkBFQty, chknetpremium and
 * ddlmtmcalbasis, and these must be read the same way when the columns are added and when the rows
 * are filled. The three finished tables go back into ViewState for whatever later step writes the
 * export.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using DevExpress.Web.ASPxEditors;
using DevExpress.Web;
using Ionic.Zip;

public partial class Reports_PortfolioPerformanceFO_Beta : System.Web.UI.Page,System.Web.SessionState.IRequiresSessionState, System.Web.UI.ICallbackEventHandler
{
    /// <summary>
    /// Requires ViewState["dataset"] to hold a DataSet whose first table has the per-client columns
    /// (CLIENTNAME, UCC, BUYQTY and so on), the MASTERPRODUCTID_ scrip totals and the GROUP_ asset
    /// totals. As a side effect it rebinds cmbclient once for each asset and leaves a RowFilter set
    /// on that table's DefaultView.
    /// </summary>
    private void export_rpttypescripwise_detail()
    {

        // ds is a page field, so this also replaces whatever dataset the page was holding.
        ds = (DataSet)ViewState["dataset"];

        // Every export column is typed as string because each cell receives preformatted text, not
        // a number.
        DataTable dtExport = new System.Data.DataTable();
        dtExport.Clear();
        dtExport.Columns.Add("Scrip Name", System.Type.GetType("System.String"));
        dtExport.Columns.Add("UCC", System.Type.GetType("System.String"));

        // The B/F Qty column is added only when ddldate is "1" and ChkBFQty is unchecked. The
        // row-filling code tests the same condition, because writing to a column that was never
        // added throws ArgumentException.
        if ((ddldate.SelectedItem.Value.ToString() == "1") && !ChkBFQty.Checked)
        {
            dtExport.Columns.Add("B/F Qty", System.Type.GetType("System.String"));
        }

        dtExport.Columns.Add("Buy Qty", System.Type.GetType("System.String"));
        dtExport.Columns.Add("Buy Avg", System.Type.GetType("System.String"));
        dtExport.Columns.Add("Sell Qty", System.Type.GetType("System.String"));
        dtExport.Columns.Add("Sell Avg", System.Type.GetType("System.String"));
        dtExport.Columns.Add("Booked P/L", System.Type.GetType("System.String"));

        // Premium is optional in the same way, and the flag is checked again before any Premium
        // cell is written.
        if (chknetpremium.Checked)
        {
            dtExport.Columns.Add("Premium", System.Type.GetType("System.String"));
        }

        dtExport.Columns.Add("C/F Qty", System.Type.GetType("System.String"));
        dtExport.Columns.Add("Avg.Cost (Residual)", System.Type.GetType("System.String"));

        // ddlmtmcalbasis picks the layout: "1" gives instrument-close columns only, "2" gives
        // asset-close columns only, and any other value gives both. The instrument close-price
        // header for "1" is spelled "Close Price (Instrmnt)" but for the both-columns case it is
        // "Close Price (Instr)". The fill code uses each spelling to match, so renaming one means
        // renaming its writes as well.
        if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
        {
            dtExport.Columns.Add("Close Price (Instrmnt)", System.Type.GetType("System.String"));
        }
        else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
        {
            dtExport.Columns.Add("Close Price (Asset)", System.Type.GetType("System.String"));
        }
        else
        {
            dtExport.Columns.Add("Close Price (Instr)", System.Type.GetType("System.String"));
            dtExport.Columns.Add("Close Price (Asset)", System.Type.GetType("System.String"));
        }

        // The MTM and Total P/L headers below follow the same three-way choice, so an export has
        // either one or two columns of each kind.
        if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
        {
            dtExport.Columns.Add("MTM (Instr.Close)", System.Type.GetType("System.String"));
        }
        else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
        {
            dtExport.Columns.Add("MTM (Asset.Close)", System.Type.GetType("System.String"));
        }
        else
        {
            dtExport.Columns.Add("MTM (Instr.Close)", System.Type.GetType("System.String"));
            dtExport.Columns.Add("MTM (Asset.Close)", System.Type.GetType("System.String"));
        }

        if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
        {
            dtExport.Columns.Add("Total P/L (Instr.Close)", System.Type.GetType("System.String"));
        }
        else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
        {
            dtExport.Columns.Add("Total P/L (Asset.Close)", System.Type.GetType("System.String"));
        }
        else
        {
            dtExport.Columns.Add("Total P/L (Instr.Close)", System.Type.GetType("System.String")); ;
            dtExport.Columns.Add("Total P/L (Asset.Close)", System.Type.GetType("System.String")); ;
        }

        // Exposure is always the last column.
        dtExport.Columns.Add("Exposure", System.Type.GetType("System.String"));



        // i is declared outside the client loop on purpose. After that loop ends it equals
        // dt.Rows.Count, and the scrip-total code reads row i - 1, the last client row of the
        // scrip. For example, with 3 client rows, i ends at 3 and the totals come from row 2.
        int i = 0;
        // For each asset the output is an asset heading, then for each scrip a scrip heading, its
        // client rows, a blank row and a "Scrip Total" row, and finally an "Asset Total :" row.
        for (int j = 0; j < cmbgroup.Items.Count ; j++)
        {
            DataRow NewrowGroup = dtExport.NewRow();
            // Heading rows hold their label in the first column and the literal "Test" in the UCC
            // column. All other cells stay empty.
            NewrowGroup[0] = "Asset Name:" + cmbgroup.Items[j].Text.ToString().Trim();
            NewrowGroup[1] = "Test";
            dtExport.Rows.Add(NewrowGroup);

            DataView dvGroup = new DataView();
            // This takes the shared DefaultView of the source table rather than a new view.
            // Setting RowFilter therefore replaces any earlier filter on that view, and the filter
            // stays in place after the method returns.
            dvGroup = ds.Tables[0].DefaultView;
            // The asset's Value is placed inside single quotes as a string literal in the DataView
            // filter expression.
            dvGroup.RowFilter = "MASTERPRODUCTID='" + cmbgroup.Items[j].Value + "'";
            DataTable dtGroup = new DataTable();
            // ToTable copies the filtered rows into a new table, so dtGroup keeps this asset's
            // rows even after the same DefaultView is refiltered by PRODUCTID further down.
            dtGroup = dvGroup.ToTable();

            DataView _dvGroup = new DataView(dtGroup);
            // The distinct (PRODUCTID, SCRIPNAME) pairs of the asset's rows become the list of
            // scrips to export. Distinctclient is a page field, so it is overwritten here.
            Distinctclient = _dvGroup.ToTable(true, "PRODUCTID", "SCRIPNAME");

            if (Distinctclient.Rows.Count > 0)
            {
                // cmbclient is used as the scrip list for this asset: it is cleared and bound with
                // PRODUCTID as value and SCRIPNAME as text, and the inner loop then iterates its
                // items.
                cmbclient.Items.Clear();
                cmbclient.DataSource = Distinctclient;
                cmbclient.DataValueField = "PRODUCTID";
                cmbclient.DataTextField = "SCRIPNAME";
                cmbclient.DataBind();
            }
            // One pass per scrip currently bound to cmbclient.
            for (int p = 0; p < cmbclient.Items.Count; p++)
            {
                DataRow Newrow = dtExport.NewRow();
                Newrow[0] = "Scrip Name:" + cmbclient.Items[p].Text.ToString().Trim();
                Newrow[1] = "Test";
                dtExport.Rows.Add(Newrow);

                DataView dv = new DataView();
                dv = ds.Tables[0].DefaultView;
                // Here the same DefaultView is refiltered to a single scrip across the whole
                // source table, not only the current asset's rows, and copied into dt.
                dv.RowFilter = "PRODUCTID='" + cmbclient.Items[p].Value + "'";
                DataTable dt = new DataTable();
                dt = dv.ToTable();

                // i is reset for each scrip so that i - 1 in the total row points into this
                // scrip's rows.
                i = 0;
                for (; i < dt.Rows.Count; i++)
                {
                    DataRow newrow1 = dtExport.NewRow();
                    // For client rows the first column holds the client name, not the scrip name,
                    // even though it is headed "Scrip Name".
                    newrow1[0] = dt.Rows[i]["CLIENTNAME"].ToString();
                    newrow1[1] = dt.Rows[i]["UCC"].ToString();


                    // Each cell is filled only when the source value is not DBNull, so a missing
                    // value leaves that cell empty in the export rather than showing zero.
                    if ((ddldate.SelectedItem.Value.ToString() == "1") && !ChkBFQty.Checked)
                    {
                        if (dt.Rows[i]["BFQTY"] != DBNull.Value)
                        {
                            // Each value is turned into a string, parsed with Convert.ToDecimal
                            // under the current culture, and then formatted by
                            // oconverter.formatmoneyinUs before being stored as text.
                            newrow1["B/F Qty"] = oconverter.formatmoneyinUs(System.Convert.ToDecimal(dt.Rows[i]["BFQTY"].ToString()));
                        }
                    }
                    if (dt.Rows[i]["BUYQTY"] != DBNull.Value)
                    {
                        newrow1["Buy Qty"] = oconverter.formatmoneyinUs(System.Convert.ToDecimal(dt.Rows[i]["BUYQTY"].ToString()));
                    }
                    if (dt.Rows[i]["BUYAVG"] != DBNull.Value)
                    {
                        newrow1["Buy Avg"] = oconverter.formatmoneyinUs(System.Convert.ToDecimal(dt.Rows[i]["BUYAVG"].ToString()));
                    }
                    if (dt.Rows[i]["SELLQTY"] != DBNull.Value)
                    {
                        newrow1["Sell Qty"] = oconverter.formatmoneyinUs(System.Convert.ToDecimal(dt.Rows[i]["SELLQTY"].ToString()));
                    }
                    if (dt.Rows[i]["SELLAVG"] != DBNull.Value)
                    {
                        newrow1["Sell Avg"] = oconverter.formatmoneyinUs(System.Convert.ToDecimal(dt.Rows[i]["SELLAVG"].ToString()));
                    }
                    if (dt.Rows[i]["BOOKEDPL"] != DBNull.Value)
                    {
                        newrow1["Booked P/L"] = oconverter.formatmoneyinUs(System.Convert.ToDecimal(dt.Rows[i]["BOOKEDPL"].ToString()));
                    }
                    // This must match the Premium column condition above, since the column exists
                    // only when chknetpremium is checked.
                    if (chknetpremium.Checked)
                    {
                        if (dt.Rows[i]["Premium"] != DBNull.Value)
                        {
                            newrow1["Premium"] = oconverter.formatmoneyinUs(System.Convert.ToDecimal(dt.Rows[i]["Premium"].ToString()));
                        }
                    }
                    if (dt.Rows[i]["CFQTY"] != DBNull.Value)
                    {
                        newrow1["C/F Qty"] = oconverter.formatmoneyinUs(System.Convert.ToDecimal(dt.Rows[i]["CFQTY"].ToString()));
                    }
                    if (dt.Rows[i]["AVGCOSTRESEDUAL"] != DBNull.Value)
                    {
                        newrow1["Avg.Cost (Residual)"] = oconverter.formatmoneyinUs(System.Convert.ToDecimal(dt.Rows[i]["AVGCOSTRESEDUAL"].ToString()));
                    }

                    // The same three-way ddlmtmcalbasis choice used for the headers decides which
                    // close-price source fields are copied: CLOSEPRICEINSTRU, CLOSEPRICEASSET or
                    // both.
                    if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
                    {
                        if (dt.Rows[i]["CLOSEPRICEINSTRU"] != DBNull.Value)
                        {
                            newrow1["Close Price (Instrmnt)"] = oconverter.formatmoneyinUs(System.Convert.ToDecimal(dt.Rows[i]["CLOSEPRICEINSTRU"].ToString()));
                        }
                    }
                    else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
                    {
                        if (dt.Rows[i]["CLOSEPRICEASSET"] != DBNull.Value)
                        {
                            newrow1["Close Price (Asset)"] = oconverter.formatmoneyinUs(System.Convert.ToDecimal(dt.Rows[i]["CLOSEPRICEASSET"].ToString()));
                        }
                    }
                    else
                    {
                        if (dt.Rows[i]["CLOSEPRICEINSTRU"] != DBNull.Value)
                        {
                            newrow1["Close Price (Instr)"] = oconverter.formatmoneyinUs(System.Convert.ToDecimal(dt.Rows[i]["CLOSEPRICEINSTRU"].ToString()));
                        }
                        if (dt.Rows[i]["CLOSEPRICEASSET"] != DBNull.Value)
                        {
                            newrow1["Close Price (Asset)"] = oconverter.formatmoneyinUs(System.Convert.ToDecimal(dt.Rows[i]["CLOSEPRICEASSET"].ToString()));
                        }
                    }

                    // MTM follows the header layout: MTMINSTRUCLOSE for "1", MTMASSETCLOSE for
                    // "2", and both otherwise.
                    if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
                    {
                        if (dt.Rows[i]["MTMINSTRUCLOSE"] != DBNull.Value)
                        {
                            newrow1["MTM (Instr.Close)"] = oconverter.formatmoneyinUs(System.Convert.ToDecimal(dt.Rows[i]["MTMINSTRUCLOSE"].ToString()));
                        }
                    }
                    else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
                    {
                        if (dt.Rows[i]["MTMASSETCLOSE"] != DBNull.Value)
                        {
                            newrow1["MTM (Asset.Close)"] = oconverter.formatmoneyinUs(System.Convert.ToDecimal(dt.Rows[i]["MTMASSETCLOSE"].ToString()));
                        }
                    }
                    else
                    {
                        if (dt.Rows[i]["MTMINSTRUCLOSE"] != DBNull.Value)
                        {
                            newrow1["MTM (Instr.Close)"] = oconverter.formatmoneyinUs(System.Convert.ToDecimal(dt.Rows[i]["MTMINSTRUCLOSE"].ToString()));
                        }
                        if (dt.Rows[i]["MTMASSETCLOSE"] != DBNull.Value)
                        {
                            newrow1["MTM (Asset.Close)"] = oconverter.formatmoneyinUs(System.Convert.ToDecimal(dt.Rows[i]["MTMASSETCLOSE"].ToString()));
                        }
                    }

                    // Total P/L is copied the same way, from TOTALPLINSTRUCLOSE and/or
                    // TOTALPLASSETCLOSE.
                    if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
                    {
                        if (dt.Rows[i]["TOTALPLINSTRUCLOSE"] != DBNull.Value)
                        {
                            newrow1["Total P/L (Instr.Close)"] = oconverter.formatmoneyinUs(System.Convert.ToDecimal(dt.Rows[i]["TOTALPLINSTRUCLOSE"].ToString()));
                        }
                    }
                    else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
                    {
                        if (dt.Rows[i]["TOTALPLASSETCLOSE"] != DBNull.Value)
                        {
                            newrow1["Total P/L (Asset.Close)"] = oconverter.formatmoneyinUs(System.Convert.ToDecimal(dt.Rows[i]["TOTALPLASSETCLOSE"].ToString()));
                        }
                    }
                    else
                    {
                        if (dt.Rows[i]["TOTALPLINSTRUCLOSE"] != DBNull.Value)
                        {
                            newrow1["Total P/L (Instr.Close)"] = oconverter.formatmoneyinUs(System.Convert.ToDecimal(dt.Rows[i]["TOTALPLINSTRUCLOSE"].ToString()));
                        }
                        if (dt.Rows[i]["TOTALPLASSETCLOSE"] != DBNull.Value)
                        {
                            newrow1["Total P/L (Asset.Close)"] = oconverter.formatmoneyinUs(System.Convert.ToDecimal(dt.Rows[i]["TOTALPLASSETCLOSE"].ToString()));
                        }
                    }

                    // The DBNull test names "Exposure" while the read names "EXPOSURE". DataRow
                    // lookup by column name falls back to a case-insensitive match, so both refer
                    // to the same column when it is the only one with that name.
                    if (dt.Rows[i]["Exposure"] != DBNull.Value)
                    {
                        newrow1["Exposure"] = oconverter.formatmoneyinUs(System.Convert.ToDecimal(dt.Rows[i]["EXPOSURE"].ToString()));
                    }

                    // Client rows are appended in the order the filtered view returns them.
                    dtExport.Rows.Add(newrow1);
                }
                // This empty row separates the client rows from the scrip total.
                DataRow newrow2 = dtExport.NewRow();

                dtExport.Rows.Add(newrow2);
                DataRow newrow3 = dtExport.NewRow();
                // The scrip total row leaves UCC, the average prices and Avg.Cost (Residual)
                // empty. Only quantities, P/L, premium, MTM and exposure get totals.
                newrow3[0] = "Scrip Total";

                if ((ddldate.SelectedItem.Value.ToString() == "1") && !ChkBFQty.Checked)
                {
                    // Scrip totals come from the MASTERPRODUCTID_ columns of the scrip's last row
                    // (index i - 1), so they are read once per scrip, not summed here. The B/F Qty
                    // condition is repeated because that column may not exist.
                    if (dt.Rows[i - 1]["MASTERPRODUCTID_BFQTY"] != DBNull.Value)
                    {
                        newrow3["B/F Qty"] = oconverter.formatmoneyinUs(System.Convert.ToDecimal(dt.Rows[i - 1]["MASTERPRODUCTID_BFQTY"].ToString()));
                    }
                }
                // Buy and sell quantity totals are copied, while buy and sell averages have no
                // total.
                if (dt.Rows[i - 1]["MASTERPRODUCTID_BUYQTY"] != DBNull.Value)
                {
                    newrow3["Buy Qty"] = oconverter.formatmoneyinUs(System.Convert.ToDecimal(dt.Rows[i - 1]["MASTERPRODUCTID_BUYQTY"].ToString()));
                }
                if (dt.Rows[i - 1]["MASTERPRODUCTID_SELLQTY"] != DBNull.Value)
                {
                    newrow3["Sell Qty"] = oconverter.formatmoneyinUs(System.Convert.ToDecimal(dt.Rows[i - 1]["MASTERPRODUCTID_SELLQTY"].ToString()));
                }
                if (dt.Rows[i - 1]["MASTERPRODUCTID_BOOKEDPL"] != DBNull.Value)
                {
                    newrow3["Booked P/L"] = oconverter.formatmoneyinUs(System.Convert.ToDecimal(dt.Rows[i - 1]["MASTERPRODUCTID_BOOKEDPL"].ToString()));
                }
                if (chknetpremium.Checked)
                {
                    if (dt.Rows[i - 1]["MASTERPRODUCTID_Premium"] != DBNull.Value)
                    {
                        newrow3["Premium"] = oconverter.formatmoneyinUs(System.Convert.ToDecimal(dt.Rows[i - 1]["MASTERPRODUCTID_Premium"].ToString()));
                    }
                }
                if (dt.Rows[i - 1]["MASTERPRODUCTID_CFQTY"] != DBNull.Value)
                {
                    newrow3["C/F Qty"] = oconverter.formatmoneyinUs(System.Convert.ToDecimal(dt.Rows[i - 1]["MASTERPRODUCTID_CFQTY"].ToString()));
                }

                // The MTM total follows the same ddlmtmcalbasis branches as the client rows, so it
                // lands only in columns that exist.
                if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
                {
                    if (dt.Rows[i - 1]["MASTERPRODUCTID_MTMINSTRUCLOSE"] != DBNull.Value)
                    {
                        newrow3["MTM (Instr.Close)"] = oconverter.formatmoneyinUs(System.Convert.ToDecimal(dt.Rows[i - 1]["MASTERPRODUCTID_MTMINSTRUCLOSE"].ToString()));
                    }
                }
                else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
                {
                    if (dt.Rows[i - 1]["MASTERPRODUCTID_MTMASSETCLOSE"] != DBNull.Value)
                    {
                        newrow3["MTM (Asset.Close)"] = oconverter.formatmoneyinUs(System.Convert.ToDecimal(dt.Rows[i - 1]["MASTERPRODUCTID_MTMASSETCLOSE"].ToString()));
                    }
                }
                else
                {
                    if (dt.Rows[i - 1]["MASTERPRODUCTID_MTMINSTRUCLOSE"] != DBNull.Value)
                    {
                        newrow3["MTM (Instr.Close)"] = oconverter.formatmoneyinUs(System.Convert.ToDecimal(dt.Rows[i - 1]["MASTERPRODUCTID_MTMINSTRUCLOSE"].ToString()));
                    }
                    if (dt.Rows[i - 1]["MASTERPRODUCTID_MTMASSETCLOSE"] != DBNull.Value)
                    {
                        newrow3["MTM (Asset.Close)"] = oconverter.formatmoneyinUs(System.Convert.ToDecimal(dt.Rows[i - 1]["MASTERPRODUCTID_MTMASSETCLOSE"].ToString()));
                    }
                }

                // The Total P/L total repeats the ddlmtmcalbasis choice using the
                // MASTERPRODUCTID_TOTALPL fields.
                if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
                {
                    if (dt.Rows[i - 1]["MASTERPRODUCTID_TOTALPLINSTRUCLOSE"] != DBNull.Value)
                    {
                        newrow3["Total P/L (Instr.Close)"] = oconverter.formatmoneyinUs(System.Convert.ToDecimal(dt.Rows[i - 1]["MASTERPRODUCTID_TOTALPLINSTRUCLOSE"].ToString()));
                    }
                }
                else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
                {
                    if (dt.Rows[i - 1]["MASTERPRODUCTID_TOTALPLASSETCLOSE"] != DBNull.Value)
                    {
                        newrow3["Total P/L (Asset.Close)"] = oconverter.formatmoneyinUs(System.Convert.ToDecimal(dt.Rows[i - 1]["MASTERPRODUCTID_TOTALPLASSETCLOSE"].ToString()));
                    }
                }
                else
                {
                    if (dt.Rows[i - 1]["MASTERPRODUCTID_TOTALPLINSTRUCLOSE"] != DBNull.Value)
                    {
                        newrow3["Total P/L (Instr.Close)"] = oconverter.formatmoneyinUs(System.Convert.ToDecimal(dt.Rows[i - 1]["MASTERPRODUCTID_TOTALPLINSTRUCLOSE"].ToString()));
                    }
                    if (dt.Rows[i - 1]["MASTERPRODUCTID_TOTALPLASSETCLOSE"] != DBNull.Value)
                    {
                        newrow3["Total P/L (Asset.Close)"] = oconverter.formatmoneyinUs(System.Convert.ToDecimal(dt.Rows[i - 1]["MASTERPRODUCTID_TOTALPLASSETCLOSE"].ToString()));
                    }
                }

                // Exposure is the last scrip-total cell.
                if (dt.Rows[i - 1]["MASTERPRODUCTID_EXPOSURE"] != DBNull.Value)
                {
                    newrow3["Exposure"] = oconverter.formatmoneyinUs(System.Convert.ToDecimal(dt.Rows[i - 1]["MASTERPRODUCTID_EXPOSURE"].ToString()));
                }
                // The total row is added after the blank separator, so each scrip block ends blank
                // row, then total.
                dtExport.Rows.Add(newrow3);


            }
            // The asset total is written after all of the asset's scrips and closes that asset's
            // block.
            DataRow newrow4 = dtExport.NewRow();
            newrow4[0] = "Asset Total :";

            if ((ddldate.SelectedItem.Value.ToString() == "1") && !ChkBFQty.Checked)
            {
                // Asset totals are read from the GROUP_ columns of the first row of this asset's
                // copied rows (dtGroup.Rows[0]) and are not summed from the scrip totals.
                if (dtGroup.Rows[0]["GROUP_BFQTY"] != DBNull.Value)
                {
                    newrow4["B/F Qty"] = oconverter.formatmoneyinUs(System.Convert.ToDecimal(dtGroup.Rows[0]["GROUP_BFQTY"].ToString()));
                }
            }
            // As with scrip totals, average-price and closing-price columns get no asset total.
            if (dtGroup.Rows[0]["GROUP_BUYQTY"] != DBNull.Value)
            {
                newrow4["Buy Qty"] = oconverter.formatmoneyinUs(System.Convert.ToDecimal(dtGroup.Rows[0]["GROUP_BUYQTY"].ToString()));
            }
            if (dtGroup.Rows[0]["GROUP_SELLQTY"] != DBNull.Value)
            {
                newrow4["Sell Qty"] = oconverter.formatmoneyinUs(System.Convert.ToDecimal(dtGroup.Rows[0]["GROUP_SELLQTY"].ToString()));
            }
            if (dtGroup.Rows[0]["GROUP_BOOKEDPL"] != DBNull.Value)
            {
                newrow4["Booked P/L"] = oconverter.formatmoneyinUs(System.Convert.ToDecimal(dtGroup.Rows[0]["GROUP_BOOKEDPL"].ToString()));
            }
            if (chknetpremium.Checked)
            {
                if (dtGroup.Rows[0]["GROUP_Premium"] != DBNull.Value)
                {
                    newrow4["Premium"] = oconverter.formatmoneyinUs(System.Convert.ToDecimal(dtGroup.Rows[0]["GROUP_Premium"].ToString()));
                }
            }
            if (dtGroup.Rows[0]["GROUP_CFQTY"] != DBNull.Value)
            {
                newrow4["C/F Qty"] = oconverter.formatmoneyinUs(System.Convert.ToDecimal(dtGroup.Rows[0]["GROUP_CFQTY"].ToString()));
            }

            // The three-way choice appears again so that GROUP_ MTM values go only into the MTM
            // columns created for the selected basis.
            if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
            {
                if (dtGroup.Rows[0]["GROUP_MTMINSTRUCLOSE"] != DBNull.Value)
                {
                    newrow4["MTM (Instr.Close)"] = oconverter.formatmoneyinUs(System.Convert.ToDecimal(dtGroup.Rows[0]["GROUP_MTMINSTRUCLOSE"].ToString()));
                }
            }
            else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
            {
                if (dtGroup.Rows[0]["GROUP_MTMASSETCLOSE"] != DBNull.Value)
                {
                    newrow4["MTM (Asset.Close)"] = oconverter.formatmoneyinUs(System.Convert.ToDecimal(dtGroup.Rows[0]["GROUP_MTMASSETCLOSE"].ToString()));
                }
            }
            else
            {
                if (dtGroup.Rows[0]["GROUP_MTMINSTRUCLOSE"] != DBNull.Value)
                {
                    newrow4["MTM (Instr.Close)"] = oconverter.formatmoneyinUs(System.Convert.ToDecimal(dtGroup.Rows[0]["GROUP_MTMINSTRUCLOSE"].ToString()));
                }
                if (dtGroup.Rows[0]["GROUP_MTMASSETCLOSE"] != DBNull.Value)
                {
                    newrow4["MTM (Asset.Close)"] = oconverter.formatmoneyinUs(System.Convert.ToDecimal(dtGroup.Rows[0]["GROUP_MTMASSETCLOSE"].ToString()));
                }
            }

            // Total P/L asset totals follow the same branching.
            if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "1")
            {
                if (dtGroup.Rows[0]["GROUP_TOTALPLINSTRUCLOSE"] != DBNull.Value)
                {
                    newrow4["Total P/L (Instr.Close)"] = oconverter.formatmoneyinUs(System.Convert.ToDecimal(dtGroup.Rows[0]["GROUP_TOTALPLINSTRUCLOSE"].ToString()));
                }
            }
            else if (ddlmtmcalbasis.SelectedItem.Value.ToString() == "2")
            {
                if (dtGroup.Rows[0]["GROUP_TOTALPLASSETCLOSE"] != DBNull.Value)
                {
                    newrow4["Total P/L (Asset.Close)"] = oconverter.formatmoneyinUs(System.Convert.ToDecimal(dtGroup.Rows[0]["GROUP_TOTALPLASSETCLOSE"].ToString()));
                }
            }
            else
            {
                if (dtGroup.Rows[0]["GROUP_TOTALPLINSTRUCLOSE"] != DBNull.Value)
                {
                    newrow4["Total P/L (Instr.Close)"] = oconverter.formatmoneyinUs(System.Convert.ToDecimal(dtGroup.Rows[0]["GROUP_TOTALPLINSTRUCLOSE"].ToString()));
                }
                if (dtGroup.Rows[0]["GROUP_TOTALPLASSETCLOSE"] != DBNull.Value)
                {
                    newrow4["Total P/L (Asset.Close)"] = oconverter.formatmoneyinUs(System.Convert.ToDecimal(dtGroup.Rows[0]["GROUP_TOTALPLASSETCLOSE"].ToString()));
                }
            }

            // The DBNull test and the read both use "GROUP_Exposure", and the value is formatted
            // like every other cell.
            if (dtGroup.Rows[0]["GROUP_Exposure"] != DBNull.Value)
            {
                newrow4["Exposure"] = oconverter.formatmoneyinUs(System.Convert.ToDecimal(dtGroup.Rows[0]["GROUP_Exposure"].ToString()));
            }
            // After the last asset, dtExport holds every block in cmbgroup order.
            dtExport.Rows.Add(newrow4);
        }

        // tb1 holds the report header lines and tb2 the footer lines. Each is a single string
        // column.
        DataTable tb1 = new System.Data.DataTable();
        DataTable tb2 = new System.Data.DataTable();

        // The company name is looked up by the id in Session["LastCompany"]. Single quotes are
        // doubled so the id stays inside the quoted literal of the condition. The first column of
        // the first returned row becomes the first header line.
        DataTable tblC = oDBEngine.GetDataTable("tbl_master_company", "cmp_Name", " cmp_internalId='" + Session["LastCompany"].ToString().Replace("'", "''") + "'");
        tb1.Columns.Add(new DataColumn("Header", typeof(System.String)));

        DataRow Header = tb1.NewRow();
        Header[0] = tblC.Rows[0][0].ToString();
        tb1.Rows.Add(Header);

        // The second header line is the report title, built below from the grouping and date
        // selections.
        DataRow Header2 = tb1.NewRow();

        // groupby starts as null and gets a bracketed group type only when ddlGroup is "1".
        // Concatenating a null string gives an empty string, so otherwise nothing appears at that
        // point.
        string groupby = null;
        if (ddlGroup.SelectedItem.Value.ToString() == "1")
        {
            groupby = "[" + ddlgrouptype.SelectedItem.Text.ToString().Trim() + "]";
        }
        // ddldate "0" means a single-day report using dtfor. Any other value gives a period from
        // dtfrom to dtto, with each date passed through oconverter.ArrangeDate2. For example, with
        // ddlGroup text "Client" and value not "1", the title reads "Client Wise Report Period "
        // followed by the two arranged dates separated by " - ".
        if (ddldate.SelectedItem.Value.ToString() == "0")
        {
            groupby = ddlGroup.SelectedItem.Text.ToString().Trim() + " Wise " + groupby + "Report For " + oconverter.ArrangeDate2(dtfor.Value.ToString());
        }
        else
        {
            groupby = ddlGroup.SelectedItem.Text.ToString().Trim() + " Wise " + groupby + "Report Period " + oconverter.ArrangeDate2(dtfrom.Value.ToString()) + " - " + oconverter.ArrangeDate2(dtto.Value.ToString());
        }

        // No space separates the bracketed group type from "Report", so with group type X the text
        // reads "Client Wise [X]Report For ..." when ddldate is "0".
        Header2[0] = "F&O Portfolio Performance Report:" + groupby + "";
        tb1.Rows.Add(Header2);

        // Three empty rows follow the title, so the header ends with blank lines before the data.
        DataRow Header3 = tb1.NewRow();
        tb1.Rows.Add(Header3);
        DataRow Header4 = tb1.NewRow();
        tb1.Rows.Add(Header4);
        DataRow Header5 = tb1.NewRow();
        tb1.Rows.Add(Header5);


        //Footer----------

        tb2.Columns.Add(new DataColumn("Footer", typeof(System.String)));
        // The footer is two empty rows followed by the end-of-report line.
        DataRow Footer1 = tb2.NewRow();
        tb2.Rows.Add(Footer1);
        DataRow Footer2 = tb2.NewRow();
        tb2.Rows.Add(Footer2);
        DataRow Footer = tb2.NewRow();
        Footer[0] = "* * *  End Of Report * * *   ";
        tb2.Rows.Add(Footer);



        // The three tables are stored only in ViewState. They must be serializable there, and the
        // step that writes the export must read them from these same keys.
        ViewState["dtExport"] = dtExport;
        ViewState["dtReportHeader"] = tb1;
        ViewState["dtReportFooter"] = tb2;
    }
}
