/*
 * Tests the stock-in voucher page. A new voucher gets a branch, a description and spare-part rows,
 * each row filled by posting its code so the page supplies rate and amount. The voucher is then
 * saved and reopened by searching its description. Assertions read rates and amounts from the grid
 * spans, the net amount field, and stock on hand straight from Stock_Master through
 * Browser.Stored. One test calls the page's completion method as JSON.
 */
using System.Text.RegularExpressions;

/// <summary>The stock-in page: vouchers of spare parts with their items grid, and the spare part code page method.</summary>
public class StockInTests
{
    // The form name of a column's control in grid row `row` (0-based).
    private static string Cell(Browser browser, int row, string column) =>
        browser.Fields.Keys.Single(k => k.EndsWith("$InItemStock$ctl" + (row + 2).ToString("00") + "$" + column));

    // The rate and amount shown in each grid row, in order.
    private static List<string> Amounts(Browser browser) =>
        Regex.Matches(browser.Html, @"<span id=""[^""]*_(?:Rate|Amount)_[^""]*"">([^<]*)</span>").Select(m => m.Groups[1].Value).ToList();

    /// <summary>
    /// Quantity and code are both set before the click on the code field. The postback that looks
    /// up the part therefore carries the quantity, and the row's amount can be worked out from it.
    /// </summary>
    private static async Task EnterPart(Browser browser, int row, string code, string quantity)
    {
        browser.Fields[Cell(browser, row, "Quantity")] = quantity;
        browser.Fields[Cell(browser, row, "Spare_Part_Code")] = code;
        await browser.Click(Cell(browser, row, "Spare_Part_Code"));
    }

    private static async Task<Browser> NewVoucher(string description)
    {
        var browser = await Browser.LoggedIn(page: "Stock_In_Master.aspx");
        await browser.Click("imgBtnAdd");
        // A new voucher starts dated today in dd/MM/yyyy form.
        Assert.Equal(DateTime.Now.ToString("dd/MM/yyyy"), browser.Value("Stock_In_Date"));
        browser.Choose("Br_Code", "Head Office");
        browser.Set("Desc", description);
        return browser;
    }

    private static async Task<Browser> Opened(string description)
    {
        var browser = await Browser.LoggedIn(page: "Stock_In_Master.aspx");
        await browser.Click("ImageButton1");
        browser.Choose("ddSearch", "Description");
        browser.Set("Search_Opr1", "=");
        browser.Set("txtSearch", description);
        await browser.Click("BtnSearch");
        // Confirms the search landed on the voucher with this description.
        Assert.Equal(description, browser.Value("Desc"));
        return browser;
    }

    [Fact]
    public async Task VoucherWithTwoSparePartsIsSaved()
    {
        string description = "Two parts " + Guid.NewGuid().ToString("N")[..6];
        var browser = await NewVoucher(description);
        await EnterPart(browser, 0, "SP1001", "2");
        Assert.Equal(new[] { "450", "900" }, Amounts(browser));
        await browser.Click("LinkButtonAddOtherCharges");
        await EnterPart(browser, 1, "SP1002", "3");
        // SP1001 at rate 450 times 2 gives 900, and SP1002 at 120 times 3 gives 360. Net_Amount
        // 1260 is their sum.
        Assert.Equal(new[] { "450", "900", "120", "360" }, Amounts(browser));
        Assert.Equal("1260", browser.Value("Net_Amount"));
        string today = browser.Value("Stock_In_Date");
        // 31/02 is no real date, so the save shows the database's conversion error in lblError.
        // The same form then saves once today's date is restored.
        browser.Set("Stock_In_Date", "31/02/2026");
        await browser.Click("imgBtnSave");
        Assert.Equal("Conversion failed when converting date and/or time from character string.", browser.Text("lblError"));
        browser.Set("Stock_In_Date", today);
        await browser.Click("imgBtnSave");
        Assert.Contains("Record saved sucessfully!!", browser.Html);
        browser = await Opened(description);
        Assert.Equal("SP1002", browser.Value(Cell(browser, 1, "Spare_Part_Code")));
        Assert.Equal("3", browser.Value(Cell(browser, 1, "Quantity")));
        Assert.Equal(new[] { "450", "900", "120", "360" }, Amounts(browser));
        Assert.Equal("1260", browser.Value("Net_Amount"));
    }

