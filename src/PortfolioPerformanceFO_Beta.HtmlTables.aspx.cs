using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Text;
using System.Web.UI;

public partial class Reports_PortfolioPerformanceFO_Beta : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState, System.Web.UI.ICallbackEventHandler
{
    /// <summary>
    /// Shows the client's detail table within the group, with the report's date text above it.
    /// </summary>
    private void htmltable_rpttypecleintwise_detail(string clientId, string clientName, string groupId, string groupName)
    {
        display.InnerHtml = htmltable_clientdetail(clientId, groupId);
        DIVdisplayPERIOD.InnerHtml = htmlperiod();
    }
    /// <summary>
    /// Shows on screen the mail HTML that detail2 builds.
    /// </summary>
    private void htmltable_rpttypecleintwise_detail1(string clientId, string clientName, string groupId, string groupName)
    {
        htmltable_rpttypecleintwise_detail2(clientId, clientName, groupId, groupName);
        display.InnerHtml = ViewState["mail"].ToString();
        DIVdisplayPERIOD.InnerHtml = ViewState["billdate"].ToString();
    }
    /// <summary>
    /// Builds the client's table as mail HTML, under a line naming the group and the client, into
    /// ViewState["mail"]; ViewState["billdate"] gets the report's date text.
    /// </summary>
    private void htmltable_rpttypecleintwise_detail2(string clientId, string clientName, string groupId, string groupName)
    {
        ViewState["mail"] = "<p><b>" + ddlGroup.SelectedItem.Text.ToString().Trim() + " Name: " + groupName + " &nbsp; Client Name: " + clientName + "</b></p>" + htmltable_clientdetail(clientId, groupId) + "<br/>";
        htmlperiod();
    }
    /// <summary>
    /// Shows the scrip's table: a row per client, then the scrip's total.
    /// </summary>
    private void htmltable_rpttypescripwise_detail(string scripId, string scripName, string assetId, string assetName)
    {
        ds = (DataSet)ViewState["dataset"];
        ArrayList cols = htmlcolumns(true);
        DataRow[] rows = ds.Tables[0].Select("PRODUCTID='" + scripId + "' and MASTERPRODUCTID='" + assetId + "'");
        StringBuilder html = new StringBuilder(htmlheader(new string[] { "Client Name", "UCC" }, cols));
        foreach (DataRow dr in rows)
        {
            html.Append(htmlrow(new string[] { dr["CLIENTNAME"].ToString(), dr["UCC"].ToString() }, dr, "", cols, false));
        }
        html.Append(htmlrow(new string[] { "Scrip Total", "" }, rows[rows.Length - 1], "MASTERPRODUCTID_", cols, true));
        display.InnerHtml = html.Append("</table>").ToString();
        DIVdisplayPERIOD.InnerHtml = htmlperiod();
    }
    /// <summary>
    /// A row per client under each group of cmbgroup, then the group's total.
    /// </summary>
    private void htmltable_rpttypeclientwise_summary()
    {
        htmltable_summary("GRPID", "CUSTOMERID", new string[] { "Client Name", "UCC" }, new string[] { "CLIENTNAME", "UCC" }, "CUSTOMERID_", ddlGroup.SelectedItem.Text.ToString().Trim() + " Name:", "Group Total :");
    }
    /// <summary>
    /// A row per scrip under each asset of cmbgroup, then the asset's total. The procedure gives the
    /// detail rows here, whose MASTERPRODUCTID_ columns are the scrip's sums.
    /// </summary>
    private void htmltable_rpttypescripwise_summary()
    {
        htmltable_summary("MASTERPRODUCTID", "PRODUCTID", new string[] { "Scrip Name" }, new string[] { "SCRIPNAME" }, "MASTERPRODUCTID_", "Asset Name:", "Asset Total :");
    }
    /// <summary>
    /// Writes each table as name.xlsx into the export folder, with the format lists cut to the
    /// table's columns.
    /// </summary>
    private void ExcelExportDistCopy(string[] kinds, string[] precisions, string[] widths, ArrayList kindList, ArrayList precisionList, ArrayList widthList, DataTable[] tables, string[] names)
    {
        string path = Server.MapPath("../ExportFiles/FifoPortfolioPerformance/");
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
        string[] header = { "F&O Portfolio Performance Report : " + htmlperiod(), Session["Segmentname"].ToString() };
        for (int i = 0; i < tables.Length; i++)
        {
            ArrayList kind = new ArrayList(kindList);
            ArrayList precision = new ArrayList(precisionList);
            ArrayList width = new ArrayList(widthList);
            int count = tables[i].Columns.Count;
            if (kind.Count > count)
            {
                kind.RemoveRange(count, kind.Count - count);
                precision.RemoveRange(count, precision.Count - count);
                width.RemoveRange(count, width.Count - count);
            }
            oGenericExcelExport.ExportToMultipleExcel(kind, precision, width, tables[i], path, "2007", names[i], header);
        }
    }

