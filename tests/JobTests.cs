/*
 * Runs the report page's jobs over HTTP and checks each result in one of three ways: the on-screen
 * table through Rows and Cell, downloaded workbooks and zips through Sheet, TextFigures and
 * Entries, and mails queued in the database through Query and MailsAfter. Each test starts from
 * Page, which opens the page and sets view, type and generation before any button is posted. Mail
 * tests read LastMail before posting, so only the mails that post queued are compared. SiteFile
 * finds what the site writes to disk, and the debug test restores the setting it changes in a
 * finally block.
 */
using System.Data.SqlClient;
using System.Globalization;
using System.IO.Compression;
using System.Net;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

// The page's jobs over HTTP with the sample data (default period d9..d22, all branches, all clients,
// futures and options ticked). Branches come in name order: City Branch (CL004, CL003, CL005), then
// Head Office (CL001, CL002).
public class JobTests
{
    /// <summary>
    /// View "0" is client-wise and "1" scrip-wise, and type "0" is detail and "1" summary, as the
    /// test names pair them. The tests pair generation "3" with btnExcel, "4" with BbtnExportMF,
    /// "6" with btnmail and "7" with EbtnSendEmail.
    /// </summary>
    static async Task<WebForm> Page(string view, string type, string generation = "1")
    {
        var form = await WebForm.Open(Env.Page);
        form.Set("ddlrptview", view).Set("ddlrpttype", type).Set("ddlGeneration", generation);
        return form;
    }

    // The rows of the result table (first row: column headers), each as its cells' text.
    static List<string[]> Rows(string html)
    {
        // The match is non-greedy and stops at the first closing div, so the display block must
        // not nest a div. Only td cells are read, so rows[0] holds the column names only when the
        // header row is made of td cells too.
        var display = Regex.Match(html, "<div id=\"display\">(.*?)</div>", RegexOptions.Singleline).Groups[1].Value;
        return Regex.Matches(display, "<tr[^>]*>(.*?)</tr>", RegexOptions.Singleline)
            .Select(r => Regex.Matches(r.Groups[1].Value, "<td[^>]*>(.*?)</td>", RegexOptions.Singleline)
                .Select(c => WebUtility.HtmlDecode(Regex.Replace(c.Groups[1].Value, "<[^>]+>", "")).Trim()).ToArray())
            .ToList();
    }

    /// <summary>
    /// First throws when no row starts with the given text. A column name missing from the header
    /// gives index -1, and reading it throws.
    /// </summary>
    static string Cell(List<string[]> rows, string first, string column) =>
        rows.First(r => r[0] == first)[Array.IndexOf(rows[0], column)];

    // The first sheet of an .xlsx as rows of cell text (shared strings resolved, gaps as "").
    static List<List<string>> Sheet(Stream xlsx)
    {
        // Some workbooks have no sharedStrings part; then the list stays empty and only inline or
        // numeric values are read.
        using var zip = new ZipArchive(xlsx);
        XNamespace x = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
        var shared = zip.GetEntry("xl/sharedStrings.xml") is { } s
            ? XDocument.Load(s.Open()).Descendants(x + "si").Select(si => string.Concat(si.Descendants(x + "t").Select(t => t.Value))).ToList()
            : new List<string>();
        return XDocument.Load(zip.GetEntry("xl/worksheets/sheet1.xml").Open()).Descendants(x + "row").Select(row =>
        {
            var cells = new List<string>();
            foreach (var c in row.Elements(x + "c"))
            {
                // Turns the column letters of the cell reference into a zero-based index, e.g.
                // "AB12": A gives 1, then 1*26+2 = 28, less 1 = 27; "D5" gives 3. The padding
                // below makes each list position equal the column index even when cells are left
                // out.
                int col = Regex.Match((string)c.Attribute("r"), "^[A-Z]+").Value.Aggregate(0, (n, ch) => n * 26 + ch - 'A' + 1) - 1;
                while (cells.Count < col) cells.Add("");
                // Uses the stored value when there is one, otherwise the text runs of an inline
                // string. For t="s" that value is an index into the shared strings.
                var v = (string)c.Element(x + "v") ?? string.Concat(c.Descendants(x + "t").Select(t => t.Value));
                cells.Add((string)c.Attribute("t") == "s" ? shared[int.Parse(v)] : v);
            }
            // Rows the XML leaves out are not padded, so a list position need not equal the
            // sheet's row number.
            return cells;
        }).ToList();
    }

