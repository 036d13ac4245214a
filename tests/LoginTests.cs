/// <summary>
/// Checks the login page and the session and rights that follow it, each test logging in afresh and
/// asserting on the landing URL and HTML. One test uses a bare HttpClient with redirects turned off
/// to read the redirect response itself.
/// </summary>
public class LoginTests
{
    [Fact]
    public async Task AdministratorLandsOnHomeWithMenuLogoAndPageName()
    {
        var browser = await Browser.LoggedIn();
        Assert.EndsWith("/Admin/Default.aspx", browser.Url.AbsolutePath);
        Assert.Equal("Home", browser.Text("lblPageName"));
        Assert.Matches("<img id=\"ctl00_Company_Logo\" src=\"../images/[^\"]+\"", browser.Html);
        Assert.Contains("<a href=\"/Admin/StateMaster.aspx\">Complaint Status</a>", browser.Html);
    }

    [Fact]
    public async Task WrongPasswordIsRefused()
    {
        var browser = await Browser.LoggedIn("admin", "wrong");
        Assert.EndsWith("/Login.aspx", browser.Url.AbsolutePath);
        Assert.Contains("Invalid User Name or Password !!", browser.Html);
    }

    [Fact]
    public async Task EmptyUserNameShowsTheRequiredFieldValidator()
    {
        var browser = await Browser.LoggedIn("", "admin123");
        Assert.EndsWith("/Login.aspx", browser.Url.AbsolutePath);
        Assert.Matches("<span id=\"RequiredFieldAdminUserName\"[^>]*>\\*</span>", browser.Html);
        // The validator span is rendered and not hidden, so the empty name was stopped on the
        // page.
        Assert.DoesNotMatch("<span id=\"RequiredFieldAdminUserName\"[^>]*visibility:hidden", browser.Html);
    }

    [Fact]
    public async Task LogOutEndsTheSession()
    {
        var browser = await Browser.LoggedIn();
        await browser.Get("Admin/LogOut.aspx");
        Assert.EndsWith("/Login.aspx", browser.Url.AbsolutePath);
        await browser.Get("Admin/Default.aspx");
        // Once logged out, an Admin page sends the browser to LoginMessage.aspx rather than back
        // to Login.aspx.
        Assert.EndsWith("/LoginMessage.aspx", browser.Url.AbsolutePath);
    }

    [Fact]
    public async Task PageWithoutASessionSendsOnlyTheRedirect()
    {
        // With redirects off, the response and its Location header are seen as sent. The body must
        // not hold the page's Complain_Status field, so nothing of the page goes out with the
        // redirect.
        using var client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
        var response = await client.GetAsync(Browser.Site + "/Admin/StateMaster.aspx");
        Assert.EndsWith("/LoginMessage.aspx", response.Headers.Location.ToString());
        Assert.DoesNotContain("Complain_Status", await response.Content.ReadAsStringAsync());
    }

    [Fact]
    public async Task OrdinaryUserMenuListsOnlyTheFormsTheirRightsOpen()
    {
        var admin = await Browser.LoggedIn();
        var user = await Browser.LoggedIn("user", "user123");
        // The administrator's menu holds exactly 13 links to Admin pages. The user's menu is
        // checked only for the named entries.
        Assert.Equal(13, System.Text.RegularExpressions.Regex.Matches(admin.Html, "href=\"/Admin/[^\"]+\\.aspx\"").Count);
        Assert.Contains(">Complaint Status</a>", user.Html);
        Assert.Contains(">New Complaint</a>", user.Html);
        Assert.DoesNotContain(">Branch</a>", user.Html);
        Assert.DoesNotContain(">Company Setup</a>", user.Html);
    }

    [Fact]
    public async Task MasterPageShowsThePagesMenuName()
    {
        var browser = await Browser.LoggedIn(page: "StateMaster.aspx");
        Assert.Equal("Complaint Status", browser.Text("lblPageName"));
        Assert.Equal("Complaint Status", System.Text.RegularExpressions.Regex.Match(browser.Html, @"<title>\s*(.*?)\s*</title>", System.Text.RegularExpressions.RegexOptions.Singleline).Groups[1].Value);
    }
}
