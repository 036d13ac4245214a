/*
 * Adds a record on a master page and finds it again. AddAndFind saves the given fields, reloads
 * the page and searches the first field's value with "=". It then follows the search grid's first
 * edit link and checks every field's value. The image test also posts a file with the save and
 * fetches what was stored.
 */
using System.Text.RegularExpressions;

/// <summary>The SMS template, engineer and product masters: a record added on each is found again through the search tab.</summary>
public class MasterPagesTests
{
    /// <summary>
    /// The first dictionary entry becomes the search value, so it must be the field the caption
    /// searches on, and unique. When given, `files` builds the multipart body from the page's
    /// current fields.
    /// </summary>
    private static async Task<Browser> AddAndFind(string page, string caption, Dictionary<string, string> fields, Func<Browser, MultipartFormDataContent> files = null)
    {
        var browser = await Browser.LoggedIn(page: page);
        await browser.Click("lnkNew");
        foreach (var field in fields)
            browser.Set(field.Key, field.Value);
        await browser.Click("imgBtnSave", files: files?.Invoke(browser));
        Assert.Contains("Record saved sucessfully!!", browser.Html);
        await browser.Get("Admin/" + page);
        await browser.Click("ImageButton1");
        browser.Choose("ddSearch", caption);
        browser.Set("Search_Opr1", "=");
        browser.Set("txtSearch", fields.First().Value);
        await browser.Click("BtnSearch");
        // The first __doPostBack target naming dgvSearchGrid is the found row's edit link.
        string edit = Regex.Match(browser.Html, @"__doPostBack\('([^']*dgvSearchGrid[^']*)'").Groups[1].Value;
        await browser.Click(edit);
        // Values are trimmed before comparing, so whitespace a textarea renders around them
        // doesn't fail the check.
        foreach (var field in fields)
            Assert.Equal(field.Value, browser.Value(field.Key).Trim());
        return browser;
    }

    private static string Tag() => Guid.NewGuid().ToString("N")[..6];

    [Fact]
    public async Task SmsTemplateIsAddedAndFound()
    {
        await AddAndFind("SMS_Template_Master.aspx", "Template Name", new() { ["Template_Name"] = "Visit " + Tag(), ["SMS_Template"] = "Dear @@Client_Name@@,\nour engineer visits today." });
    }

    [Fact]
    public async Task EngineerIsAddedAndFound()
    {
        await AddAndFind("engineermaster.aspx", "Engineer Name", new() { ["Engineer_Name"] = "Ravi " + Tag(), ["BR_Code"] = "1", ["Email"] = "ravi@example.com", ["Mobile_No"] = "9876543210", ["Address"] = "12 Main Road" });
    }

    [Fact]
    public async Task ProductIsAddedAndFound()
    {
        await AddAndFind("productmaster.aspx", "Product Name", new() { ["Product_Name"] = "Chiller " + Tag(), ["AMC_Rate"] = "1500", ["Product_Desc"] = "Water chiller" });
    }

    [Fact]
    public async Task ProductImageIsUploadedOnSaveIntoItsFolder()
    {
        byte[] png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg==");
        string tag = Tag();
        var browser = await AddAndFind("productmaster.aspx", "Product Name", new() { ["Product_Name"] = "../Camera " + tag, ["AMC_Rate"] = "200" },
            b => b.File("FileUpload1", "camera.png", "image/png", png));
        string src = Regex.Match(browser.Html, @"id=""[^""]*Product_Image""[^>]*src=""([^""]*)""").Groups[1].Value;
        // The leading "../" and the space come back as dashes in the stored name, so the image
        // lands inside ProductImages.
        Assert.EndsWith("ProductImages/--Camera-" + tag + ".png", src);
        await browser.Get(new Uri(browser.Url, src).AbsoluteUri);
        Assert.Equal(png, await browser.Response.Content.ReadAsByteArrayAsync());
        // The same file name is not served from the site root.
        await browser.Get("Camera-" + tag + ".png");
        Assert.Equal(System.Net.HttpStatusCode.NotFound, browser.Response.StatusCode);
        await browser.Get("Admin/productmaster.aspx");
        await browser.Click("lnkNew");
        browser.Set("Product_Name", "Script " + tag);
        // A file named .aspx is refused with the image-only message.
        await browser.Click("imgBtnSave", files: browser.File("FileUpload1", "script.aspx", "text/plain", "<%@ Page Language=\"C#\" %>"u8.ToArray()));
        Assert.Equal("Only image files are allowed for Product Image.", browser.Text("lblError"));
    }
}
