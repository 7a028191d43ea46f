using System;
using System.Data;

namespace BusinessLogicLayer
{
    public class ExcelFile
    {
        public void ExportToExcelforExcel(DataTable table, string fileName, string totalLabels, DataTable header, DataTable footer) { throw new NotImplementedException(); }
    }
}
