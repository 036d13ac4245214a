/*
 * Drives the master pages whose form holds an editable detail grid, through a logged-in Browser
 * that posts form fields and reads back the HTML. Each test builds a record with a helper that
 * clicks the grid's add link once per row, fills each row's controls found by their form names,
 * and saves. It then reopens the record through the search tab with Found. Names carry a random
 * tag so runs don't collide, while the duplicate tests repeat a value inside one record or save
 * the same name twice.
 */
using System.Text.RegularExpressions;

/// <summary>The master pages with a detail grid: branch users, the category's escalation matrix, the client's products.</summary>
public class DetailGridTests
{
    /// <summary>
    /// Six hex characters from a new GUID, e.g. "3f9a0c", giving each run's names a fresh suffix.
    /// </summary>
    private static string Tag() => Guid.NewGuid().ToString("N")[..6];

    /// <summary>The form names of the controls with this ID in the rows of a grid.</summary>
    private static List<string> Rows(Browser browser, string grid, string id) =>
        Regex.Matches(browser.Html, "name=\"([^\"]*\\$" + grid + "\\$[^\"]*\\$" + id + ")\"").Select(m => m.Groups[1].Value).ToList();

    /// <summary>
    /// Opens the page, switches to the search panel and searches one exact value under the given
    /// column caption. Callers read the found record straight from the returned page, so the value
    /// should match a single record. The user and password let a test search as the ordinary user.
    /// </summary>
    private static async Task<Browser> Found(string page, string caption, string value, string user = "admin", string password = "admin123")
    {
        var browser = await Browser.LoggedIn(user, password, page);
        await browser.Click("ImageButton1");
        browser.Choose("ddSearch", caption);
        browser.Set("Search_Opr1", "=");
        browser.Set("txtSearch", value);
        await browser.Click("BtnSearch");
        return browser;
    }

    /// <summary>
    /// The add link is clicked users.Length times first, because a row's controls exist only after
    /// the postback that adds it. Row names are then collected once and row i gets the dropdown
    /// value for users[i]. Passing the same user twice therefore yields two identical rows.
    /// </summary>
    private static async Task<Browser> BranchWithUsers(string name, params string[] users)
    {
        var browser = await Browser.LoggedIn(page: "BranchMaster.aspx");
        await browser.Click("imgBtnAdd");
        browser.Set("Branch_Name", name);
        browser.Set("Terms_Conditions", "Terms of " + name);
        foreach (string user in users)
            await browser.Click("LinkButtonAddLink1");
        var rows = Rows(browser, "gvDetails1", "User_Id");
        for (int i = 0; i < users.Length; i++)
            browser.Fields[rows[i]] = browser.Option("User_Id", users[i]);
        await browser.Click("imgBtnSave");
        return browser;
    }

    [Fact]
    public async Task BranchWithTwoUsersIsSavedAndShownAgain()
    {
        string name = "Branch " + Tag();
        var browser = await BranchWithUsers(name, "user", "staff");
        Assert.Contains("Record saved sucessfully!!", browser.Html);
        browser = await Found("BranchMaster.aspx", "Branch Name", name);
        Assert.Equal(name, browser.Value("Branch_Name"));
        Assert.Equal("Terms of " + name, browser.Value("Terms_Conditions").Trim());
        var rows = Rows(browser, "gvDetails1", "User_Id");
        // The stored rows come back in the order they were entered: the user row first, then
        // staff.
        Assert.Equal(new[] { browser.Option("User_Id", "user"), browser.Option("User_Id", "staff") }, rows.Select(r => browser.Fields[r]));
    }

    [Fact]
    public async Task DuplicateBranchUserIsRefused()
    {
        var browser = await BranchWithUsers("Branch " + Tag(), "user", "user");
        // The same user in rows 1 and 2 is refused on save, and the message names both rows.
        Assert.Contains("User at row no 2 already exists at row no 1", browser.Html);
    }

    /// <summary>
    /// Every row gets the same branch, days, 4 hours and email, so rows above 1 make duplicates. A
    /// null branch leaves BR_CODE as the page sent it, which is how a blank branch is tested.
    /// </summary>
    private static async Task<Browser> CategoryWithRows(string name, string branch, string days, int rows = 1)
    {
        var browser = await Browser.LoggedIn(page: "productcategorymaster.aspx");
        await browser.Click("imgBtnAdd");
        browser.Set("Product_Category", name);
        for (int i = 0; i < rows; i++)
            await browser.Click("LinkButtonAddOtherCharges");
        for (int i = 0; i < rows; i++)
        {
            if (branch != null)
                browser.Fields[Rows(browser, "EscalationMatrix", "BR_CODE")[i]] = browser.Option("BR_CODE", branch);
            browser.Fields[Rows(browser, "EscalationMatrix", "No_Of_Days")[i]] = days;
            browser.Fields[Rows(browser, "EscalationMatrix", "No_Of_Hours")[i]] = "4";
            browser.Fields[Rows(browser, "EscalationMatrix", "Email_ID")[i]] = "escalate@example.com";
        }
        await browser.Click("imgBtnSave");
        return browser;
    }

