public partial class Admin_NewComplaints
{
    protected global::System.Web.UI.WebControls.TextBox AMC_Date;
    protected global::System.Web.UI.WebControls.DropDownList BR_Code;
    protected global::System.Web.UI.WebControls.TextBox Client_Email;
    protected global::System.Web.UI.WebControls.TextBox Client_Name;
    protected global::System.Web.UI.WebControls.DropDownList Client_products;
    protected global::System.Web.UI.WebControls.TextBox Complain_Close_Date;
    protected global::System.Web.UI.WebControls.DropDownList Complain_Status;
    protected global::System.Web.UI.WebControls.DropDownList Complain_Type;
    protected global::System.Web.UI.WebControls.TextBox Complaint_Date;
    protected global::System.Web.UI.WebControls.TextBox Complaint_No;
    protected global::System.Web.UI.WebControls.TextBox Complaint_Remarks;
    protected global::System.Web.UI.WebControls.Label ErrorMessage;
    protected global::System.Web.UI.WebControls.GridView Grid1;
    protected global::System.Web.UI.WebControls.Label lblAddRight;
    protected global::System.Web.UI.WebControls.Label lblClientId;
    protected global::System.Web.UI.WebControls.Label lblComplainId;
    protected global::System.Web.UI.WebControls.Label lblDelRight;
    protected global::System.Web.UI.WebControls.Label lblEditRight;
    protected global::System.Web.UI.WebControls.Label lblMessage;
    protected global::System.Web.UI.WebControls.TextBox Log_Remarks;
    protected global::System.Web.UI.WebControls.DropDownList Log_Status;
    protected global::System.Web.UI.WebControls.TextBox Mobile_No;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl ShowError;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl ShowMessage;
}
