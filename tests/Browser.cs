/*
 * Drives the site as one browser session for the tests. Every Get or Post goes through Read, which
 * replaces Response, Url, the decoded Html and the Fields parsed from the raw body, so each lookup
 * refers to the last page returned. Set, Choose and File change posted values by control ID,
 * resolving the full form name from that page. Click copies Fields, adds the entries that identify
 * the clicked control and posts back to Url. The assembly attribute runs tests one at a time
 * because they share one site and database.
 */
using System.Net;
using System.Net.Http.Headers;
using System.Text.RegularExpressions;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the running site (SITE_URL, default http://127.0.0.1:8090) the way a browser posts Web
/// Forms: every field of the page goes back with the hidden state fields, an image button as
/// name.x/name.y, a link button through __EVENTTARGET.
/// </summary>
public class Browser
{
    public static readonly string Site = Environment.GetEnvironmentVariable("SITE_URL") ?? "http://127.0.0.1:8090";
    /// <summary>
    /// The cookie container keeps the session cookie set at login, so later requests through this
    /// client stay logged in.
    /// </summary>
    private readonly HttpClient client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });
    public string Html = "";
    public Uri Url;
    public HttpResponseMessage Response;
    public Dictionary<string, string> Fields = new Dictionary<string, string>();

    /// <summary>The first value that sql reads from the site's database (the SQL Server stand-in's SQLite file under WEB_ROOT), for what no page shows.</summary>
    public static string Stored(string sql)
    {
        // Without WEB_ROOT the path is resolved relative to the working directory; the connection
        // is opened read-only, so a query here cannot change data.
        string file = Path.Combine(Environment.GetEnvironmentVariable("WEB_ROOT") ?? "../../../../web", "App_Data", "Database.db");
        using var connection = new Microsoft.Data.Sqlite.SqliteConnection("Data Source=" + file + ";Mode=ReadOnly");
        connection.Open();
        using var command = connection.CreateCommand();
        command.CommandText = sql;
        // ExecuteScalar gives the first column of the first row, so the query should select the
        // one value wanted.
        return Convert.ToString(command.ExecuteScalar());
    }

    /// <summary>
    /// The page is relative to Admin/, e.g. page "test.aspx" ends on Admin/test.aspx; with no page
    /// the browser stays on whatever the login post returned.
    /// </summary>
    public static async Task<Browser> LoggedIn(string user = "admin", string password = "admin123", string page = null)
    {
        var browser = new Browser();
        await browser.Get("Login.aspx");
        browser.Set("UserName", user);
        browser.Set("Password", password);
        await browser.Click("Login");
        if (page != null)
            await browser.Get("Admin/" + page);
        return browser;
    }

    public async Task Get(string path)
    {
        // Paths are resolved against the site root with a trailing slash, so "Admin/Default.aspx"
        // becomes Site + "/Admin/Default.aspx".
        await Read(await client.GetAsync(new Uri(new Uri(Site + "/"), path)));
    }

    private async Task Read(HttpResponseMessage response)
    {
        Response = response;
        // The request URI of the response is the one after any redirects, so Url is the page
        // actually shown and later posts go back to it.
        Url = response.RequestMessage.RequestUri;
        string body = await response.Content.ReadAsStringAsync();
        Html = WebUtility.HtmlDecode(body);
        // Fields are parsed from the undecoded body so that the attribute values are decoded
        // exactly once, inside Attr.
        Fields = ParseFields(body);
    }

    private static Dictionary<string, string> ParseFields(string html)
    {
        var fields = new Dictionary<string, string>();
        // Collects only what a browser would submit for the page, starting with input tags.
        foreach (Match m in Regex.Matches(html, @"<input\b[^>]*>", RegexOptions.IgnoreCase))
        {
            string tag = m.Value, name = Attr(tag, "name"), type = (Attr(tag, "type") ?? "text").ToLowerInvariant();
            // Unnamed inputs, buttons, file inputs and disabled inputs are never posted; a clicked
            // button is added by Click instead.
            if (name == null || type == "submit" || type == "image" || type == "button" || type == "file" || Regex.IsMatch(tag, @"\sdisabled\b"))
                continue;
            // An unchecked checkbox or radio sends nothing, and among radios of one name the
            // checked one is the one kept.
            if ((type == "checkbox" || type == "radio") && !Regex.IsMatch(tag, @"\schecked\b"))
                continue;
            // A checked checkbox without a value attribute posts "on"; any other input without a
            // value posts an empty string.
            fields[name] = Attr(tag, "value") ?? (type == "checkbox" ? "on" : "");
        }
        foreach (Match m in Regex.Matches(html, @"<select\b([^>]*)>(.*?)</select>", RegexOptions.Singleline | RegexOptions.IgnoreCase))
        {
            string name = Attr(m.Groups[1].Value, "name");
            var options = Regex.Matches(m.Groups[2].Value, @"<option\b[^>]*>", RegexOptions.IgnoreCase).Select(o => o.Value).ToList();
            // With no option marked selected the first option counts, as in a browser; a select
            // with no options posts nothing.
            string chosen = options.FirstOrDefault(o => Regex.IsMatch(o, @"\sselected\b")) ?? options.FirstOrDefault();
            if (name != null && chosen != null)
                fields[name] = Attr(chosen, "value");
        }
        foreach (Match m in Regex.Matches(html, @"<textarea\b([^>]*)>(.*?)</textarea>", RegexOptions.Singleline | RegexOptions.IgnoreCase))
            fields[Attr(m.Groups[1].Value, "name")] = WebUtility.HtmlDecode(m.Groups[2].Value).TrimStart('\r', '\n');
        return fields;
    }

    private static string Attr(string tag, string name)
    {
        // Only double-quoted attributes are matched, and the leading whitespace keeps "name" from
        // matching inside an attribute such as "data-name".
        Match m = Regex.Match(tag, @"\s" + name + @"=""([^""]*)""", RegexOptions.IgnoreCase);
        return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value) : null;
    }

    /// <summary>The form name of the control whose ID is id (the last part of its name).</summary>
    public string Name(string id)
    {
        // Matches the name that equals id or ends in "$" + id, so "Mobile_No" finds
        // "ctl00$Content$Mobile_No" and returns that full name.
        Match m = Regex.Match(Html, @"name=""([^""]*\$)?" + Regex.Escape(id) + @"""");
        return m.Success ? m.Groups[1].Value + id : throw new Exception("No control " + id + " on " + Url);
    }

    public void Set(string id, string value) => Fields[Name(id)] = value;

    /// <summary>
    /// Gives null when the control is on the page but was not posted, such as an unchecked
    /// checkbox.
    /// </summary>
    public string Value(string id) => Fields.TryGetValue(Name(id), out string v) ? v : null;

    /// <summary>The visible text of the options of a select.</summary>
    public string Option(string id, string text)
    {
        Match select = Regex.Match(Html, @"<select[^>]*name=""([^""]*\$)?" + Regex.Escape(id) + @"""[^>]*>(.*?)</select>", RegexOptions.Singleline);
        // Returns the value attribute of the option whose visible text is exactly text, which is
        // what must be posted to choose it.
        Match option = Regex.Match(select.Groups[2].Value, @"<option[^>]*value=""([^""]*)""[^>]*>" + Regex.Escape(text) + "</option>");
        return option.Success ? option.Groups[1].Value : throw new Exception("No option " + text + " in " + id);
    }

    public void Choose(string id, string text) => Set(id, Option(id, text));

    /// <summary>Clicks a button, image button or link button (or anything posting back) by its ID.</summary>
    public async Task Click(string id, string argument = "", Dictionary<string, string> extra = null, MultipartFormDataContent files = null)
    {
        // Works on a copy, so the entries added for this click do not stay in Fields for the next
        // post.
        var post = new Dictionary<string, string>(Fields);
        Match input = Regex.Match(Html, @"<input[^>]*name=""((?:[^""]*\$)?" + Regex.Escape(id) + @")""[^>]*>");
        // Finds the __doPostBack target in both the HTML-encoded and the plain quoting of the
        // script.
        Match postBack = Regex.Match(Html, @"__doPostBack\(&#39;([^&]*\$" + Regex.Escape(id) + @")&#39;|__doPostBack\('([^']*\$" + Regex.Escape(id) + @")'");
        // An image button is posted as its click coordinates, name.x and name.y.
        if (input.Success && input.Value.Contains("type=\"image\""))
        {
            post[input.Groups[1].Value + ".x"] = "5";
            post[input.Groups[1].Value + ".y"] = "5";
        }
        else if (input.Success && input.Value.Contains("type=\"submit\""))
            post[input.Groups[1].Value] = Attr(input.Value, "value");
        else if (postBack.Success || id.Contains('$'))
        {
            // A postback found in the page gives the full target name; otherwise an id containing
            // "$" is taken as the full target as given.
            post["__EVENTTARGET"] = postBack.Success ? postBack.Groups[1].Value + postBack.Groups[2].Value : id;
            post["__EVENTARGUMENT"] = argument;
        }
        else
        {
            // A control with no postback script matched, such as a text box that posts back on
            // change, is targeted by its resolved form name.
            post["__EVENTTARGET"] = Name(id);
            post["__EVENTARGUMENT"] = argument;
        }
        // Extra entries are applied last, so they can override anything set above.
        foreach (var pair in extra ?? new Dictionary<string, string>())
            post[pair.Key] = pair.Value;
        await Post(post, files);
    }

    public async Task Post(Dictionary<string, string> post, MultipartFormDataContent files = null)
    {
        HttpContent content;
        if (files == null)
            content = new FormUrlEncodedContent(post);
        else
        {
            // With files, the form values go into the same multipart content as the uploaded
            // parts, so one request carries both.
            foreach (var pair in post)
                files.Add(new StringContent(pair.Value), pair.Key);
            content = files;
        }
        await Read(await client.PostAsync(Url, content));
    }

    /// <summary>Adds a file to a multipart post for the file input whose ID is id.</summary>
    public MultipartFormDataContent File(string id, string fileName, string contentType, byte[] data, MultipartFormDataContent content = null)
    {
        content ??= new MultipartFormDataContent();
        var file = new ByteArrayContent(data);
        file.Headers.ContentType = new MediaTypeHeaderValue(contentType);
        // Passing an existing content back in adds several files to a single post.
        content.Add(file, Name(id), fileName);
        return content;
    }

    /// <summary>The text of the span rendered for a label.</summary>
    public string Text(string id)
    {
        // The id may carry any prefix, so a naming-container prefix still matches; the inner HTML
        // is returned as it stands.
        Match m = Regex.Match(Html, @"<span[^>]*id=""[^""]*" + Regex.Escape(id) + @"""[^>]*>(.*?)</span>", RegexOptions.Singleline);
        return m.Success ? m.Groups[1].Value : null;
    }

    /// <summary>POSTs a JSON body to path with this browser's cookies, as a page method call does.</summary>
    public async Task PostJson(string path, string json)
    {
        // The response is read like a page, so Html holds the JSON reply and Fields ends up empty.
        await Read(await client.PostAsync(new Uri(new Uri(Site + "/"), path), new StringContent(json, System.Text.Encoding.UTF8, "application/json")));
    }
}
