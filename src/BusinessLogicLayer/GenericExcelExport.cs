/*
 * Writes a DataTable to a one-sheet workbook with EPPlus and saves it as an .xlsx file, recording
 * the path in Files. The three format lists are read by column index, kinds and precisions
 * together, so each "N" kind needs a precision entry at the same index.
 */
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.IO;
using OfficeOpenXml;

namespace BusinessLogicLayer
{
    public class GenericExcelExport
    {
        // The files this exporter has written, each once, in order.
        public readonly ArrayList Files = new ArrayList();

        // Writes <folder><fileName>.xlsx: the header lines, the column names, the rows, the footer lines.
        // Kind "N" cells (text such as "1,234.50") become numbers with the decimals after the comma of
        // their precision ("18,2"); columns past the format lists stay plain.
        public void ExportToMultipleExcel(IList kinds, IList precisions, IList widths, DataTable table, string folder, string version, string fileName, string[] header, string[] footer = null)
        {
            using (ExcelPackage package = new ExcelPackage())
            {
                ExcelWorksheet sheet = package.Workbook.Worksheets.Add("Sheet1");
                // row is the last written row, 1-based. Each header line takes the next row, and
                // the row++ after them leaves the following row for the column names.
                int row = 0;
                foreach (string line in header)
                    sheet.Cells[++row, 1].Value = line;
                row++;
                for (int c = 0; c < table.Columns.Count; c++)
                {
                    sheet.Cells[row, c + 1].Value = table.Columns[c].ColumnName;
                    if (c < widths.Count)
                        sheet.Column(c + 1).Width = double.Parse(widths[c].ToString(), CultureInfo.InvariantCulture);
                }
                foreach (DataRow dr in table.Rows)
                {
                    row++;
                    for (int c = 0; c < table.Columns.Count; c++)
                    {
                        string text = dr[c].ToString();
                        decimal number;
                        // Example: kind "N", text "1,234.50" and precision "18,2" give the number
                        // 1234.50 shown as "#,##0.00", while precision "18,0" or "18" gives
                        // "#,##0". Text that does not parse stays text.
                        if (c < kinds.Count && kinds[c].ToString() == "N" && decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out number))
                        {
                            string[] precision = precisions[c].ToString().Split(',');
                            sheet.Cells[row, c + 1].Value = number;
                            sheet.Cells[row, c + 1].Style.Numberformat.Format = precision.Length > 1 && precision[1] != "0" ? "#,##0." + new string('0', int.Parse(precision[1])) : "#,##0";
                        }
                        else if (text != "")
                            sheet.Cells[row, c + 1].Value = text;
                    }
                }
                if (footer != null)
                    foreach (string line in footer)
                        sheet.Cells[++row, 1].Value = line;
                string file = folder + fileName + ".xlsx";
                package.SaveAs(new FileInfo(file));
                // Saving under the same path twice overwrites the file but lists it once.
                if (!Files.Contains(file))
                    Files.Add(file);
            }
        }
    }
}
