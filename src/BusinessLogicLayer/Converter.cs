using System;
using System.Globalization;

namespace BusinessLogicLayer
{
    public class Converter
    {
        // -1234.5 -> "-1,234.50", whatever the site's culture.
        public string formatmoneyinUs(decimal value)
        {
            return value.ToString("N2", CultureInfo.InvariantCulture);
        }

        // The date text the page passes (a DateTime's ToString under the site's culture) as the report shows it.
        public string ArrangeDate2(string date)
        {
            return Convert.ToDateTime(date).ToString(GetDateFormat("Date"), CultureInfo.InvariantCulture);
        }

        public string GetDateFormat(string kind)
        {
            return "dd-MM-yyyy";
        }
    }
}
