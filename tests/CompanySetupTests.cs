/*
 * Covers the company setup page: saving mail settings, which sends a test mail before the new
 * settings are kept, the limits on uploaded logos, and a tab of the test page. Each test logs in
 * afresh, and the mail test puts the original address back so other tests see the same settings.
 * Sent mail is read as .eml files from MAIL_DIR, and stored values that no page shows are checked
 * through Browser.Stored.
 */
using System.Text;
using System.Text.RegularExpressions;

/// <summary>Company setup (mail settings checked by a test mail, logos) and the test page.</summary>
public class CompanySetupTests
{
    /// <summary>
    /// The port passed to the site as its SMTP port in these tests; it defaults to 2526 when
    /// MAIL_PORT is unset.
    /// </summary>
    private static readonly string MailPort = Environment.GetEnvironmentVariable("MAIL_PORT") ?? "2526";

    /// <summary>A one-colour GIF of w x h: each pixel is a clear code then colour 0 (3-bit LZW codes).</summary>
    private static byte[] Gif(int w, int h)
    {
        var b = new List<byte>(Encoding.ASCII.GetBytes("GIF89a")) { (byte)w, (byte)(w >> 8), (byte)h, (byte)(h >> 8), 0x80, 0, 0, 0, 0, 0, 255, 255, 255, 0x2C, 0, 0, 0, 0, (byte)w, (byte)(w >> 8), (byte)h, (byte)(h >> 8), 0, 2 };
        var data = new List<byte>();
        int bits = 0, count = 0;
        // Packs 3-bit codes least significant bit first: Code(4) then Code(0) leave bits 4 with
        // count 6, and the next Code(4) raises count to 9, so the byte 4 is written and one bit
        // carries over.
        void Code(int c) { bits |= c << count; count += 3; for (; count >= 8; count -= 8, bits >>= 8) data.Add((byte)bits); }
        for (int i = 0; i < w * h; i++) { Code(4); Code(0); }
        // Code 5, the one after the clear code, ends the code stream; any leftover bits are then
        // flushed as a last partial byte.
        Code(5);
        if (count > 0) data.Add((byte)bits);
        for (int i = 0; i < data.Count; i += 255)
        {
            // The image data is written in blocks of at most 255 bytes, each preceded by its
            // length.
            b.Add((byte)Math.Min(255, data.Count - i));
            b.AddRange(data.Skip(i).Take(255));
        }
        // A zero-length block ends the image data, and the final byte closes the file.
        b.AddRange(new byte[] { 0, 0x3B });
        return b.ToArray();
    }

    private static async Task SaveOnMailTab(Browser browser, string emailId, string server, string port)
    {
        // Posting back with argument "2" switches the tab container to the mail tab before its
        // fields are set.
        await browser.Click("TabContainer1", "2");
        browser.Set("txtEmailId", emailId);
        browser.Set("txtEmailServer", server);
        browser.Set("SMTP_Port", port);
        await browser.Click("lnkSave");
    }

    [Fact]
    public async Task ChangedMailSettingsSendATestMailThenSave()
    {
        var browser = await Browser.LoggedIn(page: "CompanySetup.aspx");
        string password = Browser.Stored("SELECT EMail_Password FROM Company");
        // The stored mail password must appear neither in the page nor in the decoded view state.
        Assert.DoesNotContain(password, browser.Html + Encoding.UTF8.GetString(Convert.FromBase64String(browser.Fields["__VIEWSTATE"])));
        string oldEmailId = browser.Value("txtEmailId"), emailId = "setup-" + Guid.NewGuid().ToString("N")[..6] + "@example.com";
        await SaveOnMailTab(browser, emailId, "127.0.0.1", MailPort);
        Assert.Contains("Record Updated Sucessfully.", browser.Html);
        Assert.Equal(emailId, browser.Value("txtEmailId"));
        Assert.Equal(MailPort, browser.Value("SMTP_Port"));
        // Single requires exactly one captured mail to the new unique address, which is the test
        // mail sent before saving.
        string mail = Directory.GetFiles(Environment.GetEnvironmentVariable("MAIL_DIR"), "mail-*.eml").Select(File.ReadAllText).Single(m => m.Contains("To: " + emailId));
        Assert.Contains("Subject: ELVARO WeB CRM Test Email", mail);
        // Putting the old address back leaves the setting as other tests expect it.
        await SaveOnMailTab(browser, oldEmailId, "127.0.0.1", MailPort);
        Assert.Contains("Record Updated Sucessfully.", browser.Html);
        await browser.Get("Admin/test.aspx");
        Assert.Contains("Company Setup : Email Account Setting Changed", browser.Html);
        // The password field is never filled in these posts, and the stored password must still be
        // unchanged after both saves.
        Assert.Equal(password, Browser.Stored("SELECT EMail_Password FROM Company"));
    }

