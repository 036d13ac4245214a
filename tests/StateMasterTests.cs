/*
 * Exercises the complaint status page's record jobs: add, edit, cancel, delete, navigation,
 * two-condition search, export and print. It also covers duplicate and numeric checks, a
 * concurrent edit and a missing right. Most tests start from Added, which saves a new status with
 * a random suffix and returns the browser still showing it, so later clicks act on that record.
 */
using System.Text.RegularExpressions;

/// <summary>The complaint status page: the record jobs every master page shares, through the base page.</summary>
public class StateMasterTests
{
    /// <summary>
    /// Add must clear the field before the status is typed. The save message is asserted here so
    /// every caller starts from a saved record.
    /// </summary>
    private static async Task<Browser> Added(string status)
    {
        var browser = await Browser.LoggedIn(page: "StateMaster.aspx");
        await browser.Click("imgBtnAdd");
        Assert.Equal("", browser.Value("Complain_Status"));
        browser.Set("Complain_Status", status);
        await browser.Click("imgBtnSave");
        Assert.Contains("Record saved sucessfully!!", browser.Html);
        return browser;
    }

    [Fact]
    public async Task AddThenEditAndSave()
    {
        string name = "Waiting " + Guid.NewGuid().ToString("N")[..6];
        var browser = await Added(name);
        Assert.Equal(name, browser.Value("Complain_Status"));
        browser.Set("Complain_Status", name + " parts");
        // The link saves as the image button does. This second save edits the record Added made,
        // and test.aspx then lists the edit under its new name.
        await browser.Click("lnkSave");
        Assert.Contains("Record saved sucessfully!!", browser.Html);
        await browser.Get("Admin/test.aspx");
        Assert.Contains("Status : " + name + " parts Edited.", browser.Html);
    }

    [Fact]
    public async Task CancelAfterAddShowsTheRecordAgain()
    {
        var browser = await Browser.LoggedIn(page: "StateMaster.aspx");
        string shown = browser.Value("Complain_Status");
        await browser.Click("lnkNew");
        Assert.Equal("", browser.Value("Complain_Status"));
        await browser.Click("imgBtnCancel");
        Assert.Equal(shown, browser.Value("Complain_Status"));
    }

    [Fact]
    public async Task DeleteRemovesTheRecord()
    {
        string name = "Zz delete " + Guid.NewGuid().ToString("N")[..6];
        var browser = await Added(name);
        await browser.Click("imgBtnDelete");
        Assert.Contains("Record deleted successfully!!", browser.Html);
        // After delete the form moves to another record, and the search tab no longer lists the
        // name.
        Assert.NotEqual(name, browser.Value("Complain_Status"));
        await browser.Click("TabContainer1", "1");
        Assert.DoesNotContain(name, browser.Html);
    }

    [Fact]
    public async Task NavigationWalksInNameOrder()
    {
        // A name starting "Aaa" puts an early-sorting record in the table.
        await Added("Aaa first " + Guid.NewGuid().ToString("N")[..4]);
        var browser = await Browser.LoggedIn(page: "StateMaster.aspx");
        await browser.Click("lnkFirst");
        string first = browser.Value("Complain_Status");
        await browser.Click("imgBtnNext");
        string second = browser.Value("Complain_Status");
        // Next moves forward in case-insensitive name order, and Previous returns to the first
        // record.
        Assert.True(string.Compare(first, second, StringComparison.OrdinalIgnoreCase) < 0);
        await browser.Click("imgBtnPrevious");
        Assert.Equal(first, browser.Value("Complain_Status"));
        await browser.Click("lnkLast");
        string last = browser.Value("Complain_Status");
        await browser.Click("lnkNext");
        // Next on the last record stays on it.
        Assert.Equal(last, browser.Value("Complain_Status"));
        Assert.True(string.Compare(second, last, StringComparison.OrdinalIgnoreCase) <= 0);
    }

