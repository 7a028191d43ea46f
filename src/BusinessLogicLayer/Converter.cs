using System;

namespace BusinessLogicLayer
{
    public class Converter
    {
        public string formatmoneyinUs(decimal value) { throw new NotImplementedException(); }
        public string ArrangeDate2(string date) { throw new NotImplementedException(); }
        public string GetDateFormat(string kind) { throw new NotImplementedException(); }
    }
}
