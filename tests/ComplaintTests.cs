/*
 * Exercises complaints end to end through the pages: registering and editing, the refusals for a
 * duplicate open complaint and for a missing close date, SMS and e-mail notification, search
 * filters and engineer assignment. Helpers build their own data first, a new product or master
 * record named with a random tag and a random mobile number, so tests find only their own rows in
 * shared data. Register and Search each log in afresh and return the browser on the page the save
 * or search returned. The notification test switches company settings on and restores them in a
 * finally block.
 */
using System.Text.RegularExpressions;

/// <summary>Complaints: register, edit, refusals, notification, search and engineer assignment.</summary>
public class ComplaintTests
{
    /// <summary>
    /// Six hex characters of a new GUID, used to give names and complaint numbers unlikely to clash
    /// between runs.
    /// </summary>
    private static string Tag() => Guid.NewGuid().ToString("N")[..6];
    /// <summary>
    /// Always ten digits: "9" followed by a number from 100000000 up to 999999998.
    /// </summary>
    private static string Mobile() => "9" + Random.Shared.Next(100000000, 999999999);

    /// <summary>Adds a record on a master page (product, engineer, SMS template) with the fields given.</summary>
    private static async Task Master(string page, params string[] fields)
    {
        var browser = await Browser.LoggedIn(page: page);
        await browser.Click("imgBtnAdd");
        // Fields come as ID and value pairs; the branch is a select and is chosen by its visible
        // text, any other field is set directly.
        for (int i = 0; i < fields.Length; i += 2)
            if (fields[i] == "BR_Code") browser.Choose(fields[i], fields[i + 1]); else browser.Set(fields[i], fields[i + 1]);
        await browser.Click("imgBtnSave");
        Assert.Contains("Record saved sucessfully!!", browser.Html);
    }

    private static async Task<string> Product()
    {
        string name = "Product " + Tag();
        await Master("productmaster.aspx", "Product_Name", name);
        return name;
    }

    private static async Task<Browser> Register(string mobile, string product, string no, string date, string status = "Open", string close = "")
    {
        var browser = await Browser.LoggedIn(page: "NewComplaints.aspx");
        browser.Set("Mobile_No", mobile);
        // Posting back on the mobile number lets the page fill in a known client before the rest
        // of the form is set.
        await browser.Click("Mobile_No");
        // The name is only set for a number the site did not recognise, so a known client keeps
        // the name it was stored with.
        if (browser.Value("Client_Name") == "")
            browser.Set("Client_Name", "Client " + no);
        browser.Set("Complaint_No", no);
        // Dates are written day first, e.g. "13/06/2031" is 13 June.
        browser.Set("Complaint_Date", date);
        browser.Choose("BR_Code", "Head Office");
        browser.Choose("Client_products", product);
        browser.Choose("Complain_Status", status);
        browser.Set("Complain_Close_Date", close);
        browser.Choose("Log_Status", "Open");
        browser.Set("Log_Remarks", "log " + no);
        await browser.Click("btnSave");
        return browser;
    }

    private static async Task<Browser> Search(params string[] fields)
    {
        var browser = await Browser.LoggedIn(page: "ComplaintSearch.aspx");
        for (int i = 0; i < fields.Length; i += 2)
            if (fields[i] == "Complain_Status") browser.Choose(fields[i], fields[i + 1]); else browser.Set(fields[i], fields[i + 1]);
        await browser.Click("btnSearch");
        return browser;
    }

    [Fact]
    public async Task RegisterForANewNumberThenForTheKnownNumber()
    {
        string product = await Product(), mobile = Mobile(), no = "N" + Tag();
        var browser = await Register(mobile, product, no, "01/05/2030", "Closed", "02/05/2030");
        Assert.Contains("complain register sucessfully.", browser.Html);
        await browser.Click("btnNew");
        Assert.Equal("", browser.Value("Complaint_No"));
        browser.Set("Mobile_No", mobile);
        await browser.Click("Mobile_No");
        Assert.Equal("Client " + no, browser.Value("Client_Name"));
        // Looking up the known number restores the branch chosen at the first registration.
        Assert.Equal("1", browser.Value("BR_Code"));
        // Option throws when the product is missing, so this checks the new product is offered for
        // the known client.
        browser.Option("Client_products", product);
        browser = await Register(mobile, product, no + "b", "03/05/2030");
        Assert.Contains("complain register sucessfully.", browser.Html);
        await browser.Click("btnSearch");
        // The search button leads to the complaint search page.
        Assert.EndsWith("/Admin/ComplaintSearch.aspx", browser.Url.AbsolutePath);
    }