    [Fact]
    public async Task SearchWithTwoConditionsAndEditARow()
    {
        string tag = Guid.NewGuid().ToString("N")[..6];
        await Added("Hold " + tag);
        var browser = await Added("Parked " + tag);
        await browser.Click("ImageButton1");
        browser.Choose("ddSearch", "Complaint Status");
        // "End With" the tag matches both new names and "Start With" Hold matches one. AND keeps
        // only "Hold " + tag.
        browser.Set("Search_Opr1", "End With");
        browser.Set("txtSearch", tag);
        browser.Choose("ddSearch1", "Complaint Status");
        browser.Set("Search_Opr2", "Start With");
        browser.Set("txtSearch1", "Hold");
        browser.Set("RadioButtonList1", "AND");
        await browser.Click("BtnSearch");
        Assert.Contains("Hold " + tag, browser.Html);
        Assert.DoesNotContain("Parked " + tag, browser.Html);
        string edit = Regex.Match(browser.Html, @"__doPostBack\('([^']*dgvSearchGrid[^']*)'").Groups[1].Value;
        await browser.Click(edit);
        Assert.Equal("Hold " + tag, browser.Value("Complain_Status"));
    }

    [Fact]
    public async Task ExportAndPrintTheSearchGrid()
    {
        string name = "Export " + Guid.NewGuid().ToString("N")[..6];
        var browser = await Added(name);
        await browser.Click("TabContainer1", "1");
        var grid = new Dictionary<string, string>(browser.Fields);
        await browser.Click("printExcel");
        Assert.Equal("application/vnd.ms-excel", browser.Response.Content.Headers.ContentType.MediaType);
        // The Excel export comes back as an attachment named City.xls, holding the grid without
        // its Edit links.
        Assert.Equal("City.xls", browser.Response.Content.Headers.ContentDisposition.FileName);
        Assert.Contains(name, browser.Html);
        Assert.DoesNotContain(">Edit<", browser.Html);
        // Each export replaces the page with its own response, so the page and its tab are
        // reloaded before the next button.
        await browser.Get("Admin/StateMaster.aspx");
        await browser.Click("TabContainer1", "1");
        await browser.Click("printWord");
        Assert.Equal("application/msword", browser.Response.Content.Headers.ContentType.MediaType);
        Assert.Contains(name, browser.Html);
        await browser.Get("Admin/StateMaster.aspx");
        await browser.Click("TabContainer1", "1");
        await browser.Click("printButton");
        // Print answers with a page calling PrintOpen(), and Print.aspx then shows the grid with
        // the new name.
        Assert.Contains("PrintOpen()", browser.Html);
        await browser.Get("Print.aspx");
        Assert.Contains(name, browser.Html);
    }

    [Fact]
    public async Task DuplicateNameIsRefused()
    {
        var browser = await Browser.LoggedIn(page: "StateMaster.aspx");
        await browser.Click("imgBtnAdd");
        // "open" is expected to exist already, so this add is refused.
        browser.Set("Complain_Status", "open");
        await browser.Click("imgBtnSave");
        Assert.Contains("Complain Status already Exists", browser.Html);
    }

    [Fact]
    public async Task TextValueOnANumericFieldIsRefused()
    {
        var browser = await Browser.LoggedIn(page: "StateMaster.aspx");
        await browser.Click("ImageButton1");
        // The column is set by its option value rather than chosen by caption.
        browser.Set("ddSearch", "nComplain_Status_Id");
        browser.Set("txtSearch", "abc");
        await browser.Click("BtnSearch");
        Assert.Contains("Search Value should be Numeric", browser.Html);
    }

    [Fact]
    public async Task RecordChangedSinceItWasShownIsRefused()
    {
        string name = "Race " + Guid.NewGuid().ToString("N")[..6];
        var first = await Added(name);
        var second = await Browser.LoggedIn(page: "StateMaster.aspx");
        await second.Click("ImageButton1");
        second.Choose("ddSearch", "Complaint Status");
        second.Set("Search_Opr1", "=");
        second.Set("txtSearch", name);
        await second.Click("BtnSearch");
        second.Set("Complain_Status", name + " b");
        // The second session saves over the record the first is still showing, so the first's save
        // is refused as changed by another user.
        await second.Click("imgBtnSave");
        Assert.Contains("Record saved sucessfully!!", second.Html);
        first.Set("Complain_Status", name + " a");
        await first.Click("imgBtnSave");
        Assert.Contains("Record already Edited/Deleted by some other user.", first.Html);
    }

    [Fact]
    public async Task OrdinaryUserWithoutTheRightIsDenied()
    {
        // The ordinary user opens the SMS template page, but Add is denied.
        var browser = await Browser.LoggedIn("user", "user123", "SMS_Template_Master.aspx");
        await browser.Click("imgBtnAdd");
        Assert.Contains("Access Denied.", browser.Html);
    }
}