    /// <summary>
    /// Excel (generation 3): runs the report, then the export for the view and type. The
    /// client-wise detail sends its own file unless it wrote distribution or open-position copies,
    /// which go out zipped, as do the summary's distribution copies; otherwise the table the
    /// export left in ViewState is sent.
    /// </summary>
    protected void btnExcel_Click(object sender, EventArgs e)
    {
        procedure();
        if (ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
        {
            return;
        }
        string totals = "Group Total :";
        if (ddlrptview.SelectedItem.Value.ToString().Trim() == "0")
        {
            ddlbandforgroup();
            if (ddlrpttype.SelectedItem.Value.ToString().Trim() == "0")
            {
                ddlbandforClient();
                export_rpttypeclientwise_detail();
                if (ChkDISTRIBUTION.Checked || chkOpenPosition.Checked)
                {
                    SingleExcelZipFile("FifoPortfolioPerformance_" + DateTime.Now.Ticks);
                }
                return;
            }
            export_rpttypeclientwise_summary();
            if (ChkDISTRIBUTION.Checked)
            {
                SingleExcelZipFile("FifoPortfolioPerformance_" + DateTime.Now.Ticks);
                return;
            }
        }
        else
        {
            if (ddlrpttype.SelectedItem.Value.ToString().Trim() != "0")
            {
                return;
            }
            ddlbandforasset();
            export_rpttypescripwise_detail();
            totals = "Scrip Total,Asset Total :";
        }
        objExcel.ExportToExcelforExcel((DataTable)ViewState["dtExport"], "F&O Portfolio Performance Report_" + DateTime.Now.Ticks, totals, (DataTable)ViewState["dtReportHeader"], (DataTable)ViewState["dtReportFooter"]);
    }
    /// <summary>
    /// E-mail as HTML (generation 6): runs the report, then mails it to each branch or group, or
    /// to the chosen addresses.
    /// </summary>
    protected void btnmail_Click(object sender, EventArgs e)
    {
        procedure();
        if (ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
        {
            return;
        }
        if (ddloptionformail.SelectedItem.Value.ToString() == "0")
        {
            branhgroupemail();
        }
        else
        {
            optionforemailclient();
        }
    }
    protected void cmbgroup_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (ddlrptview.SelectedItem.Value.ToString().Trim() == "0")
        {
            ddlbandforClient();
        }
        else
        {
            ddlbandforScrip();
        }
    }
    protected void cmbclient_SelectedIndexChanged(object sender, EventArgs e)
    {
        CurrentPage = cmbclient.SelectedIndex;
        bind_Details();
    }

    /// <summary>
    /// The client's rows within the group as one table: a row per contract, an "Asset Total :" row
    /// after each asset's rows (the procedure keeps them together) and a "Client Total :" row. A
    /// summary report has one row per client and no contracts: its table is the client's total.
    /// </summary>
    private string htmltable_clientdetail(string clientId, string groupId)
    {
        ds = (DataSet)ViewState["dataset"];
        bool detail = ds.Tables[0].Columns.Contains("TICKERSYMBOL");
        ArrayList cols = htmlcolumns(detail);
        DataRow[] rows = ds.Tables[0].Select("CUSTOMERID='" + clientId + "' and GRPID='" + groupId + "'");
        StringBuilder html = new StringBuilder(htmlheader(new string[] { "Asset", "Instr. Type", "Expiry", "Strike" }, cols));
        for (int i = 0; detail && i < rows.Length; i++)
        {
            html.Append(htmlrow(new string[] { rows[i]["TICKERSYMBOL"].ToString(), rows[i]["SERIES"].ToString(), rows[i]["EXPIRY"].ToString(), rows[i]["STRIKEPRICE1"].ToString() }, rows[i], "", cols, false));
            if (i == rows.Length - 1 || rows[i]["MASTERPRODUCTID"].ToString() != rows[i + 1]["MASTERPRODUCTID"].ToString())
            {
                html.Append(htmlrow(new string[] { "Asset Total :", "", "", "" }, rows[i], "MASTERPRODUCTID_", cols, true));
            }
        }
        html.Append(htmlrow(new string[] { "Client Total :", "", "", "" }, rows[rows.Length - 1], "CUSTOMERID_", cols, true));
        return html.Append("</table>").ToString();
    }
    /// <summary>
    /// Summary table: for each item of cmbgroup a heading, one row per distinct item id (the rows
    /// of an item come together) with its prefixed sums, and the group's GROUP_ total.
    /// </summary>
    private void htmltable_summary(string groupColumn, string itemColumn, string[] labels, string[] labelColumns, string prefix, string heading, string total)
    {
        ds = (DataSet)ViewState["dataset"];
        ArrayList cols = htmlcolumns(false);
        StringBuilder html = new StringBuilder(htmlheader(labels, cols));
        string[] totalLabels = new string[labels.Length];
        totalLabels[0] = total;
        for (int g = 0; g < cmbgroup.Items.Count; g++)
        {
            html.Append("<tr><td colspan='" + (labels.Length + cols.Count) + "'><b>" + heading + cmbgroup.Items[g].Text.ToString().Trim() + "</b></td></tr>");
            DataRow[] rows = ds.Tables[0].Select(groupColumn + "='" + cmbgroup.Items[g].Value + "'");
            for (int i = 0; i < rows.Length; i++)
            {
                if (i == 0 || rows[i][itemColumn].ToString() != rows[i - 1][itemColumn].ToString())
                {
                    string[] values = new string[labelColumns.Length];
                    for (int l = 0; l < labelColumns.Length; l++)
                    {
                        values[l] = rows[i][labelColumns[l]].ToString();
                    }
                    html.Append(htmlrow(values, rows[i], prefix, cols, false));
                }
            }
            html.Append(htmlrow(totalLabels, rows[0], "GROUP_", cols, true));
        }
        display.InnerHtml = html.Append("</table>").ToString();
        DIVdisplayPERIOD.InnerHtml = htmlperiod();
        ScriptManager.RegisterStartupScript(this, this.GetType(), "Display", "Display();", true);
    }
    /// <summary>
    /// The amount columns as { header, source column }, with the options of the exports: B/F Qty
    /// for a period unless B/F is ignored, Premium when ticked, instrument and/or asset close by
    /// the MTM basis. The summaries show only the columns that have sums.
    /// </summary>
    private ArrayList htmlcolumns(bool detail)
    {
        ArrayList cols = new ArrayList();
        string basis = ddlmtmcalbasis.SelectedItem.Value.ToString();
        if (detail)
        {
            if (ddldate.SelectedItem.Value.ToString() == "1" && !ChkBFQty.Checked)
            {
                cols.Add(new string[] { "B/F Qty", "BFQTY" });
            }
            cols.Add(new string[] { "Buy Qty", "BUYQTY" });
            cols.Add(new string[] { "Buy Avg", "BUYAVG" });
            cols.Add(new string[] { "Sell Qty", "SELLQTY" });
            cols.Add(new string[] { "Sell Avg", "SELLAVG" });
        }
        cols.Add(new string[] { "Booked P/L", "BOOKEDPL" });
        if (chknetpremium.Checked)
        {
            cols.Add(new string[] { "Premium", "Premium" });
        }
        if (detail)
        {
            cols.Add(new string[] { "C/F Qty", "CFQTY" });
            cols.Add(new string[] { "Avg.Cost (Residual)", "AVGCOSTRESEDUAL" });
            if (basis != "2")
            {
                cols.Add(new string[] { "Close Price (Instr)", "CLOSEPRICEINSTRU" });
            }
            if (basis != "1")
            {
                cols.Add(new string[] { "Close Price (Asset)", "CLOSEPRICEASSET" });
            }
        }
        if (basis != "2")
        {
            cols.Add(new string[] { "MTM (Instr.Close)", "MTMINSTRUCLOSE" });
        }
        if (basis != "1")
        {
            cols.Add(new string[] { "MTM (Asset.Close)", "MTMASSETCLOSE" });
        }
        if (basis != "2")
        {
            cols.Add(new string[] { "Total P/L (Instr.Close)", "TOTALPLINSTRUCLOSE" });
        }
        if (basis != "1")
        {
            cols.Add(new string[] { "Total P/L (Asset.Close)", "TOTALPLASSETCLOSE" });
        }
        cols.Add(new string[] { "Exposure", "EXPOSURE" });
        return cols;
    }
    private string htmlheader(string[] labels, ArrayList cols)
    {
        string html = "<table width='100%' border='1' cellspacing='0' cellpadding='2' style='border-collapse:collapse'><tr style='font-weight:bold'>";
        foreach (string label in labels)
        {
            html = html + "<td>" + label + "</td>";
        }
        foreach (string[] col in cols)
        {
            html = html + "<td align='right'>" + col[0] + "</td>";
        }
        return html + "</tr>";
    }
    /// <summary>
    /// One table row: the label cells, then each amount column read from prefix + source column
    /// (blank where the row has no such column or it is null). Total rows are bold.
    /// </summary>
    private string htmlrow(string[] labels, DataRow dr, string prefix, ArrayList cols, bool total)
    {
        string html = total ? "<tr style='font-weight:bold'>" : "<tr>";
        foreach (string label in labels)
        {
            html = html + "<td>" + label + "</td>";
        }
        foreach (string[] col in cols)
        {
            html = html + "<td align='right'>";
            if (dr.Table.Columns.Contains(prefix + col[1]) && dr[prefix + col[1]] != DBNull.Value)
            {
                html = html + oconverter.formatmoneyinUs(Convert.ToDecimal(dr[prefix + col[1]].ToString()));
            }
            html = html + "</td>";
        }
        return html + "</tr>";
    }
    /// <summary>
    /// The report's date text (the as-on date, or the period from - to), also kept in
    /// ViewState["billdate"].
    /// </summary>
    private string htmlperiod()
    {
        if (ddldate.SelectedItem.Value.ToString() == "0")
        {
            ViewState["billdate"] = oconverter.ArrangeDate2(dtfor.Value.ToString());
        }
        else
        {
            ViewState["billdate"] = oconverter.ArrangeDate2(dtfrom.Value.ToString()) + " - " + oconverter.ArrangeDate2(dtto.Value.ToString());
        }
        return ViewState["billdate"].ToString();
    }
}
