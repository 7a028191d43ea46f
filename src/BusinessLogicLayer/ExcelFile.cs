/*
 * Exports the table through GenericExcelExport to a temporary .xlsx, then reopens it to bold the
 * total rows and reads its bytes. It deletes the file and writes the bytes to the current HTTP
 * response as a download, ending the response.
 */
using System;
using System.Data;
using System.IO;
using System.Web;
using OfficeOpenXml;

namespace BusinessLogicLayer
{
    public class ExcelFile
    {
        // Sends <fileName>.xlsx to the browser: header rows, the table, footer rows; rows whose first cell
        // starts with one of the comma-separated total labels are bold.
        public void ExportToExcelforExcel(DataTable table, string fileName, string totalLabels, DataTable header, DataTable footer)
        {
            // Only the first column of each header and footer row is used.
            string[] headerLines = new string[header.Rows.Count];
            for (int i = 0; i < headerLines.Length; i++)
                headerLines[i] = header.Rows[i][0].ToString();
            string[] footerLines = new string[footer.Rows.Count];
            for (int i = 0; i < footerLines.Length; i++)
                footerLines[i] = footer.Rows[i][0].ToString();
            string folder = Path.GetTempPath();
            new GenericExcelExport().ExportToMultipleExcel(new string[0], new string[0], new string[0], table, folder, "2007", fileName, headerLines, footerLines);
            byte[] bytes;
            using (ExcelPackage package = new ExcelPackage(new FileInfo(folder + fileName + ".xlsx")))
            {
                ExcelWorksheet sheet = package.Workbook.Worksheets[1];
                // Rows 1..h hold the h header lines and row h+1 the column names, so data rows run
                // from h+2 to h+1+n. With 2 header lines and 3 rows, rows 4 to 6 are checked, and
                // footer rows never are.
                for (int row = headerLines.Length + 2; row <= headerLines.Length + 1 + table.Rows.Count; row++)
                    foreach (string label in totalLabels.Split(','))
                        if (sheet.Cells[row, 1].Text.StartsWith(label))
                            sheet.Row(row).Style.Font.Bold = true;
                // The bytes are read before the package is disposed, so the file can be deleted
                // next.
                bytes = package.GetAsByteArray();
            }
            File.Delete(folder + fileName + ".xlsx");
            HttpResponse response = HttpContext.Current.Response;
            response.Clear();
            response.ContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
            response.AddHeader("Content-Disposition", "attachment; filename=\"" + fileName + ".xlsx\"");
            response.BinaryWrite(bytes);
            response.End();
        }
    }
}
