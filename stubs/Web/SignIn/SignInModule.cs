// Stand-in for the sign-in service: once session state is acquired, a session with no userid
// gets the signed-in user's values from appSettings "SignIn.<key>". With SignIn.userid empty it
// fills nothing, so the page sees a signed-out session.
using System;
using System.Configuration;
using System.Web;

namespace Stubs.SignIn
{
    public class SignInModule : IHttpModule
    {
        // appSettings keys are case-insensitive: usersegid and UserSegID both read SignIn.usersegid.
        static readonly string[] Keys = { "userid", "usersegid", "UserSegID", "LastCompany", "ExchangeSegmentID", "Segmentname", "userbranchHierarchy" };

        public void Init(HttpApplication application)
        {
            application.PostAcquireRequestState += SignIn;
        }

        void SignIn(object sender, EventArgs e)
        {
            var session = HttpContext.Current.Session;
            if (session == null || session["userid"] != null || string.IsNullOrEmpty(ConfigurationManager.AppSettings["SignIn.userid"]))
                return;
            foreach (string key in Keys)
                session[key] = ConfigurationManager.AppSettings["SignIn." + key];
        }

        public void Dispose()
        {
        }
    }
}
