// Stand-in for DevExpress's DevExpress.Web.ASPxClasses types that the page and the other
// stand-ins use: the callback event arguments and handler, and the client-side event scripts.
namespace DevExpress.Web.ASPxClasses
{
    public class CallbackEventArgsBase : System.EventArgs
    {
        readonly string parameter;

        public CallbackEventArgsBase(string parameter)
        {
            this.parameter = parameter;
        }

        public string Parameter
        {
            get { return parameter; }
        }
    }

    public delegate void CallbackEventHandlerBase(object source, CallbackEventArgsBase e);

    // Client scripts, each a JavaScript function (s, e) set in the markup, e.g.
    // ClientSideEvents-Click="function (s, e) { ... }".
    public class ClientSideEvents
    {
        public string Click { get; set; }

        public string EndCallback { get; set; }
    }
}
