using System;
using System.Collections;
using System.Data;

namespace BusinessLogicLayer
{
    public class GenericExcelExport
    {
        public void ExportToMultipleExcel(IList kinds, IList precisions, IList widths, DataTable table, string folder, string version, string fileName, string[] header, string[] footer = null) { throw new NotImplementedException(); }
    }
}
