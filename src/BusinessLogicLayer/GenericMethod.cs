using System;

namespace BusinessLogicLayer
{
    public class GenericMethod
    {
        public DateTime GetDate() { throw new NotImplementedException(); }
        public string GetDate(int style) { throw new NotImplementedException(); }
        public int CallGeneric_ScalerFunction_Int(string functionName, string arguments) { throw new NotImplementedException(); }
        public string OldSpExecuteWriter(string[,] nameValues, string spName) { throw new NotImplementedException(); }
        public void WriteFile(string text, string path, bool append) { throw new NotImplementedException(); }
        public bool isObjNull(string kind, object value, int count) { throw new NotImplementedException(); }
        public string GetExchangeName() { throw new NotImplementedException(); }
    }
}
