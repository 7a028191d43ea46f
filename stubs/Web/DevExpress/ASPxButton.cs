// Stand-in for DevExpress's ASPxButton (DevExpress.Web.ASPxEditors): an <input type="button">
// that runs its ClientSideEvents Click script with (button, {}); it does not post back itself.
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.Web.ASPxClasses;

namespace DevExpress.Web.ASPxEditors
{
    public class ASPxButton : WebControl
    {
        readonly ClientSideEvents clientSideEvents = new ClientSideEvents();

        public string Text { get; set; }

        public ClientSideEvents ClientSideEvents
        {
            get { return clientSideEvents; }
        }

        protected override HtmlTextWriterTag TagKey
        {
            get { return HtmlTextWriterTag.Input; }
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Type, "button");
            writer.AddAttribute(HtmlTextWriterAttribute.Value, Text);
            if (!string.IsNullOrEmpty(ClientSideEvents.Click))
                writer.AddAttribute(HtmlTextWriterAttribute.Onclick, "(" + ClientSideEvents.Click + ")(this, {});");
            base.AddAttributesToRender(writer);
        }
    }
}