    // The text cells (references) past the first three columns below the column headers: figures
    // the sheet holds as text and not as numbers.
    static List<string> TextFigures(Stream xlsx)
    {
        // Reads a MemoryStream copy of the given stream, so the caller's stream is only read once
        // from its current position.
        var copy = new MemoryStream();
        xlsx.CopyTo(copy);
        using var zip = new ZipArchive(copy);
        XNamespace x = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
        // Rows with fewer than two cells (titles) are skipped, then Skip(1) drops the header row.
        // A cell with any t attribute is stored as text, since numeric cells carry none. The
        // pattern takes single letters D to Z followed by a digit, so columns AA onward are not
        // checked.
        return XDocument.Load(zip.GetEntry("xl/worksheets/sheet1.xml").Open()).Descendants(x + "row")
            .SkipWhile(r => r.Elements(x + "c").Count() < 2).Skip(1).SelectMany(r => r.Elements(x + "c"))
            .Where(c => c.Attribute("t") != null && Regex.IsMatch((string)c.Attribute("r"), "^[D-Z][0-9]"))
            .Select(c => (string)c.Attribute("r")).ToList();
    }

    // A path under the started program's site folder.
    static string SiteFile(params string[] parts)
    {
        // Walks up from the test binary's folder to the first folder holding the project file. If
        // there is none, root becomes null and the loop throws.
        var root = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(root.FullName, "PortfolioPerformanceFO.csproj"))) root = root.Parent;
        return Path.Combine(new[] { root.FullName, "site" }.Concat(parts).ToArray());
    }

    /// <summary>
    /// Makes screen and sheet figures comparable, e.g. "1,250.00" and "1250" both become "1250.00",
    /// and "-5.00" keeps its sign. An empty cell stays "".
    /// </summary>
    static string Number(string text) =>
        text == "" ? "" : decimal.Parse(text, NumberStyles.Number, CultureInfo.InvariantCulture).ToString("0.00", CultureInfo.InvariantCulture);

    /// <summary>
    /// Names are sorted so the comparison does not depend on the order of the zip's entries.
    /// </summary>
    static string[] Entries(byte[] zip) =>
        new ZipArchive(new MemoryStream(zip)).Entries.Select(e => e.Name).OrderBy(n => n).ToArray();

    static List<string[]> Query(string sql, int after = 0)
    {
        using var con = new SqlConnection(Env.Sql);
        using var cmd = new SqlCommand(sql, con);
        if (sql.Contains("@after")) cmd.Parameters.AddWithValue("@after", after);
        con.Open();
        var rows = new List<string[]>();
        using var r = cmd.ExecuteReader();
        while (r.Read()) rows.Add(Enumerable.Range(0, r.FieldCount).Select(i => r[i].ToString()).ToArray());
        return rows;
    }

    /// <summary>
    /// coalesce makes an empty mail table give 0, so every queued mail has a larger id.
    /// </summary>
    static int LastMail() => int.Parse(Query("select coalesce(max(emails_id), 0) from trans_emails")[0][0]);

    // Recipients and attachment of the mails queued after the given id, one row per recipient.
    static List<string[]> MailsAfter(int id) => Query(
        "select e.emails_subject, r.emailrecipients_email, (select min(emailattachments_path) from trans_emailattachments a where a.emailattachments_mainid = e.emails_id) " +
        "from trans_emails e join trans_emailrecipients r on r.emailrecipients_mainid = e.emails_id where e.emails_id > @after order by r.emailrecipients_email", id);

    /// <summary>
    /// City Branch comes first, so the first of its three records is CL004.
    /// </summary>
    [Fact]
    public async Task Show_client_detail_gives_the_first_client_with_asset_and_client_totals()
    {
        var form = await Page("0", "0");
        await form.Post("btnshow");
        var rows = Rows(form.Html);
        Assert.Contains("1 of 3 Record.", form.Html);
        Assert.Matches(@"<div id=""DIVdisplayPERIOD"">09-\d\d-\d{4} - 22-\d\d-\d{4}</div>", form.Html);
        // CL004 Neha Singh: NIFTY future booked 75, call with B/F 50 open at MTM 150.
        Assert.Equal("75.00", rows[1][Array.IndexOf(rows[0], "Booked P/L")]);
        Assert.Equal("50.00", Cell(rows, "Asset Total :", "B/F Qty"));
        // 225 is the 75 booked on the future plus the 150 MTM of the open call.
        Assert.Equal("225.00", Cell(rows, "Asset Total :", "Total P/L (Instr.Close)"));
        Assert.Equal("75.00", Cell(rows, "Client Total :", "Booked P/L"));
        // The client total leaves the quantity columns empty and sums only the P/L ones.
        Assert.Equal("", Cell(rows, "Client Total :", "Buy Qty"));
    }

    [Fact]
    public async Task Pager_and_pickers_move_through_groups_and_clients()
    {
        var form = await Page("0", "0");
        await form.Post("btnshow");
        // Within City Branch, record 2 is CL003 and the last record is CL005, and the client
        // picker follows the pager.
        await form.Post("ASPxNext");
        Assert.Contains("2 of 3 Record.", form.Html);
        Assert.Contains("<option selected=\"selected\" value=\"CL003\">", form.Html);
        await form.Post("ASPxLast");
        Assert.Contains("3 of 3 Record.", form.Html);
        Assert.Contains("<option selected=\"selected\" value=\"CL005\">", form.Html);

        // Group "1" is Head Office, whose two clients are CL001 and CL002.
        form.Set("cmbgroup", "1");
        await form.Post("cmbgroup");
        Assert.Contains("1 of 2 Record.", form.Html);
        var rows = Rows(form.Html);
        Assert.Equal("1,250.00", rows.First(r => r[1] == "FUTIDX")[Array.IndexOf(rows[0], "Booked P/L")]);
        // CL001's total of 1,550 is its 1,250 future plus 300 from its other rows.
        Assert.Equal("1,550.00", Cell(rows, "Client Total :", "Booked P/L"));

        form.Set("cmbclient", "CL002");
        await form.Post("cmbclient");
        Assert.Contains("2 of 2 Record.", form.Html);
        // CL002 alone makes record 2 of 2; its 60 matches the short future booked in the procedure
        // test.
        Assert.Equal("60.00", Cell(Rows(form.Html), "Client Total :", "Booked P/L"));
    }

    [Fact]
    public async Task Show_client_summary_gives_a_row_per_client_and_each_group_total()
    {
        var form = await Page("0", "1");
        await form.Post("btnshow");
        var rows = Rows(form.Html);
        // After the Head Office title come its two clients and its group total, which is the last
        // row of the table.
        var head = rows.FindIndex(r => r[0] == "Branch Name:Head Office");
        Assert.Equal(new[] { "Amit Sharma", "Priya Rao", "Group Total :" }, rows.Skip(head + 1).Select(r => r[0]).ToArray());
        // 1,610 = 1,550 for CL001 + 60 for CL002. The first group total found belongs to City
        // Branch (75).
        Assert.Equal("1,610.00", rows.Last()[Array.IndexOf(rows[0], "Booked P/L")]);
        Assert.Equal("75.00", Cell(rows, "Group Total :", "Booked P/L"));
    }

    [Fact]
    public async Task Show_scrip_detail_gives_a_row_per_client_and_the_scrip_total()
    {
        var form = await Page("1", "0");
        await form.Post("btnshow");
        var rows = Rows(form.Html);
        // 1,385 = 1,250 (CL001) + 60 (CL002) + 75 (CL004).
        Assert.Equal(new[] { "Amit Sharma", "Neha Singh", "Priya Rao", "Scrip Total" }, rows.Skip(1).Select(r => r[0]).ToArray());
        Assert.Equal("1,250.00", Cell(rows, "Amit Sharma", "Booked P/L"));
        Assert.Equal("1,385.00", Cell(rows, "Scrip Total", "Booked P/L"));
        // C/F of -5 = 25 long for CL001 + 30 short for CL002; CL004's closed position adds
        // nothing.
        Assert.Equal("-5.00", Cell(rows, "Scrip Total", "C/F Qty"));
    }

    [Fact]
    public async Task Show_scrip_summary_gives_a_row_per_scrip_and_each_asset_total()
    {
        var form = await Page("1", "1");
        await form.Post("btnshow");
        var rows = Rows(form.Html);
        // The asset title row comes first, then the NIFTY scrip row carrying the scrip total of
        // 1,385.
        Assert.Equal("Asset Name:NIFTY", rows[1][0]);
        Assert.Equal("1,385.00", rows[2][Array.IndexOf(rows[0], "Booked P/L")]);
        // The asset total of 1,685 is that scrip's 1,385 plus 300 from the asset's other scrip
        // rows.
        Assert.Equal("1,685.00", Cell(rows, "Asset Total :", "Booked P/L"));
        Assert.Equal("2,110.00", Cell(rows, "Asset Total :", "Total P/L (Instr.Close)"));
    }

    [Fact]
    public async Task Show_with_no_instrument_type_asks_for_one()
    {
        var form = await Page("0", "0");
        // With no instrument type the page answers with the NORECORD(2) script and no table.
        form.Set("chkinstrutype$0", null).Set("chkinstrutype$1", null).Set("chkinstrutype$2", null);
        await form.Post("btnshow");
        Assert.Contains("NORECORD(2);", form.Html);
        Assert.DoesNotContain("Client Total :", form.Html);
    }

    [Fact]
    public async Task Show_of_a_scope_with_no_clients_finds_no_records_after_a_run_that_had_some()
    {
        var form = await Page("0", "0");
        await form.Post("btnshow");
        // The first Show fills the table, so this test also checks that the second Show replaces
        // it rather than keeping the old rows.
        Assert.Contains("Client Total :", form.Html);
        // POA clients of City Branch: none (the only POA client is at Head Office).
        form.Set("client", "radPOAClient").Set("branch", "rdbranchSelected").Set("HiddenField_Branch", "2");
        await form.Post("btnshow");
        Assert.Contains("NORECORD(1);", form.Html);
    }

    [Fact]
    public async Task Excel_client_detail_downloads_the_screen_rows_and_with_distribution_a_file_per_client()
    {
        var form = await Page("0", "0");
        await form.Post("btnshow");
        var screen = Rows(form.Html);
        // The contract rows are the screen rows before the first total row.
        var contracts = screen.Skip(1).TakeWhile(r => !r[0].EndsWith("Total :")).ToList();

        form.Set("ddlGeneration", "3");
        var response = await form.Post("btnExcel");
        Assert.Equal("application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", response.Content.Headers.ContentType.MediaType);
        var sheet = Sheet(new MemoryStream(form.Body));
        var header = sheet.FindIndex(r => r.FirstOrDefault() == "Asset");
        for (int i = 0; i < contracts.Count; i++)
            for (int c = 0; c < screen[0].Length; c++)
            {
                // Columns are matched by header name, so the sheet's column order may differ from
                // the screen's. A missing cell counts as "".
                var xl = sheet[header + 1 + i].ElementAtOrDefault(sheet[header].IndexOf(screen[0][c])) ?? "";
                // The first four columns (asset, type, expiry, strike) are compared as trimmed
                // text; the figures go through Number.
                Assert.Equal(c < 4 ? contracts[i][c] : Number(contracts[i][c]), c < 4 ? xl.Trim() : Number(xl));
            }

        // A sheet that another user's export is writing into the same folder stays out of this zip.
        var other = SiteFile("ExportFiles", "FifoPortfolioPerformance", "OtherUser.xlsx");
        // An empty file stands for another user's export; it must survive the run and stay out of
        // the zip.
        File.WriteAllText(other, "");
        form.Set("ChkDISTRIBUTION", "on");
        response = await form.Post("btnExcel");
        Assert.True(File.Exists(other));
        File.Delete(other);
        Assert.EndsWith(".zip", response.Content.Headers.ContentDisposition?.FileName ?? response.Headers.GetValues("Content-Disposition").First());
        // With distribution ticked, one sheet per client, named by its UCC, comes back zipped.
        Assert.Equal(new[] { "UCC001.xlsx", "UCC002.xlsx", "UCC003.xlsx", "UCC004.xlsx", "UCC005.xlsx" }, Entries(form.Body));

        // With open position and net premium ticked the download is a zip holding one sheet,
        // copied into memory before it is read.
        form = await Page("0", "0", "3");
        form.Set("chkOpenPosition", "on").Set("chknetpremium", "on");
        await form.Post("btnExcel");
        var xlsx = new MemoryStream();
        new ZipArchive(new MemoryStream(form.Body)).Entries.Single().Open().CopyTo(xlsx);
        var open = Sheet(xlsx);
        header = open.FindIndex(r => r.FirstOrDefault() == "Asset");
        // Only five columns remain, and every data row carries a C/F quantity.
        Assert.Equal(new[] { "Asset", "Instr. Type", "Expiry", "Strike", "C/F Qty" }, open[header]);
        var carried = open.Skip(header + 1).Select(r => r.ElementAtOrDefault(open[header].IndexOf("C/F Qty")) ?? "").ToList();
        Assert.NotEmpty(carried);
        Assert.DoesNotContain("", carried);
    }

    [Fact]
    public async Task Excel_client_summary_titles_each_group_without_a_client_code()
    {
        var form = await Page("0", "1", "3");
        await form.Post("btnExcel");
        var sheet = Sheet(new MemoryStream(form.Body));
        var header = sheet.First(r => r.FirstOrDefault() == "Client Name");
        var title = sheet.First(r => r.FirstOrDefault() == "Branch Name:Head Office");
        // The group title row leaves the UCC column empty, while each client row fills it.
        Assert.Equal("", title.ElementAtOrDefault(header.IndexOf("UCC")) ?? "");
        Assert.Equal("UCC001", sheet.First(r => r.FirstOrDefault() == "Amit Sharma")[header.IndexOf("UCC")]);
    }

    [Fact]
    public async Task Excel_scrip_detail_closes_each_asset_with_the_asset_sums()
    {
        var form = await Page("1", "0", "3");
        await form.Post("btnExcel");
        var sheet = Sheet(new MemoryStream(form.Body));
        var header = sheet.First(r => r.FirstOrDefault() == "Scrip Name");
        var nifty = sheet.First(r => r.FirstOrDefault() == "Asset Total :");
        // Number strips the thousands separators, so the asset sums read as 1685.00, 425.00 and
        // 1680.00.
        Assert.Equal("1685.00", Number(nifty[header.IndexOf("Booked P/L")]));
        Assert.Equal("425.00", Number(nifty[header.IndexOf("MTM (Instr.Close)")]));
        Assert.Equal("1680.00", Number(nifty[header.IndexOf("MTM (Asset.Close)")]));
    }

    [Fact]
    public async Task Email_goes_to_each_branch_or_group_with_an_address_and_chosen_addresses_need_one()
    {
        var form = await Page("0", "0", "6");
        int before = LastMail();
        await form.Post("btnmail");
        // One mail per branch that has an address, listed in address order; the subject starts
        // with the period.
        Assert.Equal(new[] { "cb@example.com", "ho@example.com" }, MailsAfter(before).Select(m => m[1]).ToArray());
        Assert.StartsWith("Portfolio Performance[09-", MailsAfter(before)[0][0]);

        // By group: the Sharma family has an address, the Rao family none; no branch gets a mail.
        form.Set("ddlGroup", "1");
        // ddlGroup "1" is posted first through btnhide; group type and generation are then set on
        // the page that comes back.
        await form.Post("btnhide");
        form.Set("ddlgrouptype", "Family").Set("ddlGeneration", "6");
        before = LastMail();
        await form.Post("btnmail");
        Assert.Equal(new[] { "fam1@example.com" }, MailsAfter(before).Select(m => m[1]).ToArray());

        // Option "1" mails to chosen addresses. With the hidden list empty the page shows
        // NORECORD(5) and queues nothing.
        form.Set("ddloptionformail", "1").Set("HiddenField_emmail", "");
        before = LastMail();
        await form.Post("btnmail");
        Assert.Contains("NORECORD(5);", form.Html);
        Assert.Empty(MailsAfter(before));
    }

    [Fact]
    public async Task Email_of_the_summary_puts_each_client_total_in_the_mail()
    {
        var form = await Page("0", "1", "6");
        int before = LastMail();
        await form.Post("btnmail");
        Assert.Equal(new[] { "cb@example.com", "ho@example.com" }, MailsAfter(before).Select(m => m[1]).ToArray());
        // The summary's client totals are written into the mail body, not attached.
        Assert.Contains("Client Total :", Query("select min(emails_content) from trans_emails where emails_id > @after", before)[0][0]);
    }

    [Fact]
    public async Task Multiple_excel_files_come_zipped_one_per_client_after_the_callback()
    {
        var form = await Page("0", "0", "4");
        // The callback's answer is the panel's JSProperties as JSON; argument "0" gives cpIsSpData
        // "0". It must come before BbtnExportMF.
        Assert.Contains("\"cpIsSpData\":\"0\"", await form.Callback("GnrcCallBackPanel", "0"));
        await form.Post("BbtnExportMF");
        var names = Entries(form.Body);
        Assert.Equal(new[] { "UCC001", "UCC002", "UCC003", "UCC004", "UCC005" }, names.Select(n => n.Split('_')[0]).ToArray());
        // The names end with the database's time in SQL Server's style 113 less its colons and spaces.
        Assert.All(names, n => Assert.Matches(@"^UCC00\d_FifoPortfolioPerformance\d\d[A-Z][a-z]{2}\d{4}\d{9}\.xlsx$", n));
        // With B/F shown and both MTM bases (the defaults) every figure column is a number, in the
        // detail files and in the summary ones.
        Assert.All(new ZipArchive(new MemoryStream(form.Body)).Entries, e => Assert.Empty(TextFigures(e.Open())));
        // The summary also gives one file per client, five in all.
        form = await Page("0", "1", "4");
        await form.Callback("GnrcCallBackPanel", "0");
        await form.Post("BbtnExportMF");
        Assert.Equal(5, Entries(form.Body).Length);
        Assert.All(new ZipArchive(new MemoryStream(form.Body)).Entries, e => Assert.Empty(TextFigures(e.Open())));
    }

    [Fact]
    public async Task Email_with_excel_queues_a_mail_per_client_address_with_its_file_after_the_callback()
    {
        var form = await Page("0", "1", "7");
        // Argument "1" gives cpIsSpData "1" before the mails are sent.
        Assert.Contains("\"cpIsSpData\":\"1\"", await form.Callback("GnrcCallBackPanel", "1"));
        int before = LastMail();
        await form.Post("EbtnSendEmail");
        var mails = MailsAfter(before);
        Assert.Equal(new[] { "amit.cc@example.com", "amit@example.com", "neha@example.com", "priya@example.com" }, mails.Select(m => m[1]).ToArray());
        // Each recipient row has its client's sheet attached under the
        // FifoPortfolioPerformance.Mail folder.
        Assert.All(mails, m => Assert.Matches(@"FifoPortfolioPerformance.Mail.UCC00\d_FifoPortfolioPerformance.*\.xlsx$", m[2]));
        // Every figure column of the attached sheets, summary and detail, is a number.
        Assert.All(mails, m => Assert.Empty(TextFigures(File.OpenRead(SiteFile(m[2].Split('\\'))))));
        form = await Page("0", "0", "7");
        await form.Callback("GnrcCallBackPanel", "1");
        before = LastMail();
        await form.Post("EbtnSendEmail");
        mails = MailsAfter(before);
        Assert.NotEmpty(mails);
        Assert.All(mails, m => Assert.Empty(TextFigures(File.OpenRead(SiteFile(m[2].Split('\\'))))));
    }

    [Fact]
    public async Task Multiple_files_callback_refuses_the_scrip_wise_view()
    {
        var form = await Page("1", "0", "4");
        // The multiple-files callback answers the scrip-wise view with a message instead of files.
        Assert.Contains("Multiple Excel Files Only Available for Branch/Group - Client Wise Option!!!", await form.Callback("GnrcCallBackPanel", "0"));
    }

    [Fact]
    public async Task Debug_state_1_writes_the_procedure_call_to_a_trace_file()
    {
        var folder = SiteFile("ExportFiles", "ServerDebugging");
        // Starts two seconds back so a trace written in the same second still counts as new.
        var start = DateTime.Now.AddSeconds(-2);
        // The debug state is set for segment 2 only and is put back to 0 in finally, even when
        // Show fails.
        Query("update config_globalsettings set gs_value = 1 where gs_segmentid = 2 and gs_key = 'GS_DEBUGSTATE'");
        try
        {
            var form = await Page("0", "0");
            await form.Post("btnshow");
        }
        finally
        {
            Query("update config_globalsettings set gs_value = 0 where gs_segmentid = 2 and gs_key = 'GS_DEBUGSTATE'");
        }
        var trace = new DirectoryInfo(folder).GetFiles("[PerformanceReportFO_Test]*.txt").Where(f => f.LastWriteTime >= start).ToList();
        Assert.NotEmpty(trace);
        var script = File.ReadAllText(trace[0].FullName);
        // The trace holds the procedure call with its parameters as literals, starting with
        // company and segment.
        Assert.StartsWith("exec [PerformanceReportFO_Test] @companyid='COR0000001', @segment='2', @fromdate='", script);
        Assert.Contains("@grptype='BRANCH', @mtmcalbasis='0', @rpttype='0'", script);
    }
}
