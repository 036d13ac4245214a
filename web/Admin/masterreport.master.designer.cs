public partial class ReportMasterPage
{
    protected System.Web.UI.HtmlControls.HtmlForm form1;

    protected System.Web.UI.ScriptManager ScriptManager1;

    protected AjaxControlToolkit.AlwaysVisibleControlExtender AlwaysVisibleControlExtender1;

    protected System.Web.UI.WebControls.Image Company_Logo;

    protected MenuControl_MenuControl Menu1;

    protected System.Web.UI.WebControls.Label lblPageName;

    protected System.Web.UI.WebControls.Panel Panel1;

    protected System.Web.UI.WebControls.ContentPlaceHolder ContentPlaceHolder1;
}
