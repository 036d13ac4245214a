/*
 * Runs a login form: Page_Load makes Enter submit the Login button and focuses the user name box.
 * AdminLogin_Click looks up an enabled user by name, gets the stored password back decrypted by
 * the query, and compares it with the typed password. A match stores the user id and name in
 * session, sets a forms-authentication cookie and redirects to the admin default page. Failed
 * logins and exceptions are shown through the ShowError panel.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Profile;

public class login : MyDataPage, IRequiresSessionState
{
    protected HtmlLink Link1;
    protected HtmlLink Link2;
    protected ScriptManager ScriptManager1;
    protected Image Company_Logo;
    protected Label LblCompanyName;
    protected Label ErrorMessage;
    protected HtmlGenericControl ShowError;
    protected TextBox UserName;
    protected RequiredFieldValidator RequiredFieldAdminUserName;
    protected AjaxControlToolkit.ValidatorCalloutExtender ValidatorCalloutExtender3;
    protected TextBox Password;
    protected RequiredFieldValidator RequiredFieldAdminPassword;
    protected AjaxControlToolkit.ValidatorCalloutExtender ValidatorCalloutExtender4;
    protected Label lblMessage1;
    protected Button Login;
    protected Button Cancel;
    protected UpdatePanel UpdatePanel1;
    protected HtmlForm form1;

    protected DefaultProfile Profile
    {
        get
        {
            return (DefaultProfile)Context.Profile;
        }
    }

    protected ASP.global_asax ApplicationInstance
    {
        get
        {
            return (ASP.global_asax)Context.ApplicationInstance;
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // Uses UniqueID so that pressing Enter anywhere in the form posts back through Login.
        this.Page.Form.DefaultButton = Login.UniqueID;
        UserName.Focus();
        if (!Page.IsPostBack)
        {
            Page.Title = " :: " + LblCompanyName.Text + " : Login :: Developed By Northwind Solutions";
        }
    }

    protected void AdminLogin_Click(object sender, EventArgs e)
    {
        try
        {
            // The name is trimmed and has single quotes stripped before going into the query; the
            // query converts the decrypted password to a string of up to 30 characters.
            dtTemp = FunctionClassObj.GetData("SELECT User_Id,CONVERT(Varchar(30),DECRYPTBYPASSPHRASE('PASSPHRASE_PLACEHOLDER',User_Pwd)) Password FROM User_Master WHERE Disabled_User = 0 AND User_Name = '" + UserName.Text.Trim().Replace("'", "") + "'");
            // An unknown or disabled user returns zero rows and gets the same message as a wrong
            // password.
            if (dtTemp.Rows.Count > 0)
            {
                // Only the first row is checked, with an exact, case-sensitive, untrimmed
                // comparison.
                if (dtTemp.Rows[0]["Password"].ToString() != Password.Text) { DisplayMessage("Invalid User Name or Password !!"); return; }

                Session["UserId"] = dtTemp.Rows[0]["User_Id"].ToString();
                Session["UserName"] = UserName.Text.Trim().Replace("'", "");
                // Passing false makes the authentication cookie non-persistent.
                FormsAuthentication.RedirectFromLoginPage(UserName.Text.Trim().Replace("'", ""), false);
                // Passing false lets the page finish its lifecycle instead of ending the response
                // here.
                Response.Redirect("~/Admin/Default.aspx", false);
            }
            else DisplayMessage("Invalid User Name or Password !!");
        }
        catch (Exception ex)
        {
            ShowError.Visible = true;
            ErrorMessage.Text = "Error : " + ex.Message;
        }
    }

    protected void DisplayMessage(string msg)
    {
        ShowError.Visible = true;
        ErrorMessage.Text = msg;
    }
}
