// Stand-in for DevExpress's ASPxCallbackPanel (DevExpress.Web.ASPxCallbackPanel). It is a plain
// Panel whose client object (under ClientInstanceName) has PerformCallback(arg): it posts the
// form's current values through ASP.NET's client callback, raises Callback on the server, and
// hands JSProperties back (JSON) as properties of the client object to the EndCallback script.
using System.Collections.Generic;
using System.Web.Script.Serialization;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.Web.ASPxClasses;

namespace DevExpress.Web.ASPxCallbackPanel
{
    public class ASPxCallbackPanel : Panel, ICallbackEventHandler
    {
        readonly Dictionary<string, object> jsProperties = new Dictionary<string, object>();
        readonly ClientSideEvents clientSideEvents = new ClientSideEvents();

        public string ClientInstanceName { get; set; }

        public Dictionary<string, object> JSProperties
        {
            get { return jsProperties; }
        }

        public ClientSideEvents ClientSideEvents
        {
            get { return clientSideEvents; }
        }

        public event CallbackEventHandlerBase Callback;

        // The form's values are gathered again before each callback; otherwise the callback
        // would send the values the form had when the page loaded.
        protected override void OnPreRender(System.EventArgs e)
        {
            base.OnPreRender(e);
            string endCallback = string.IsNullOrEmpty(ClientSideEvents.EndCallback) ? "null" : ClientSideEvents.EndCallback;
            string received = "function (r) { var p = JSON.parse(r); for (var k in p) s[k] = p[k]; if (s.EndCallback) s.EndCallback(s, {}); }";
            Page.ClientScript.RegisterStartupScript(GetType(), UniqueID,
                "window['" + (ClientInstanceName ?? ClientID) + "'] = { EndCallback: " + endCallback + ", PerformCallback: function (arg) { var s = this;" +
                " __theFormPostData = ''; __theFormPostCollection = []; WebForm_InitCallback(); " +
                Page.ClientScript.GetCallbackEventReference(this, "arg", received, "null") + "; } };", true);
        }

        void ICallbackEventHandler.RaiseCallbackEvent(string eventArgument)
        {
            if (Callback != null)
                Callback(this, new CallbackEventArgsBase(eventArgument));
        }

        string ICallbackEventHandler.GetCallbackResult()
        {
            return new JavaScriptSerializer().Serialize(JSProperties);
        }
    }
}
