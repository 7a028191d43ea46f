using System.Web;

namespace ASP
{
    /// <summary>
    /// The application class that the page's ApplicationInstance property names. The site has no
    /// Global.asax: the page needs no application events.
    /// </summary>
    public class global_asax : HttpApplication
    {
    }
}
