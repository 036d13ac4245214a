/*
 * Builds Menu1 on each page load from Menu_Master rows: session user "1" sees every item flagged
 * for the menu, while any other user sees only items their Rights_Master rows mark open.
 */
using System;
using System.Data;

public class MenuControl_MenuControl : System.Web.UI.UserControl
{
    protected EO.Web.Menu Menu1;
    private DataTable dtTemp;
    private FunctionClass FunctionClassObj = new FunctionClass();

    protected void Page_Load(object sender, EventArgs e)
    {
        if (Convert.ToString(Session["UserId"]) == "1")
        {
            // Form_Url is returned already prefixed with "../Admin/", and the binding below uses
            // it unchanged.
            dtTemp = FunctionClassObj.GetData("SELECT Menu_Type,Menu_Name,'../Admin/'+Form_Url Form_Url FROM Menu_Master WHERE Show_In_Menu =1 ORDER BY Sub_Menu_Type,Order_No");
        }
        else
        {
            // Single quotes in the session value are doubled before it is embedded in the quoted
            // literal.
            dtTemp = FunctionClassObj.GetData("SELECT Menu_Type,Menu_Name ,'../Admin/'+Form_Url Form_Url FROM Rights_Master JOIN Menu_Master ON Rights_Master.Form_Id = Menu_Master.Form_Id WHERE Form_Open = 1 AND Show_In_Menu =1 AND User_Id = '" + Convert.ToString(Session["UserId"]).Replace("'", "''") + "' ORDER BY Sub_Menu_Type,Order_No");
        }

        Menu1.DataSource = dtTemp;
        Menu1.DataFields = "Menu_Type|Menu_Name";

        EO.Web.DataBinding DataBindings = new EO.Web.DataBinding();
        // Sets each menu item's NavigateUrl from its row's Form_Url column.
        DataBindings.DataField = "Form_Url";
        DataBindings.Property = "NavigateUrl";
        Menu1.EnableKeyboardNavigation = true;
        Menu1.Bindings.Add(DataBindings);
        Menu1.DataBind();
    }
}