    [Fact]
    public async Task EditThroughComplainIdShowsTheComplaintAndItsLog()
    {
        string product = await Product(), mobile = Mobile(), no = "E" + Tag();
        await Register(mobile, product, no, "04/05/2030");
        var browser = await Search("Mobile_No", mobile);
        // The search result links to the edit page with the complaint's ID, which is taken from
        // the first such link.
        string id = Regex.Match(browser.Html, @"NewComplaints\.aspx\?ComplainID=(\d+)").Groups[1].Value;
        await browser.Get("Admin/NewComplaints.aspx?ComplainID=" + id);
        Assert.Equal(no, browser.Value("Complaint_No"));
        Assert.Equal("04/05/2030", browser.Value("Complaint_Date"));
        Assert.Contains("log " + no, browser.Html);
        browser.Set("Complaint_Remarks", "fixed " + no);
        browser.Choose("Log_Status", "Closed");
        browser.Set("Log_Remarks", "visit " + no);
        await browser.Click("btnSave");
        Assert.Contains("complain edited sucessfully.", browser.Html);
        await browser.Get("Admin/NewComplaints.aspx?ComplainID=" + id);
        // The text area value is trimmed before comparing the saved remarks.
        Assert.Equal("fixed " + no, browser.Value("Complaint_Remarks").Trim());
        Assert.Contains("visit " + no, browser.Html);
    }

    [Fact]
    public async Task SecondOpenComplaintOnTheSameProductIsRefused()
    {
        string product = await Product(), mobile = Mobile();
        await Register(mobile, product, "R" + Tag(), "05/05/2030");
        // Same mobile and product while the first complaint is still open, so the second save is
        // refused.
        var browser = await Register(mobile, product, "R" + Tag(), "05/05/2030");
        Assert.Contains("Already Register complaint against this product", browser.Html);
    }

    [Fact]
    public async Task FinalStatusWithoutCloseDateIsRefused()
    {
        // Status "Closed" with the default empty close date triggers the close date check.
        var browser = await Register(Mobile(), await Product(), "F" + Tag(), "06/05/2030", "Closed");
        Assert.Contains("Close date Required .", browser.Html);
    }

    private static async Task<Browser> CompanySetup(bool sms, string smsTemplate, bool mail, string mailTemplate)
    {
        var browser = await Browser.LoggedIn(page: "CompanySetup.aspx");
        // A second browser loads the page before the save, so it keeps the previous settings for
        // the caller to restore.
        var old = await Browser.LoggedIn(page: "CompanySetup.aspx");
        foreach (var (id, on) in new[] { ("Auto_SMS_ON_Complaint", sms), ("Auto_Email_On_Complaint", mail) })
            if (on) browser.Set(id, "on"); else browser.Fields.Remove(browser.Name(id));
        browser.Set("Auto_SMS_Template", smsTemplate);
        browser.Set("Auto_Email_Template", mailTemplate);
        browser.Set("SMTP_Port", Environment.GetEnvironmentVariable("MAIL_PORT") ?? "2525");
        await browser.Click("imgBtnSave");
        Assert.Contains("Record Updated Sucessfully.", browser.Html);
        return old;
    }

