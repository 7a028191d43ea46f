// Stand-in for DevExpress's ASPxDateEdit (DevExpress.Web.ASPxEditors): a text input that shows
// Value (a DateTime, kept in ViewState across postbacks) in EditFormatString and reads the
// posted text back with that format.
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace DevExpress.Web.ASPxEditors
{
    public class ASPxDateEdit : WebControl, IPostBackDataHandler
    {
        public object Value
        {
            get { return ViewState["Value"]; }
            set { ViewState["Value"] = value; }
        }

        public string EditFormatString
        {
            get { return (string)ViewState["EditFormatString"] ?? "d"; }
            set { ViewState["EditFormatString"] = value; }
        }

        protected override HtmlTextWriterTag TagKey
        {
            get { return HtmlTextWriterTag.Input; }
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Type, "text");
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            if (Value is DateTime)
                writer.AddAttribute(HtmlTextWriterAttribute.Value, ((DateTime)Value).ToString(EditFormatString, CultureInfo.CurrentCulture));
            base.AddAttributesToRender(writer);
        }

        // Text that does not parse in the edit format leaves Value as it was.
        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            DateTime date;
            if (DateTime.TryParseExact(postCollection[postDataKey], EditFormatString, CultureInfo.CurrentCulture, DateTimeStyles.None, out date))
                Value = date;
            return false;
        }

        public void RaisePostDataChangedEvent()
        {
        }
    }
}
