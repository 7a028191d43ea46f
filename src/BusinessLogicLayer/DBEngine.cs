using System;
using System.Data;

namespace BusinessLogicLayer
{
    public class DBEngine
    {
        public DBEngine() { throw new NotImplementedException(); }
        public DBEngine(string connectionString) { throw new NotImplementedException(); }
        public DataTable GetDataTable(string table, string fields, string where) { throw new NotImplementedException(); }
        public DataTable GetDataTable(string table, string fields, string where, string orderBy) { throw new NotImplementedException(); }
        public string[,] GetFieldValue(string table, string fields, string where, int count) { throw new NotImplementedException(); }
        public DateTime GetDate() { throw new NotImplementedException(); }
        public string GetDate(int style) { throw new NotImplementedException(); }
        public bool SendReportBrportfoliogroup(string html, string groupName, string billDate, string subject, string groupId) { throw new NotImplementedException(); }
        public bool SendReportBrportfolio(string html, string branchName, string billDate, string subject, string branchId) { throw new NotImplementedException(); }
        public bool SendReportSt(string html, string to, string billDate, string subject) { throw new NotImplementedException(); }
    }
}
