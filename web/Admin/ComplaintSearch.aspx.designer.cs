public partial class Admin_ComplaintSearch
{
    protected global::System.Web.UI.WebControls.TextBox Complaint_Date_From;
    protected global::AjaxControlToolkit.CalendarExtender Complaint_Date_From_CalendarExtender;
    protected global::System.Web.UI.WebControls.TextBox Complaint_Date_To;
    protected global::AjaxControlToolkit.CalendarExtender Complaint_Date_To_CalendarExtender;
    protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
    protected global::AjaxControlToolkit.ValidatorCalloutExtender RequiredFieldValidator2_ValidatorCalloutExtender;
    protected global::System.Web.UI.WebControls.DropDownList BR_Code;
    protected global::System.Web.UI.WebControls.TextBox Complain_Close_Date;
    protected global::AjaxControlToolkit.CalendarExtender CalendarExtender1;
    protected global::System.Web.UI.WebControls.TextBox Complain_Close_To;
    protected global::AjaxControlToolkit.CalendarExtender Complain_Close_To_CalendarExtender;
    protected global::System.Web.UI.WebControls.DropDownList Complain_Status;
    protected global::System.Web.UI.WebControls.TextBox Complaint_No;
    protected global::System.Web.UI.WebControls.TextBox Mobile_No;
    protected global::System.Web.UI.WebControls.DropDownList Client_products;
    protected global::System.Web.UI.WebControls.DropDownList Complain_Type;
    protected global::System.Web.UI.WebControls.Label lblNo_Of_record;
    protected global::System.Web.UI.WebControls.RadioButtonList RbCompAssignOrNot;
    protected global::System.Web.UI.WebControls.RadioButtonList RbComplaintType;
    protected global::System.Web.UI.WebControls.Button btnSearch;
    protected global::System.Web.UI.WebControls.GridView GridView1;
    protected global::System.Web.UI.WebControls.Label lblMsg;
    protected global::System.Web.UI.WebControls.Label lblCurrentPosition;
    protected global::System.Web.UI.WebControls.Label lblRowId;
    protected global::System.Web.UI.WebControls.Label lblMode;
    protected global::System.Web.UI.WebControls.Label lblAddRight;
    protected global::System.Web.UI.WebControls.Label lblEditRight;
    protected global::System.Web.UI.WebControls.Label lblDelRight;
}