    [Fact]
    public async Task EditedQuantityIsSaved()
    {
        string description = "Edit qty " + Guid.NewGuid().ToString("N")[..6];
        var browser = await NewVoucher(description);
        await EnterPart(browser, 0, "SP2001", "2");
        await browser.Click("imgBtnSave");
        Assert.Contains("Record saved sucessfully!!", browser.Html);
        browser = await Opened(description);
        // Quantity 2 at a net of 2500 means a rate of 1250, so after the edit to 5 the row shows
        // 1250 and 6250.
        Assert.Equal("2500", browser.Value("Net_Amount"));
        browser.Fields[Cell(browser, 0, "Quantity")] = "5";
        await browser.Click("imgBtnSave");
        Assert.Contains("Record saved sucessfully!!", browser.Html);
        browser = await Opened(description);
        Assert.Equal("5", browser.Value(Cell(browser, 0, "Quantity")));
        Assert.Equal(new[] { "1250", "6250" }, Amounts(browser));
        Assert.Equal("6250", browser.Value("Net_Amount"));
    }

    [Fact]
    public async Task StockOnHandFollowsSavedRemovedDeletedAndMovedItems()
    {
        // Reads stock on hand of a part at branch 1. The test compares it with the count taken
        // before the voucher.
        static int Qoh(int part) => int.Parse(Browser.Stored("SELECT QOH FROM Stock_Master WHERE Br_Code = 1 AND Spare_Part_Id = " + part));
        string description = "Stock " + Guid.NewGuid().ToString("N")[..6];
        var browser = await NewVoucher(description);
        int units = Qoh(1), fans = Qoh(2);
        await EnterPart(browser, 0, "SP1001", "2");
        await browser.Click("LinkButtonAddOtherCharges");
        await EnterPart(browser, 1, "SP1002", "3");
        await browser.Click("imgBtnSave");
        Assert.Equal((units + 2, fans + 3), (Qoh(1), Qoh(2)));
        browser = await Opened(description);
        // ctl03 is the second row, so this removes the SP1002 line and only part 2's count falls
        // back.
        await browser.Click("InItemStock$ctl03$lnkRemove");
        await browser.Click("imgBtnSave");
        Assert.Equal((units + 2, fans), (Qoh(1), Qoh(2)));
        browser = await Opened(description);
        await browser.Click("imgBtnDelete");
        Assert.Contains("Record deleted successfully!!", browser.Html);
        // Deleting the voucher takes the remaining 2 of part 1 off again.
        Assert.Equal(units, Qoh(1));
        await browser.Get("Admin/BranchMaster.aspx");
        await browser.Click("imgBtnAdd");
        browser.Set("Branch_Name", "Branch of " + description);
        await browser.Click("imgBtnSave");
        browser = await NewVoucher(description + " moved");
        await EnterPart(browser, 0, "SP1001", "2");
        await browser.Click("imgBtnSave");
        browser = await Opened(description + " moved");
        browser.Choose("Br_Code", "Branch of " + description);
        // Moving the saved voucher to the new branch takes its 2 off branch 1, leaving part 1 at
        // its starting count.
        await browser.Click("imgBtnSave");
        Assert.Contains("Record saved sucessfully!!", browser.Html);
        Assert.Equal(units, Qoh(1));
    }

    [Fact]
    public async Task UnknownCodeIsReportedAndTheRowRefused()
    {
        var browser = await NewVoucher("Unknown " + Guid.NewGuid().ToString("N")[..6]);
        await EnterPart(browser, 0, "NOPE99", "1");
        Assert.Contains("Spare part does not exist NOPE99", browser.Html);
        // The unknown code is reported at once, and the save afterwards reports the row as having
        // no code.
        await browser.Click("imgBtnSave");
        Assert.Contains("Spare part code required.", browser.Html);
    }

    [Fact]
    public async Task SparePartTwiceIsRefused()
    {
        var browser = await NewVoucher("Twice " + Guid.NewGuid().ToString("N")[..6]);
        await EnterPart(browser, 0, "SP1001", "1");
        await browser.Click("LinkButtonAddOtherCharges");
        await EnterPart(browser, 1, "SP1001", "1");
        await browser.Click("imgBtnSave");
        // The same code in two rows is refused on save, and the message names the earlier row.
        Assert.Contains("Spare Part No. 'SP1001' already exists at row no 1", browser.Html);
    }

    [Fact]
    public async Task PageMethodCompletesSparePartCodes()
    {
        var browser = await Browser.LoggedIn(page: "Stock_In_Master.aspx");
        await browser.PostJson("Admin/Stock_In_Master.aspx/GetCompletionList", "{\"prefixText\":\"SP1\",\"count\":10,\"contextKey\":null}");
        // The page method's reply carries the list under "d". Prefix "SP1" returns both SP1 codes,
        // and "2001" still finds SP2001, so the text need not be at the start.
        Assert.Equal("{\"d\":[\"SP1001\",\"SP1002\"]}", browser.Html);
        await browser.PostJson("Admin/Stock_In_Master.aspx/GetCompletionList", "{\"prefixText\":\"2001\",\"count\":10,\"contextKey\":null}");
        Assert.Equal("{\"d\":[\"SP2001\"]}", browser.Html);
    }
}
