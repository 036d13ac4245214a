public partial class Master_ProductMaster
{
    protected global::System.Web.UI.WebControls.TextBox AMC_Rate;
    protected global::System.Web.UI.WebControls.DropDownList ddSearch;
    protected global::System.Web.UI.WebControls.DropDownList ddSearch1;
    protected global::System.Web.UI.WebControls.DataGrid dgvSearchGrid;
    protected global::System.Web.UI.WebControls.FileUpload FileUpload1;
    protected global::System.Web.UI.WebControls.ImageButton imgBtnAdd;
    protected global::System.Web.UI.WebControls.ImageButton imgBtnCancel;
    protected global::System.Web.UI.WebControls.ImageButton imgBtnDelete;
    protected global::System.Web.UI.WebControls.ImageButton imgBtnFirst;
    protected global::System.Web.UI.WebControls.ImageButton imgBtnLast;
    protected global::System.Web.UI.WebControls.ImageButton imgBtnNext;
    protected global::System.Web.UI.WebControls.ImageButton imgBtnPrevious;
    protected global::System.Web.UI.WebControls.ImageButton imgBtnSave;
    protected global::System.Web.UI.WebControls.Label lblAddRight;
    protected global::System.Web.UI.WebControls.Label lblCurrentPosition;
    protected global::System.Web.UI.WebControls.Label lblDelRight;
    protected global::System.Web.UI.WebControls.Label lblEditRight;
    protected global::System.Web.UI.WebControls.Label lblMode;
    protected global::System.Web.UI.WebControls.Label lblRowId;
    protected global::System.Web.UI.WebControls.Label lblUniqueId;
    protected global::System.Web.UI.WebControls.LinkButton lnkCancel;
    protected global::System.Web.UI.WebControls.LinkButton lnkDelete;
    protected global::System.Web.UI.WebControls.LinkButton lnkFirst;
    protected global::System.Web.UI.WebControls.LinkButton lnkLast;
    protected global::System.Web.UI.WebControls.LinkButton lnkNew;
    protected global::System.Web.UI.WebControls.LinkButton lnkNext;
    protected global::System.Web.UI.WebControls.LinkButton lnkPrevious;
    protected global::System.Web.UI.WebControls.LinkButton lnkSave;
    protected global::System.Web.UI.WebControls.LinkButton lnkSearch;
    protected global::System.Web.UI.WebControls.Panel Panel2;
    protected global::System.Web.UI.WebControls.Panel PnlIMage;
    protected global::System.Web.UI.WebControls.Panel PnlText;
    protected global::System.Web.UI.WebControls.ImageButton printExcel;
    protected global::System.Web.UI.WebControls.ImageButton printWord;
    protected global::System.Web.UI.WebControls.DropDownList Product_Category;
    protected global::System.Web.UI.WebControls.TextBox Product_Desc;
    protected global::System.Web.UI.WebControls.Image Product_Image;
    protected global::System.Web.UI.WebControls.TextBox Product_Name;
    protected global::System.Web.UI.WebControls.RadioButtonList RadioButtonList1;
    protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
    protected global::System.Web.UI.WebControls.DropDownList Search_Opr1;
    protected global::System.Web.UI.WebControls.DropDownList Search_Opr2;
    protected global::AjaxControlToolkit.TabContainer TabContainer1;
    protected global::System.Web.UI.WebControls.Label Tool_Bar_Option;
    protected global::System.Web.UI.WebControls.TextBox txtSearch;
    protected global::System.Web.UI.WebControls.TextBox txtSearch1;

    public new Administrator_MasterPage Master
    {
        get
        {
            return (Administrator_MasterPage)base.Master;
        }
    }
}
