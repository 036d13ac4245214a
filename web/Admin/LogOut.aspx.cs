/*
 * Signs the user out of forms authentication, clears and ends the session, then sends the browser
 * to the login page one folder up.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class Admin_LogOut : MyDataPage
{
    protected void Page_Load(object sender, EventArgs e)
    {

        try
        {
            
            FormsAuthentication.SignOut();

            Session["UserId"] = "";
            Session.Abandon();
            Session.RemoveAll();
            
        }
        catch
        {

        }
        finally
        {
            // Inside finally, so the redirect still happens when any sign-out or session step
            // above throws.
            Response.Redirect("../Login.aspx");
        }
        
    }
}
