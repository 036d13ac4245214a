using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.IO;

public partial class ReportMasterPage : System.Web.UI.MasterPage
{
    FunctionClass functionClassObj = new FunctionClass();


    protected void Page_Load(object sender, EventArgs e)
    {
        {
            if (Session["UserId"] == null)
            {
                // Ends the response, so a visitor without a session gets the redirect and none of the page.
                Response.Redirect("~/LoginMessage.aspx");
            }
            if (Request.UserAgent != null && Request.UserAgent.IndexOf("AppleWebKit") > 0)
            {
                // Clearing the adapters for WebKit user agents makes those browsers get the
                // standard control rendering.
                Request.Browser.Adapters.Clear();
            }

            // used for set page name
            lblPageName.Text = functionClassObj.ExecuteScalarString("SELECT Menu_Name FROM Menu_Master WHERE Form_Url = '" + Path.GetFileName(HttpContext.Current.Request.Url.AbsolutePath).Replace("'", "''") + "'");
            // Title follows the menu name, so a page with no Menu_Master row for its file name
            // gets the lookup's result as its title.
            Page.Title = lblPageName.Text;
            // end page name

            // used for set company logo
            Company_Logo.ImageUrl = functionClassObj.ExecuteScalarString("SELECT TOP 1 Company_Logo FROM Company");
            // end set comnpany logo
        }
    }

    /// <summary>
    /// Content pages call this so a control inside an update panel does a full postback.
    /// </summary>
    public void registerpostback(Control trigger)
    {
        ScriptManager1.RegisterPostBackControl(trigger);
    }
}