    [Fact]
    public async Task UnreachableMailServerIsRefused()
    {
        var browser = await Browser.LoggedIn(page: "CompanySetup.aspx");
        string server = browser.Value("txtEmailServer");
        await SaveOnMailTab(browser, browser.Value("txtEmailId"), "127.0.0.2", MailPort);
        Assert.Equal("Error Sending Email : Invalid Email Configuration Settings", browser.Text("lblError"));
        await browser.Get("Admin/CompanySetup.aspx");
        // After a reload the server still has its old value, so the failed test mail kept the new
        // setting from being saved.
        Assert.Equal(server, browser.Value("txtEmailServer"));
    }

    [Fact]
    public async Task LogoTooLargeOrNotAnImageIsRefused()
    {
        var browser = await Browser.LoggedIn(page: "CompanySetup.aspx");
        // A 300 x 80 image is beyond the size limit the site reports in its message.
        await browser.Click("imgBtnSave", files: browser.File("FileUploadLogo", "big.gif", "image/gif", Gif(300, 80)));
        Assert.Equal("Maximum size height and width of the uploaded logo must be : x = 55,y = 200 ", browser.Text("lblError"));
        await browser.Click("imgBtnSave", files: browser.File("FileUploadLogo", "logo.txt", "text/plain", Encoding.ASCII.GetBytes("not an image")));
        Assert.Equal("Only GIF or JPEG files are allowed for Company Logo.", browser.Text("lblError"));
    }

    [Fact]
    public async Task UploadedLogosShowInMasterAndHomePage()
    {
        byte[] logo = Gif(120, 40), home = Gif(400, 200);
        var browser = await Browser.LoggedIn(page: "CompanySetup.aspx");
        var files = browser.File("FileUploadLogo", "logo.gif", "image/gif", logo);
        // Both logos are chained into one multipart content and sent with a single save.
        await browser.Click("imgBtnSave", files: browser.File("FileHomePageLogo", "home.gif", "image/gif", home, files));
        Assert.Contains("Record Updated Sucessfully.", browser.Html);
        await browser.Get("Admin/Default.aspx");
        using var client = new HttpClient();
        foreach (var (id, bytes) in new[] { ("Company_Logo", logo), ("HomePageImage", home) })
        {
            string src = Regex.Match(browser.Html, "id=\"[^\"]*" + id + "\" src=\"([^\"]*)\"").Groups[1].Value;
            // Each image is fetched from its src, resolved against the page address, and must
            // match the uploaded bytes exactly.
            Assert.Equal(bytes, await client.GetByteArrayAsync(new Uri(browser.Url, src)));
        }
    }

    [Fact]
    public async Task TestPageSecondTabWrites()
    {
        var browser = await Browser.LoggedIn(page: "test.aspx");
        Assert.DoesNotContain("lorrotro", browser.Html);
        await browser.Click("TabStrip1", "1");
        // After switching to the second tab, the response begins with the written text, before any
        // page markup.
        Assert.StartsWith("lorrotro", browser.Html);
    }
}
