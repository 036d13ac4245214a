/*
 * Shows the admin home page's logo, reading its image URL from the COMPANY table on the first
 * request only.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.Common;
public partial class Admin_Home : MyDataPage
{
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            // ExecuteScalarString gives the first row's value, or an empty URL when the table is
            // empty or the column null.
            HomePageImage.ImageUrl = FunctionClassObj.ExecuteScalarString("SELECT HOME_PAGE_LOGO FROM COMPANY");
        }
    }
}