    [Fact]
    public async Task CategoryWithAnEscalationRowIsSavedAndShown()
    {
        // The typed name holds an apostrophe, e.g. "Category O'3f9a0c". The assertions expect it
        // stored and shown as "Category O3f9a0c", so the search uses the stripped form.
        string typed = "Category O'" + Tag(), name = typed.Replace("'", "");
        var browser = await CategoryWithRows(typed, "Head Office", "2");
        Assert.Contains("Record saved sucessfully!!", browser.Html);
        Assert.Equal(name, browser.Value("Product_Category"));
        browser = await Found("productcategorymaster.aspx", "Product Category", name);
        Assert.Equal(name, browser.Value("Product_Category"));
        Assert.Equal(browser.Option("BR_CODE", "Head Office"), browser.Value("BR_CODE"));
        Assert.Equal("2", browser.Value("No_Of_Days"));
        Assert.Equal("4", browser.Value("No_Of_Hours"));
        Assert.Equal("escalate@example.com", browser.Value("Email_ID"));
        // Saving the same typed name again is refused, so the duplicate check matches the stored
        // name although the apostrophe was dropped.
        browser = await CategoryWithRows(typed, "Head Office", "2");
        Assert.Contains("Product Category already Exists", browser.Html);
    }

    [Fact]
    public async Task BlankBranchOrDuplicateRowInTheMatrixIsRefused()
    {
        var browser = await CategoryWithRows("Category " + Tag(), null, "3");
        Assert.Contains("Branch can not be blank  at Row No 1", browser.Html);
        browser = await CategoryWithRows("Category " + Tag(), "Head Office", "2", 2);
        Assert.Contains("Row No. '2' already exists at row no 1", browser.Html);
    }

    /// <summary>A new product and a new client, on the client's products tab with that product saved once.</summary>
    private static async Task<Browser> ClientWithProduct(string product)
    {
        var browser = await Browser.LoggedIn(page: "productmaster.aspx");
        await browser.Click("imgBtnAdd");
        browser.Set("Product_Name", product);
        await browser.Click("imgBtnSave");
        await browser.Get("Admin/ClientMaster.aspx");
        await browser.Click("imgBtnAdd");
        browser.Set("Client_Name", "Client of " + product);
        browser.Set("Client_Code", Tag());
        // Next returns 100000000 to 999999998, so e.g. "9" + 123456789 gives the ten-digit
        // "9123456789".
        browser.Set("Mobile_No", "9" + Random.Shared.Next(100000000, 999999999));
        await browser.Click("imgBtnSave");
        Assert.Contains("Record saved sucessfully!!", browser.Html);
        await browser.Click("TabContainer1", "1");
        browser.Choose("Item_Name", product);
        browser.Set("Item_Quantity", "2");
        browser.Set("Sale_Date", "15/08/2024");
        browser.Set("AMC_upTo_Date", "14/08/2025");
        await browser.Click("btnSave");
        Assert.Contains("Product saved sucessfully.", browser.Html);
        return browser;
    }

    [Fact]
    public async Task ClientProductIsShownInItsGridAndDeleted()
    {
        string product = "Product " + Tag();
        var browser = await ClientWithProduct(product);
        // The grid row shows the product, a number column, quantity 2 and both dates in that
        // order.
        Assert.Matches(product + "</td><td>\\d+</td><td>2</td><td>15/08/2024</td><td>14/08/2025</td>", browser.Html);
        // The ordinary user opens the same client and follows the first postback target naming
        // gvItem, the row's edit link. Delete and save are both denied and the row stays.
        var user = await Found("ClientMaster.aspx", "Client Name", "Client of " + product, "user", "user123");
        await user.Click("TabContainer1", "1");
        await user.Click(Regex.Match(user.Html, @"__doPostBack\('([^']*gvItem[^']*)'").Groups[1].Value);
        await user.Click("btnDelete");
        Assert.Equal("Access Denied.", user.Text("lblError"));
        await user.Click("btnSave");
        Assert.Equal("Access Denied.", user.Text("lblError"));
        Assert.Contains(product + "</td>", user.Html);
        // The administrator's page still holds the grid, so its own edit link loads the row before
        // the delete removes it.
        await browser.Click(Regex.Match(browser.Html, @"__doPostBack\('([^']*gvItem[^']*)'").Groups[1].Value);
        Assert.Equal("15/08/2024", browser.Value("Sale_Date"));
        Assert.Equal("2", browser.Value("Item_Quantity"));
        await browser.Click("btnDelete");
        Assert.DoesNotContain(product + "</td>", browser.Html);
    }

    [Fact]
    public async Task SameClientProductOnTheSameSaleDateIsRefused()
    {
        string product = "Product " + Tag();
        var browser = await ClientWithProduct(product);
        // After cancel, the same product with the same sale date is entered again and refused as a
        // repeat.
        await browser.Click("btnCancel");
        browser.Choose("Item_Name", product);
        browser.Set("Sale_Date", "15/08/2024");
        await browser.Click("btnSave");
        Assert.Contains("Record already exist !", browser.Html);
    }
}
