/*
 * Drives an ASP.NET Web Forms page over HTTP the way a browser does. Open and each Post pass the
 * answer to Read, which scrapes inputs, selects and textareas into Fields and keeps submit buttons
 * apart. Callers change Fields with Set before posting. Callback sends the same fields but returns
 * raw text without reading it, so Fields stay as they were. The cookie container carries the
 * session cookie across these requests.
 */
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

// A Web Forms round trip over HTTP, as a browser makes it: the form's fields (with __VIEWSTATE),
// a postback through a button or __EVENTTARGET, and an ASP.NET client callback. One session each.
public sealed class WebForm
{
    readonly HttpClient http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });
    string url;
    /// <summary>
    /// These are the submit input names on the last HTML page. They are kept out of Fields because
    /// a post carries only the clicked button.
    /// </summary>
    HashSet<string> buttons = new HashSet<string>();

    public string Html { get; private set; } = "";
    public byte[] Body { get; private set; } = Array.Empty<byte>();
    public HttpResponseMessage Response { get; private set; }
    public Dictionary<string, string> Fields { get; } = new Dictionary<string, string>();

    public static async Task<WebForm> Open(string url)
    {
        var form = new WebForm { url = url };
        await form.Read(await form.http.GetAsync(url));
        return form;
    }

    /// <summary>Sets a field by its name; null takes it out (an unticked box).</summary>
    public WebForm Set(string name, string value)
    {
        if (value == null) Fields.Remove(name); else Fields[name] = value;
        return this;
    }

    /// <summary>Posts the form through the named submit button, or else with that __EVENTTARGET.</summary>
    public async Task<HttpResponseMessage> Post(string target, string argument = "")
    {
        var data = new Dictionary<string, string>(Fields);
        // The value "x" is arbitrary; the button's name in the data marks it as the one clicked.
        if (buttons.Contains(target)) data[target] = "x";
        else { data["__EVENTTARGET"] = target; data["__EVENTARGUMENT"] = argument; }
        await Read(await http.PostAsync(url, new FormUrlEncodedContent(data)));
        return Response;
    }

    /// <summary>An ASP.NET client callback to the control (or "__Page"); the raw answer.</summary>
    public async Task<string> Callback(string target, string argument)
    {
        var data = new Dictionary<string, string>(Fields) { ["__CALLBACKID"] = target, ["__CALLBACKPARAM"] = argument };
        var response = await http.PostAsync(url, new FormUrlEncodedContent(data));
        return await response.Content.ReadAsStringAsync();
    }

    async Task Read(HttpResponseMessage response)
    {
        Response = response;
        Body = await response.Content.ReadAsByteArrayAsync();
        // A non-HTML answer, such as a download, leaves Html and Fields from the previous page, so
        // the form can still be posted again.
        if (response.Content.Headers.ContentType?.MediaType != "text/html") return;
        Html = Encoding.UTF8.GetString(Body);
        Fields.Clear();
        buttons.Clear();
        foreach (Match m in Regex.Matches(Html, @"<input\b[^>]*>", RegexOptions.IgnoreCase))
        {
            var a = Attributes(m.Value);
            if (!a.TryGetValue("name", out var name)) continue;
            a.TryGetValue("type", out var type);
            // An input without a type counts as text.
            switch ((type ?? "text").ToLowerInvariant())
            {
                case "submit": buttons.Add(name); break;
                case "button": case "image": case "reset": break;
                case "checkbox": case "radio":
                    // Checkboxes and radios are sent only when checked, with "on" when they lack a
                    // value. For radios of one group, the last checked one wins.
                    if (a.ContainsKey("checked")) Fields[name] = a.TryGetValue("value", out var v) ? v : "on";
                    break;
                default: Fields[name] = a.TryGetValue("value", out var t) ? t : ""; break;
            }
        }
        foreach (Match m in Regex.Matches(Html, @"<select\b([^>]*)>(.*?)</select>", RegexOptions.IgnoreCase | RegexOptions.Singleline))
        {
            var select = Attributes(m.Groups[1].Value);
            if (!select.TryGetValue("name", out var name)) continue;
            var options = Regex.Matches(m.Groups[2].Value, @"<option\b[^>]*>", RegexOptions.IgnoreCase).Select(o => Attributes(o.Value)).ToList();
            // With no selected option, a single select falls back to its first option, while a
            // multiple select sends nothing. Only the first selected option is kept.
            var chosen = options.FirstOrDefault(o => o.ContainsKey("selected")) ?? (select.ContainsKey("multiple") ? null : options.FirstOrDefault());
            if (chosen != null) Fields[name] = chosen.TryGetValue("value", out var v) ? v : "";
        }
        foreach (Match m in Regex.Matches(Html, @"<textarea\b([^>]*)>(.*?)</textarea>", RegexOptions.IgnoreCase | RegexOptions.Singleline))
            if (Attributes(m.Groups[1].Value).TryGetValue("name", out var name)) Fields[name] = WebUtility.HtmlDecode(m.Groups[2].Value);
    }

    static Dictionary<string, string> Attributes(string tag)
    {
        var a = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        // This matches each name with an optional double-quoted, single-quoted or bare value. A
        // bare attribute such as checked maps to "" because no value group matched. The tag name
        // itself also matches, so <input type=checkbox checked> gives input, type=checkbox and
        // checked.
        foreach (Match m in Regex.Matches(tag, @"([\w:.-]+)(?:\s*=\s*(?:""([^""]*)""|'([^']*)'|([^\s>]+)))?"))
            a[m.Groups[1].Value] = WebUtility.HtmlDecode(m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Success ? m.Groups[3].Value : m.Groups[4].Value);
        return a;
    }
}
