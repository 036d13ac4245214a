/*
 * Admin page that lists branch names keyed by branch code, shows the user log in a grid, and
 * writes a fixed string when the second tab is clicked.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class Admin_Test : MyDataPage
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // Bound on the first request only, so a selection made before a postback is kept.
        if (!IsPostBack)
        {
            ListBox1.DataSource = FunctionClassObj.GetData("SELECT BR_CODE,BRANCH_NAME FROM BRANCH");
            ListBox1.DataTextField = "BRANCH_NAME";
            ListBox1.DataValueField = "BR_CODE";
            ListBox1.DataBind();
        }

        // Rebound on every request, postbacks included, so the grid shows the log rows current at
        // that request.
        Grid1.DataSource = FunctionClassObj.GetData("select * from user_log");
        Grid1.DataBind();
    }
    protected void TabStrip1_ItemClick(object sender, EO.Web.NavigationItemEventArgs e)
    {
        // The index is zero-based, so 1 is the second tab.
        if (TabStrip1.SelectedIndex == 1)    
        {
            Response.Write("lorrotro");
        }

    }
}
