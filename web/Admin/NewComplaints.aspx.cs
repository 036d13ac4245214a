/*
 * Backs an admin page where staff register new customer complaints and edit existing ones. On
 * first load it fills the dropdowns from master tables. If the query string names a complaint, it
 * loads that complaint and its log history; otherwise it preselects the company's configured
 * starting status. Entering a mobile number looks up a matching client and narrows the product
 * list, and choosing a product fetches its AMC date. Saving validates, creates a client when the
 * number is unknown, inserts or updates the complaint, sends the configured SMS and email notices
 * and appends a log row. lblComplainId carries the complaint key across postbacks and decides
 * between insert and update.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.Profile;
using System.Web.Security;
using System.Data;

public partial class Admin_NewComplaints : MyDataPage
{
    /// <summary>
    /// Setup runs only on the first request; on postbacks the dropdowns and labels keep their
    /// state, so rebinding here would discard the user's selections.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!Page.IsPostBack)
        {
            // Passes the page's file name, with and without extension, and the session user id,
            // along with the three rights labels by reference so the check can set them.
            IsAuthenticatedUser(System.IO.Path.GetFileName(HttpContext.Current.Request.Url.AbsolutePath), System.IO.Path.GetFileNameWithoutExtension(HttpContext.Current.Request.Url.AbsolutePath), Convert.ToString(Session["UserId"]), ref lblAddRight, ref lblEditRight, ref lblDelRight);
            FunctionClassObj.BindDropDown(ref BR_Code, "SELECT BR_CODE,BRANCH_NAME FROM BRANCH ORDER BY 2");
            // Complain_Status and Log_Status are bound from the same master table, so a log
            // entry's status uses the same ids as the complaint's own status.
            FunctionClassObj.BindDropDown(ref Complain_Status, "SELECT Complain_Status_ID,Complain_Status FROM Complain_Status_MASTER ORDER BY 2");
            FunctionClassObj.BindDropDown(ref Log_Status, "SELECT Complain_Status_ID,Complain_Status FROM Complain_Status_MASTER ORDER BY 2");
            FunctionClassObj.BindDropDown(ref Complain_Type, "SELECT Complain_Type_ID,Complain_Type FROM Complain_Type_MASTER ORDER BY 2");
            // Request.QueryString lookups ignore case, so the "ComplainId" read below gets the
            // same value that is tested here.
            if (Request.QueryString["ComplainID"] != null && Request.QueryString["ComplainID"] != "")
            {
                lblComplainId.Text = Request.QueryString["ComplainId"];
                // GetLog and DisplayData both key their queries on lblComplainId, so it must be
                // set first.
                GetLog();
                DisplayData();
            }
            else
            {
                // A new complaint starts at whichever status id the Company table names as
                // New_Complain_Status.
                FunctionClassObj.SelectValue(ref Complain_Status, FunctionClassObj.ExecuteScalarString("SELECT TOP 1 New_Complain_Status FROM Company"));
            }
            Complaint_No.Focus();
        }
    }
    /// <summary>
    /// Matches the typed number against the mobile, alternate mobile and phone columns; when
    /// several clients match, only the first returned row is used.
    /// </summary>
    protected void Mobile_No_TextChanged(object sender, EventArgs e)
    {
        dtTemp = FunctionClassObj.GetData("SELECT Client_Id,Client_Name,Mobile_No,Email_ID,BR_Code FROM Client_Master WHERE Mobile_No='" + Mobile_No.Text.Trim().Replace("'", "''") + "' OR Alternate_Mobile_No='" + Mobile_No.Text.Trim().Replace("'", "''") + "' OR Phone_No='" + Mobile_No.Text.Trim().Replace("'", "''") + "'");
        if (dtTemp.Rows.Count > 0)
        {
            Client_Name.Text = dtTemp.Rows[0]["Client_Name"].ToString();
            Client_Email.Text = dtTemp.Rows[0]["Email_ID"].ToString();
            lblClientId.Text = dtTemp.Rows[0]["Client_Id"].ToString();
            FunctionClassObj.SelectValue(ref BR_Code, dtTemp.Rows[0]["Br_Code"].ToString());
            // Restricts the product list to products already linked to the found client, so a
            // complaint can only name one of them.
            FunctionClassObj.BindDropDown(ref Client_products, "SELECT CP.Product_ID,Product_Name FROM Client_Products CP JOIN Product_Master PM ON CP.Product_ID=PM.Product_ID WHERE Client_Id=" + dtTemp.Rows[0]["Client_Id"].ToString() + " ORDER BY 2");
            Client_products.Focus();
        }
        else
        {
            // With no client match, every product is offered and the client fields are blanked, so
            // SaveClient will create a new client on save.
            FunctionClassObj.BindDropDown(ref Client_products, "SELECT Product_ID,Product_Name FROM Product_Master ORDER BY 2");
            Client_Email.Text = Client_Name.Text = lblClientId.Text = "";
            Client_Name.Focus();
        }
    }
    /// <summary>
    /// Style 103 formats AMC_Upto_DATE as dd/mm/yyyy; an empty lblClientId matches no client row.
    /// </summary>
    protected void Client_products_SelectedIndexChanged(object sender, EventArgs e)
    {
        AMC_Date.Text = FunctionClassObj.ExecuteScalarString("SELECT CONVERT(VARCHAR,AMC_Upto_DATE,103) FROM Client_Products WHERE Product_Id=" + FunctionClassObj.StringToInt(Client_products.SelectedValue) + " AND Client_Id='" + lblClientId.Text.Replace("'", "''") + "'");
        AMC_Date.Focus();
    }
    private void CheckComplaint()
    {
        dtTemp = FunctionClassObj.GetData("SELECT Mobile_No FROM Complain_Master where (Close_Date IS NULL OR Close_Date='') AND Mobile_No='" + Mobile_No.Text.Replace("'", "''") + "'");
        if (dtTemp.Rows.Count > 0)
        {
        }
    }
    /// <summary>
    /// On save, either the complaint insert or the update runs first; notices are then sent from
    /// the saved form values, and a log row is always appended last.
    /// </summary>
    protected void btnSave_Click(object sender, EventArgs e)
    {
        if (SaveCheck())
        {
            // An empty lblComplainId means the form holds a complaint that has not been stored
            // yet.
            if (lblComplainId.Text == "")
            {
                // Runs before the insert because it may set lblClientId to a newly created client,
                // and the insert stores that id.
                SaveClient();

                // SCOPE_IDENTITY returns the new Complaint_ID, which is kept in lblComplainId so a
                // later save on this page updates the row instead of inserting again. The close
                // date value from ConvertMdyWithNull is spliced in without surrounding quotes.
                lblComplainId.Text = FunctionClassObj.ExecuteScalarString(" INSERT INTO Complain_Master (Complaint_No,Complaint_Date,Br_Code,Mobile_No,Client_Name,Product_Id,Complaint_Status,Complaint_Remarks,Client_Id,dt,Close_Date,Complaint_Type) VALUES ('" + Complaint_No.Text.Trim().Replace("'", "''") + "','" + FunctionClassObj.DateToMDY(Complaint_Date.Text.Trim().Replace("'", "''")) + "','" + BR_Code.SelectedValue.Replace("'", "''") + "','" + Mobile_No.Text.Trim().Replace("'", "''") + "','" + Client_Name.Text.Trim().Replace("'", "''") + "','" + Client_products.SelectedValue.Replace("'", "''") + "','" + Complain_Status.SelectedValue.Replace("'", "''") + "','" + Complaint_Remarks.Text.Trim().Replace("'", "''") + "','" + lblClientId.Text.Replace("'", "''") + "',GETDATE()," + FunctionClassObj.ConvertMdyWithNull(Complain_Close_Date.Text.Replace("'", "''")) + ",'" + Complain_Type.SelectedValue.Replace("'", "''") + "') SELECT SCOPE_IDENTITY()");
                AddUserLog("New Complain ID: " + lblComplainId.Text + " Added.");
                DisplayMessage("complain register sucessfully.");
            }
            else
            {
                // Rewrites every editable column of the complaint identified by lblComplainId.
                FunctionClassObj.ExecuteScalarString("UPDATE Complain_Master SET Complaint_No='" + Complaint_No.Text.Trim().Replace("'", "''") + "',Complaint_Date='" + FunctionClassObj.DateToMDY(Complaint_Date.Text.Trim().Replace("'", "''")) + "',BR_Code='" + BR_Code.SelectedValue.Replace("'", "''") + "',Mobile_No='" + Mobile_No.Text.Trim().Replace("'", "''") + "',Client_Name='" + Client_Name.Text.Trim().Replace("'", "''") + "',Product_Id='" + Client_products.SelectedValue.Replace("'", "''") + "',Complaint_Status='" + Complain_Status.SelectedValue.Replace("'", "''") + "',Complaint_Remarks='" + Complaint_Remarks.Text.Trim().Replace("'", "''") + "',Client_Id='" + lblClientId.Text.Replace("'", "''") + "',Close_Date=" + FunctionClassObj.ConvertMdyWithNull(Complain_Close_Date.Text.Replace("'", "''")) + ",Complaint_Type='" + Complain_Type.SelectedValue.Replace("'", "''") + "' WHERE Complaint_ID ='" + lblComplainId.Text.Replace("'", "''") + "'");
                AddUserLog(" Complain ID: " + lblComplainId.Text + " Edited.");
                DisplayMessage("complain edited sucessfully.");
            }
            SendSMS_Email();
            // Each save adds one log row with the chosen log status and remarks, so a complaint's
            // history grows by one entry per save.
            FunctionClassObj.ExecuteScalarString("INSERT INTO Complaint_log (Complaint_ID,Log_Date,Log_Status,Log_Remarks) VALUES('" + lblComplainId.Text.Replace("'", "''") + "',GETDATE(),'" + Log_Status.SelectedValue.Replace("'", "''") + "','" + Log_Remarks.Text.Trim().Replace("'", "''") + "')");
        }
    }
    /// <summary>
    /// Cancel and New both reset the form to a blank new complaint.
    /// </summary>
    protected void btncancel_Click(object sender, EventArgs e)
    {
        ClearData();
    }
    protected void btnSearch_Click(object sender, EventArgs e)
    {
        Response.Redirect("ComplaintSearch.aspx");
    }
    protected void btnNew_Click(object sender, EventArgs e)
    {
        ClearData();
    }
    /// <summary>
    /// Returns false and shows an error when either rule fails. An open complaint, one with a NULL
    /// or empty Close_Date, must not already exist for this client and product, other than the
    /// complaint being edited. The duplicate rule only blocks when a client id is set, so a brand
    /// new client always passes it.
    /// </summary>
    private bool SaveCheck()
    {
        if (FunctionClassObj.ExecuteScalar("SELECT COUNT(*) FROM Complain_Master WHERE Client_Id='" + lblClientId.Text.Replace("'", "''") + "' AND Product_Id='" + Client_products.SelectedValue.Replace("'", "''") + "' AND Complaint_Id<>'" + lblComplainId.Text.Replace("'", "''") + "' AND (Close_Date IS NULL OR Close_Date='')") > 0 && lblClientId.Text != "")
        {
            DisplayError("Already Register complaint against this product");
            return false;
        }
        // Example: if Final_Complain_Status is "5" and the user picks status 5 with a blank close
        // date, saving is refused. A value of 0 or a non-numeric value disables this rule.
        string strCloseStatus = FunctionClassObj.ExecuteScalarString("SELECT TOP 1 Final_Complain_Status FROM Company");
        if(FunctionClassObj.StringToInt(strCloseStatus) > 0 && strCloseStatus == Complain_Status.SelectedValue && Complain_Close_Date.Text =="")
        {
            DisplayError("Close date Required .");
            Complain_Close_Date.Focus();
            return false;
        }
        return true;
    }
    /// <summary>
    /// Creates a client only when no existing client has the typed number in any of the three
    /// number columns. The new client is linked to the selected product with quantity 1. When a
    /// client does match, lblClientId keeps the value set by Mobile_No_TextChanged.
    /// </summary>
    private void SaveClient()
    {
        if (FunctionClassObj.ExecuteScalar("SELECT COUNT(*) FROM Client_Master WHERE Mobile_No='" + Mobile_No.Text.Trim().Replace("'", "''") + "' OR Alternate_Mobile_No='" + Mobile_No.Text.Trim().Replace("'", "''") + "' OR Phone_No='" + Mobile_No.Text.Trim().Replace("'", "''") + "'") <= 0)
        {
            lblClientId.Text = FunctionClassObj.ExecuteScalarString("INSERT INTO Client_Master(Client_Name,Mobile_No,Br_Code,Email_ID) VALUES ('" + Client_Name.Text.Trim().Replace("'", "''") + "','" + Mobile_No.Text.Trim().Replace("'", "''") + "','" + BR_Code.SelectedValue.Replace("'", "''") + "','" + Client_Email.Text.Trim().Replace("'", "''") + "') SELECT SCOPE_IDENTITY()");
            FunctionClassObj.ExecuteScalarString("INSERT INTO Client_Products (Product_ID,Product_Quantity,Client_ID) VALUES ('" + Client_products.SelectedValue.Replace("'", "''") + "',1,'" + lblClientId.Text.Replace("'", "''") + "')");
        }
    }
    /// <summary>
    /// Empties the text fields and the complaint and client ids, so the next save inserts. Setting
    /// SelectedIndex to -1 clears the three dropdown selections. Complain_Status goes back to the
    /// company's starting status.
    /// </summary>
    private void ClearData()
    {
        Log_Remarks.Text = lblClientId.Text = lblComplainId.Text = Complain_Close_Date.Text = Complaint_Date.Text = Complaint_No.Text = Complaint_Remarks.Text = Mobile_No.Text = Client_Name.Text = "";
        BR_Code.SelectedIndex = Client_products.SelectedIndex = Log_Status.SelectedIndex = -1;
        FunctionClassObj.SelectValue(ref Complain_Status, FunctionClassObj.ExecuteScalarString("SELECT TOP 1 New_Complain_Status FROM Company"));
        // Rebinding with the now empty complaint id stops the grid from showing the previous
        // complaint's log entries.
        GetLog();
        Complaint_No.Focus();
    }
    private void GetLog()
    {
        // Joins the status master so the grid shows the status name under the column alias
        // Log_Status, oldest entry first.
        Grid1.DataSource = FunctionClassObj.GetData("SELECT Log_ID,Complaint_ID,Log_Date,Complain_Status Log_Status,Log_Remarks  FROM Complaint_log CL  JOIN Complain_Status_Master CSM ON CL.Log_Status=CSM.Complain_Status_Id WHERE Complaint_ID='" + lblComplainId.Text.Replace("'", "''") + "' ORDER BY Log_Date");
        Grid1.DataBind();
    }
    private void DisplayData()
    {
        // Client fields come from the joined Client_Master row rather than from the complaint row.
        // Because of the inner join, a complaint whose client id has no match loads nothing.
        dtTemp = FunctionClassObj.GetData("SELECT Complaint_Type,Complaint_No,Complaint_Date,Client_Master.Br_Code,Client_Master.Mobile_No,Client_Master.Client_Name,Product_Id,Complaint_Status,Complaint_Remarks,Close_Date,Client_Master.Client_ID,Client_Master.Email_Id FROM Complain_Master JOIN Client_Master ON Complain_Master.Client_Id = Client_Master.Client_ID WHERE Complaint_Id='" + lblComplainId.Text.Replace("'", "''") + "'");
        if (dtTemp.Rows.Count > 0)
        {
            Complaint_No.Text = dtTemp.Rows[0]["Complaint_No"].ToString();
            Complaint_Date.Text = FunctionClassObj.DateToMDYDate(dtTemp.Rows[0]["Complaint_Date"].ToString());
            Complain_Close_Date.Text = FunctionClassObj.DateToMDYDate(dtTemp.Rows[0]["Close_Date"].ToString());
            Mobile_No.Text = dtTemp.Rows[0]["Mobile_No"].ToString();
            Client_Name.Text = dtTemp.Rows[0]["Client_Name"].ToString();
            Complaint_Remarks.Text = dtTemp.Rows[0]["Complaint_Remarks"].ToString();
            lblClientId.Text = dtTemp.Rows[0]["Client_Id"].ToString();
            FunctionClassObj.SelectValue(ref BR_Code, dtTemp.Rows[0]["BR_Code"].ToString());
            FunctionClassObj.SelectValue(ref Complain_Status, dtTemp.Rows[0]["Complaint_Status"].ToString());
            // The product list must be rebound to this client's products before the stored product
            // can be selected in it.
            FunctionClassObj.BindDropDown(ref Client_products, "SELECT CP.Product_ID,Product_Name FROM Client_Products CP JOIN Product_Master PM ON CP.Product_ID=PM.Product_ID WHERE Client_Id=" + dtTemp.Rows[0]["Client_Id"].ToString() + " ORDER BY 2");
            FunctionClassObj.SelectValue(ref Client_products, dtTemp.Rows[0]["Product_Id"].ToString());
            FunctionClassObj.SelectValue(ref Complain_Type, dtTemp.Rows[0]["Complaint_Type"].ToString());
            // Computed after the product selection above, because it reads
            // Client_products.SelectedValue.
            AMC_Date.Text= FunctionClassObj.ExecuteScalarString("SELECT CONVERT(VARCHAR,AMC_Upto_DATE,103) FROM Client_Products WHERE Product_Id=" + FunctionClassObj.StringToInt(Client_products.SelectedValue) + " AND Client_Id='" + lblClientId.Text.Replace("'", "''") + "'");
            Client_Email.Text = dtTemp.Rows[0]["Email_ID"].ToString();
        }
    }
    /// <summary>
    /// Makes the error panel visible with the given text; the panel is not hidden again by anything
    /// in this page.
    /// </summary>
    public void DisplayError(string error)
    {
        ShowError.Visible = true;
        this.ErrorMessage.Text = error;
    }
    public void DisplayMessage(string message)
    {
        ShowMessage.Visible = true;
        lblMessage.Text = message;
    }
    /// <summary>
    /// Reads notification settings from the first Company row. Each channel runs only when its flag
    /// is true, its template id is above 0 and that template text is not empty. Placeholders use ##
    /// markers for SMS and @@ markers for email, and they are filled from the current form values.
    /// </summary>
    private void SendSMS_Email()
    {
        dtTemp = FunctionClassObj.GetData("SELECT TOP 1 Auto_SMS_Template,Auto_SMS_ON_Complaint,Auto_Email_Template,Auto_Email_ON_Complaint,Authentication_String,Company_EMailId,EMail_Password,EMail_Server,SMTP_Port,Enable_SSL FROM Company");
        if (dtTemp.Rows.Count > 0)
        {
            if (FunctionClassObj.StringToBool(dtTemp.Rows[0]["Auto_SMS_ON_Complaint"].ToString()) && FunctionClassObj.StringToInt(dtTemp.Rows[0]["Auto_SMS_Template"].ToString()) > 0)
            {
                string strTemplate = FunctionClassObj.ExecuteScalarString("SELECT SMS_Template FROM SMS_Template_Master WHERE Template_ID =" + FunctionClassObj.StringToInt(dtTemp.Rows[0]["Auto_SMS_Template"].ToString()));
                if (strTemplate.Length > 0)
                {
                    strTemplate = strTemplate.Replace("##Complaint_No##", Complaint_No.Text.Trim());
                    strTemplate = strTemplate.Replace("##Complaint_Date##", Complaint_Date.Text.Trim());
                    strTemplate = strTemplate.Replace("##Client_Name##", Client_Name.Text.Trim());
                    // SelectedItem.Text supplies the product and status display names rather than
                    // their ids.
                    strTemplate = strTemplate.Replace("##Client_products##", Client_products.SelectedItem.Text.Trim());
                    strTemplate = strTemplate.Replace("##AMC_Date##", AMC_Date.Text.Trim());
                    strTemplate = strTemplate.Replace("##Complaint_Status##", Complain_Status.SelectedItem.Text.Trim());
                    strTemplate = strTemplate.Replace("##Close_Date##", Complain_Close_Date.Text.Trim());
                    strTemplate = strTemplate.Replace("##Complaint_Remarks##", Complaint_Remarks.Text.Trim());
                    strTemplate = strTemplate.Replace("##Log_Remarks##", Log_Remarks.Text.Trim());
                    // The send status, the message text and the session user id are passed to
                    // generateSMSLog.
                    string status = FunctionClassObj.SendSMS(dtTemp.Rows[0]["Authentication_String"].ToString(), Mobile_No.Text, strTemplate);
                    FunctionClassObj.generateSMSLog(Mobile_No.Text, strTemplate, status, Session["UserId"].ToString());
                }
            }
            if (FunctionClassObj.StringToBool(dtTemp.Rows[0]["Auto_Email_ON_Complaint"].ToString()) && FunctionClassObj.StringToInt(dtTemp.Rows[0]["Auto_Email_Template"].ToString()) > 0)
            {
                string strTemplate = FunctionClassObj.ExecuteScalarString("SELECT Email_Template FROM Email_Template_Master WHERE Template_ID =" + FunctionClassObj.StringToInt(dtTemp.Rows[0]["Auto_Email_Template"].ToString()));
                if (strTemplate.Length > 0)
                {
                    strTemplate = strTemplate.Replace("@@Complaint_No@@", Complaint_No.Text.Trim());
                    strTemplate = strTemplate.Replace("@@Complaint_Date@@", Complaint_Date.Text.Trim());
                    strTemplate = strTemplate.Replace("@@Client_Name@@", Client_Name.Text.Trim());
                    strTemplate = strTemplate.Replace("@@Client_products@@", Client_products.SelectedItem.Text.Trim());
                    strTemplate = strTemplate.Replace("@@AMC_Date@@", AMC_Date.Text.Trim());
                    strTemplate = strTemplate.Replace("@@Complaint_Status@@", Complain_Status.SelectedItem.Text.Trim());
                    strTemplate = strTemplate.Replace("@@Close_Date@@", Complain_Close_Date.Text.Trim());
                    strTemplate = strTemplate.Replace("@@Complaint_Remarks@@", Complaint_Remarks.Text.Trim());
                    strTemplate = strTemplate.Replace("@@Log_Remarks@@", Log_Remarks.Text.Trim());
                    // The company address and password from the Company row are passed to SendMail
                    // together with the server, port and SSL flag, and the returned status goes to
                    // generateEMailLog.
                    string status = FunctionClassObj.SendMail("", dtTemp.Rows[0]["Company_EMailId"].ToString(), "NEW Complaint", strTemplate, dtTemp.Rows[0]["EMail_Server"].ToString(), true, dtTemp.Rows[0]["Company_EMailId"].ToString(), dtTemp.Rows[0]["EMail_Password"].ToString(), dtTemp.Rows[0]["SMTP_Port"].ToString(), FunctionClassObj.StringToBool(dtTemp.Rows[0]["Enable_SSL"].ToString()));
                    FunctionClassObj.generateEMailLog(dtTemp.Rows[0]["Company_EMailId"].ToString(), "", "NEW Complaint", strTemplate, status, Session["UserId"].ToString());
                }
            }
        }
    }
}