    [Fact]
    public async Task SavedComplaintIsSentBySmsAndEMail()
    {
        string tag = Tag(), no = "S" + tag, mobile = Mobile(), product = await Product();
        await Master("SMS_Template_Master.aspx", "Template_Name", "Sms " + tag, "SMS_Template", "Complaint ##Complaint_No## for ##Client_Name##");
        var setup = await Browser.LoggedIn(page: "CompanySetup.aspx");
        // The option values are looked up by text on a separate page load, because CompanySetup
        // takes the values to post.
        var old = await CompanySetup(true, setup.Option("Auto_SMS_Template", "Sms " + tag), true, setup.Option("Auto_Email_Template", "New Complaint"));
        try
        {
            Assert.Contains("complain register sucessfully.", (await Register(mobile, product, no, "07/05/2030")).Html);
        }
        finally
        {
            // Restores the earlier switches and templates even when the registration fails; a
            // switch that was on had a posted value on the old page.
            await CompanySetup(old.Value("Auto_SMS_ON_Complaint") != null, old.Value("Auto_SMS_Template"), old.Value("Auto_Email_On_Complaint") != null, old.Value("Auto_Email_Template"));
        }
        // Every captured file in MAIL_DIR is read, as the SMS and the e-mail both arrive there.
        var sent = Directory.GetFiles(Environment.GetEnvironmentVariable("MAIL_DIR")).Select(File.ReadAllText).ToList();
        // The SMS carries the stored authentication string as its key, and its text is the
        // template filled in with the complaint number and client name.
        Assert.Contains(sent, m => m.Contains("To: " + mobile) && m.Contains("Key: " + old.Value("Authentication_String")) && m.Contains("Complaint " + no + " for Client " + no));
        Assert.Contains(sent, m => m.Contains("Subject: NEW Complaint") && m.Contains("Dear Client " + no + ", your complaint no. " + no + " dated 07/05/2030 for " + product));
    }

    [Fact]
    public async Task SearchByDateRangeMobileAndStatus()
    {
        string product = await Product(), open = "O" + Tag(), closed = "C" + Tag(), mobile = Mobile();
        // The open complaint uses a different mobile, so the mobile search below can tell the two
        // apart.
        await Register(Mobile(), product, open, "10/06/2031");
        await Register(mobile, product, closed, "12/06/2031", "Closed", "13/06/2031");
        // From 09/06 to 11/06 covers the complaint of 10/06 only.
        var browser = await Search("Complaint_Date_From", "09/06/2031", "Complaint_Date_To", "11/06/2031");
        Assert.Contains(open, browser.Html);
        Assert.DoesNotContain(closed, browser.Html);
        browser = await Search("Mobile_No", mobile);
        Assert.Contains(closed, browser.Html);
        Assert.DoesNotContain(open, browser.Html);
        // The range up to 12/06 covers both complaints, and the status filter keeps only the
        // closed one.
        browser = await Search("Complaint_Date_From", "09/06/2031", "Complaint_Date_To", "12/06/2031", "Complain_Status", "Closed");
        Assert.Contains(closed, browser.Html);
        Assert.DoesNotContain(open, browser.Html);
        // A number starting with 0 never comes from Mobile, so this search matches nothing.
        browser = await Search("Mobile_No", "0" + Tag());
        Assert.Contains("No Record found.", browser.Html);
    }

    [Fact]
    public async Task AssignAnEngineerAndFindItWithTheAssignedFilter()
    {
        string engineer = "Engineer " + Tag(), mobile = Mobile();
        await Master("engineermaster.aspx", "Engineer_Name", engineer, "BR_Code", "Head Office");
        await Register(mobile, await Product(), "A" + Tag(), "08/05/2030");
        var browser = await Search("Mobile_No", mobile, "RbCompAssignOrNot", "Unassigned");
        browser.Choose("Engineer_Id", engineer);
        await browser.Click("btnAssign");
        // After assignment the page shows the complaint as assigned.
        Assert.Contains("value=\"Assigned\"", browser.Html);
        browser = await Search("Mobile_No", mobile, "RbCompAssignOrNot", "Assigned");
        // Under the assigned filter the engineer list shows the chosen engineer selected for this
        // complaint.
        Assert.Equal(browser.Option("Engineer_Id", engineer), browser.Value("Engineer_Id"));
        browser = await Search("Mobile_No", mobile, "RbCompAssignOrNot", "Unassigned");
        Assert.Contains("No Record found.", browser.Html);
    }
}
