/*
 * Lets an administrator view and edit the single company settings record: the company details, the
 * mail and SMS settings, the default complaint statuses and two logo images. On the first request,
 * Page_Load binds the four lookup drop-downs and then DisplayCompanyData fills every control from
 * the first row of Company. Both save buttons call Save, which restores the stored mail password
 * when the box is left blank and then runs SaveCheck. Only if that check passes does it write the
 * row, store any uploaded logos, log the change and reload the form. The "old" text boxes carry
 * the loaded mail values across the postback so that SaveCheck can tell whether the mail settings
 * were edited.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Profile;

public class Admin_CompanySetup : MyDataPage, System.Web.SessionState.IRequiresSessionState
{
    protected global::System.Web.UI.WebControls.ImageButton imgBtnSave;
    protected global::System.Web.UI.WebControls.ImageButton imgBtnCancel;
    protected global::System.Web.UI.WebControls.Panel PnlImage;
    protected global::System.Web.UI.WebControls.LinkButton lnkSave;
    protected global::System.Web.UI.WebControls.LinkButton lnkCancel;
    protected global::System.Web.UI.WebControls.Panel PnlText;
    /// <summary>
    /// Holds the key of the loaded Company row, and Save uses it as the target of its UPDATE.
    /// </summary>
    protected global::System.Web.UI.WebControls.Label lblCompanyId;
    protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidatorcompany;
    protected global::System.Web.UI.WebControls.TextBox txtCompanyName;
    protected global::System.Web.UI.WebControls.Image CompanyLogo;
    protected global::System.Web.UI.WebControls.FileUpload FileUploadLogo;
    protected global::System.Web.UI.WebControls.Image Home_Page_Logo;
    protected global::System.Web.UI.WebControls.FileUpload FileHomePageLogo;
    protected global::System.Web.UI.WebControls.Label Label2;
    protected global::System.Web.UI.WebControls.Label lblTool_Bar_Option;
    protected global::AjaxControlToolkit.ValidatorCalloutExtender ValidatorCalloutExtender13;
    protected global::AjaxControlToolkit.TabPanel TabPanel1;
    protected global::System.Web.UI.WebControls.TextBox txtaddress1;
    protected global::System.Web.UI.WebControls.TextBox txtwebsite;
    protected global::System.Web.UI.WebControls.TextBox txtdescription;
    protected global::System.Web.UI.WebControls.Label Label1;
    protected global::AjaxControlToolkit.TabPanel TabPanel2;
    protected global::System.Web.UI.WebControls.TextBox txtEmailId;
    protected global::System.Web.UI.WebControls.TextBox txtPassword;
    protected global::System.Web.UI.WebControls.TextBox txtEmailPassword;
    protected global::System.Web.UI.WebControls.TextBox txtEmailServer;
    /// <summary>
    /// Along with txtOldEMailId and OldSMTP_Port, this holds the value as loaded, so an edit can be
    /// detected by comparing it with the editable box.
    /// </summary>
    protected global::System.Web.UI.WebControls.TextBox txtoldEmailServer;
    protected global::System.Web.UI.WebControls.TextBox SMTP_Port;
    protected global::System.Web.UI.WebControls.CheckBox Enable_SSL;
    protected global::System.Web.UI.WebControls.TextBox OldSMTP_Port;
    protected global::System.Web.UI.WebControls.CheckBox Auto_Email_On_Complaint;
    protected global::System.Web.UI.WebControls.DropDownList Auto_Email_Template;
    protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator4;
    protected global::AjaxControlToolkit.ValidatorCalloutExtender ValidatorCalloutExtender14;
    protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator3;
    protected global::AjaxControlToolkit.ValidatorCalloutExtender ValidatorCalloutExtender15;
    protected global::System.Web.UI.WebControls.TextBox txtOldEMailId;
    protected global::System.Web.UI.WebControls.Label lblCurrentPosition;
    protected global::System.Web.UI.WebControls.Label lblRowId;
    protected global::System.Web.UI.WebControls.Label lblMode;
    /// <summary>
    /// These three labels are passed by reference to IsAuthenticatedUser, which receives them to
    /// hold the page rights.
    /// </summary>
    protected global::System.Web.UI.WebControls.Label lblAddRight;
    protected global::System.Web.UI.WebControls.Label lblEditRight;
    protected global::System.Web.UI.WebControls.Label lblDelRight;
    protected global::AjaxControlToolkit.TabPanel TabPanel4;
    protected global::System.Web.UI.WebControls.TextBox Authentication_String;
    protected global::System.Web.UI.WebControls.CheckBox Auto_SMS_ON_Complaint;
    protected global::System.Web.UI.WebControls.DropDownList Auto_SMS_Template;
    protected global::AjaxControlToolkit.TabPanel TabPanel5;
    protected global::System.Web.UI.WebControls.DropDownList New_Complain_Status;
    protected global::System.Web.UI.WebControls.DropDownList Final_Complain_Status;
    protected global::System.Web.UI.WebControls.TextBox No_Of_Records;
    protected global::AjaxControlToolkit.TabPanel TabPanel3;
    protected global::AjaxControlToolkit.TabContainer TabContainer1;
    protected global::System.Web.UI.UpdatePanel UpdatePanel1;
    protected global::System.Web.UI.UpdateProgress UpdateProgress1;

    protected global::System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return ((global::System.Web.Profile.DefaultProfile)(Context.Profile));
        }
    }

    protected global::ASP.global_asax ApplicationInstance
    {
        get
        {
            return ((global::ASP.global_asax)(Context.ApplicationInstance));
        }
    }

    /// <summary>
    /// Hides the base Master with a typed cast so that DisplayError, DisplayMessage and
    /// registerpostback can be called; the cast throws InvalidCastException if the page runs under
    /// another master type.
    /// </summary>
    public new global::Administrator_MasterPage Master
    {
        get
        {
            return ((global::Administrator_MasterPage)(base.Master));
        }
    }

    #region Methods

    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            if (!IsPostBack)
            {
                // The page is named by its request path, so "/Admin/CompanySetup.aspx" gives
                // "CompanySetup.aspx" and "CompanySetup".
                IsAuthenticatedUser(System.IO.Path.GetFileName(System.Web.HttpContext.Current.Request.Url.AbsolutePath), System.IO.Path.GetFileNameWithoutExtension(System.Web.HttpContext.Current.Request.Url.AbsolutePath), Convert.ToString(Session["UserId"]), ref lblAddRight, ref lblEditRight, ref lblDelRight);
                // The drop-downs are bound before DisplayCompanyData because its SelectValue calls
                // can only pick values among items that are already present.
                FunctionClassObj.BindDropDown(ref New_Complain_Status, "SELECT Complain_Status_ID,Complain_Status FROM Complain_Status_Master ORDER BY 2");
                FunctionClassObj.BindDropDown(ref Final_Complain_Status, "SELECT Complain_Status_ID,Complain_Status FROM Complain_Status_Master ORDER BY 2");
                FunctionClassObj.BindDropDown(ref Auto_Email_Template, "SELECT Template_ID,Template_Name FROM Email_Template_Master ORDER BY 2");
                FunctionClassObj.BindDropDown(ref Auto_SMS_Template, "SELECT Template_ID,Template_Name FROM SMS_Template_Master ORDER BY 2");
                DisplayCompanyData();
            }

        }
        catch (Exception ex)
        {
            Master.DisplayError(ex.Message);
        }
        // This sits outside the try and outside the IsPostBack test, so it runs on every request,
        // even when loading fails.
        Master.registerpostback(imgBtnSave);
    }
    /// <summary>
    /// Cancel also calls this to discard the edits, but the drop-downs are not rebound, so their
    /// items from the first load are kept.
    /// </summary>
    public void DisplayCompanyData()
    {
        dtTemp = FunctionClassObj.GetData("SELECT * FROM Company");
        // If the table is empty, every control keeps its current content.
        if (dtTemp.Rows.Count > 0)
        {
            lblCompanyId.Text = dtTemp.Rows[0]["Company_Id"].ToString();
            txtCompanyName.Text = dtTemp.Rows[0]["Company_Name"].ToString();
            txtaddress1.Text = dtTemp.Rows[0]["Address1"].ToString();
            // The chained assignment fills both the editable box and its "old" copy, which is the
            // baseline SaveCheck compares against.
            txtOldEMailId.Text = txtEmailId.Text = dtTemp.Rows[0]["Company_EmailId"].ToString();
            txtEmailPassword.Text = dtTemp.Rows[0]["Email_Password"].ToString();
            txtoldEmailServer.Text = txtEmailServer.Text = dtTemp.Rows[0]["Email_Server"].ToString();
            OldSMTP_Port.Text = SMTP_Port.Text = dtTemp.Rows[0]["SMTP_Port"].ToString();
            // A null column reads back as "", which gives false; "True" or "False" is parsed,
            // while a value such as "1" throws FormatException, and the caller's catch then shows
            // that error.
            Enable_SSL.Checked = !string.IsNullOrEmpty(dtTemp.Rows[0]["Enable_SSL"].ToString()) && Convert.ToBoolean(dtTemp.Rows[0]["Enable_SSL"].ToString());
            Auto_Email_On_Complaint.Checked = !string.IsNullOrEmpty(dtTemp.Rows[0]["Auto_Email_On_Complaint"].ToString()) && Convert.ToBoolean(dtTemp.Rows[0]["Auto_Email_On_Complaint"].ToString());
            Auto_SMS_ON_Complaint.Checked = !string.IsNullOrEmpty(dtTemp.Rows[0]["Auto_SMS_ON_Complaint"].ToString()) && Convert.ToBoolean(dtTemp.Rows[0]["Auto_SMS_ON_Complaint"].ToString());
            
            CompanyLogo.ImageUrl = dtTemp.Rows[0]["Company_Logo"].ToString();
            Home_Page_Logo.ImageUrl = dtTemp.Rows[0]["Home_Page_Logo"].ToString();
            Authentication_String.Text = dtTemp.Rows[0]["Authentication_String"].ToString();
            No_Of_Records.Text = dtTemp.Rows[0]["No_Of_Records"].ToString();
            txtdescription.Text = dtTemp.Rows[0]["Company_Desc"].ToString();
            txtwebsite.Text = dtTemp.Rows[0]["Website"].ToString();

            FunctionClassObj.SelectValue(ref New_Complain_Status, dtTemp.Rows[0]["New_Complain_Status"].ToString());
            FunctionClassObj.SelectValue(ref Final_Complain_Status, dtTemp.Rows[0]["Final_Complain_Status"].ToString());
            FunctionClassObj.SelectValue(ref Auto_Email_Template, dtTemp.Rows[0]["Auto_Email_Template"].ToString());
            FunctionClassObj.SelectValue(ref Auto_SMS_Template, dtTemp.Rows[0]["Auto_SMS_Template"].ToString());
        }
    }
    protected void imgBtnSave_Click(object sender, ImageClickEventArgs e)
    {
        Save();
    }
    /// <summary>
    /// Returns false after showing an error, or true when the save may proceed. It runs after Save
    /// has filled txtEmailPassword with the stored password.
    /// </summary>
    public bool SaveCheck()
    {
        // The comparisons ignore case, so changing only the case of the address or server sends no
        // test mail. txtPassword is compared with the stored password and not with an "old" box.
        if (txtEmailId.Text.ToLower() != txtOldEMailId.Text.ToLower()
            || txtEmailServer.Text.ToLower() != txtoldEmailServer.Text.ToLower()
            || txtPassword.Text.ToLower() != txtEmailPassword.Text.ToLower() 
            || SMTP_Port.Text.ToLower() != OldSMTP_Port.Text.Trim().ToLower())
        {
            // A test message goes from the entered address to itself, using the entered server,
            // password, port and SSL flag. It counts as a success only if the returned string
            // exactly equals the success text.
            if (FunctionClassObj.SendMail(txtEmailId.Text.Replace("'", ""), 
                txtEmailId.Text.Replace("'", ""), "ELVARO WeB CRM Test Email", "This is a Test Email from ELVARO WeB CRM.",
                txtEmailServer.Text.Replace("'", ""), txtEmailId.Text.Replace("'", ""), 
                txtPassword.Text.Replace("'", ""), SMTP_Port.Text.Trim(),
                Enable_SSL.Checked) != "E-Mail has been sent successfully.")
            {
                Master.DisplayError("Error Sending Email : Invalid Email Configuration Settings");
                return false;
            }
        }
        if(FileUploadLogo.HasFile)
        {
            // Only these three MIME types, as reported by the browser, are accepted for the
            // company logo.
            if (FileUploadLogo.PostedFile.ContentType == "image/pjpeg" || FileUploadLogo.PostedFile.ContentType == "image/gif" || FileUploadLogo.PostedFile.ContentType == "image/jpeg")
            {
                // Decoding reads the upload stream forward, and ImageFileExtension resets it to
                // the start. For example, a 180×50 image passes, but one 210 pixels wide or 60
                // pixels high is rejected.
                using (System.Drawing.Image image = System.Drawing.Image.FromStream(FileUploadLogo.PostedFile.InputStream))
                    if (image.Height > 55 || image.Width > 200)
                    {
                        Master.DisplayError("Maximum size height and width of the uploaded logo must be : x = 55,y = 200 ");
                        return false;
                    } 
            }
            else
            {
                Master.DisplayError("Only GIF or JPEG files are allowed for Company Logo.");
                return false;
            }
            if (ImageFileExtension(FileUploadLogo) == null)
            {
                Master.DisplayError("Only GIF or JPEG files are allowed for Company Logo.");
                return false;
            }
        }
        // The home page logo is checked only for being a decodable image, with no type or size
        // limit.
        if (FileHomePageLogo.HasFile && ImageFileExtension(FileHomePageLogo) == null)
        {
            Master.DisplayError("Only image files are allowed for Home Page Logo.");
            return false;
        }
        return true;
    }
    /// <summary>
    /// Decodes the upload and finds the installed decoder whose FormatID matches the image's
    /// RawFormat. If the file's own extension appears in that decoder's patterns, that extension is
    /// returned; otherwise the decoder's first pattern is returned. It returns null when decoding
    /// throws ArgumentException or no decoder matches.
    /// </summary>
    private static string ImageFileExtension(FileUpload upload)
    {
        System.IO.Stream stream = upload.PostedFile.InputStream;
        string extension = System.IO.Path.GetExtension(upload.PostedFile.FileName);
        try
        {
            // The stream may already have been read by an earlier decode, so it is rewound before
            // decoding again.
            stream.Position = 0;
            using (System.Drawing.Image image = System.Drawing.Image.FromStream(stream))
            {
                foreach (System.Drawing.Imaging.ImageCodecInfo codec in System.Drawing.Imaging.ImageCodecInfo.GetImageDecoders())
                {
                    if (codec.FormatID != image.RawFormat.Guid || string.IsNullOrEmpty(codec.FilenameExtension))
                        continue;
                    string[] patterns = codec.FilenameExtension.Split(';');
                    foreach (string pattern in patterns)
                    {
                        // With the JPEG patterns "*.JPG;*.JPEG;*.JPE;*.JFIF", the upload
                        // "logo.jpeg" matches "*.JPEG" without regard to case, so ".jpeg" is
                        // returned as uploaded.
                        if (!string.IsNullOrEmpty(extension) && string.Equals("*" + extension, pattern.Trim(), StringComparison.OrdinalIgnoreCase))
                            return extension;
                    }
                    // A JPEG uploaded as "logo.png" matches none of the patterns, so it falls
                    // through to the first one and gets ".jpg".
                    return System.IO.Path.GetExtension(patterns[0].Trim()).ToLowerInvariant();
                }
            }
        }
        catch (ArgumentException)
        {
        }
        finally
        {
            // Rewinding the stream here lets the later SaveAs, or another call to this method,
            // read the whole file.
            stream.Position = 0;
        }
        return null;
    }
    protected void imgBtnCancel_Click(object sender, ImageClickEventArgs e)
    {
        DisplayCompanyData();
    }
    protected void lnkSave_Click(object sender, EventArgs e)
    {
        Save();
    }
    protected void lnkCancel_Click(object sender, EventArgs e)
    {
        DisplayCompanyData();
    }

    #endregion

    /// <summary>
    /// All failures, including the database and file errors, end up in the catch and are shown
    /// through the master page.
    /// </summary>
    public void Save()
    {
        try
        {
            // The stored mail password never goes to the page: an empty password box keeps it.
            txtEmailPassword.Text = FunctionClassObj.ExecuteScalarString("SELECT Email_Password FROM Company WHERE Company_Id = @p0", FunctionClassObj.StringToInt(lblCompanyId.Text));
            // An empty password box means the password is unchanged. Copying in the stored value
            // also makes SaveCheck's password comparison equal, so no test mail is needed for it.
            if (txtPassword.Text == "")
                txtPassword.Text = txtEmailPassword.Text;
            if (SaveCheck())
            {
                // Single quotes are removed from the text fields. Booleans are written as the
                // strings "True" or "False", which DisplayCompanyData can parse back with
                // Convert.ToBoolean.
                string SQLString = "UPDATE Company Set Company_Name = '" + txtCompanyName.Text.Trim().Replace("'", "") +
                         "',Address1 = '" + txtaddress1.Text.Trim().Replace("'", "") + "',Company_EmailId = '" + txtEmailId.Text.Trim().Replace("'", "") +
                         "',Email_Password = '" + txtPassword.Text.Trim().Replace("'", "") + "',Email_Server = '" + txtEmailServer.Text.Trim().Replace("'", "") +
                         "', Authentication_String = '" + Authentication_String.Text.Trim().Replace("'", "") + "',Company_Desc = '" + txtdescription.Text.Trim().Replace("'", "") + "',Website = '" + txtwebsite.Text.Trim().Replace("'", "") +
                         "',SMTP_Port = '" + FunctionClassObj.StringToDecimal(SMTP_Port.Text.Trim()) +
                         "',Enable_SSl = '" + Enable_SSL.Checked +
                         "',Auto_SMS_ON_Complaint='" + Auto_SMS_ON_Complaint.Checked + "',Auto_Email_ON_Complaint='" + Auto_Email_On_Complaint.Checked + "'" +
                         ",Final_Complain_Status='" + Final_Complain_Status.SelectedValue + "',New_Complain_Status='" + New_Complain_Status.SelectedValue + "',No_Of_Records='" + FunctionClassObj.StringToInt(No_Of_Records.Text.Trim()) + "'" +
                         ",Auto_SMS_Template='" + Auto_SMS_Template.SelectedValue + "',Auto_Email_Template='" + Auto_Email_Template.SelectedValue + "' WHERE Company_Id = " + this.lblCompanyId.Text;
                FunctionClassObj.ExecuteCommand(SQLString);
                #region Company Logo Update
                if (FileUploadLogo.HasFile)
                {
                    // The name is fixed plus the detected extension, for example
                    // "Company_Logo.jpg", so a new upload of the same type overwrites the previous
                    // file.
                    string Company_logo = "Company_Logo" + ImageFileExtension(FileUploadLogo);
                    FileUploadLogo.SaveAs(Server.MapPath("~/images/" + Company_logo));
                    // This UPDATE has no WHERE clause, so it applies to every row of Company.
                    FunctionClassObj.ExecuteCommand("UPDATE Company SET Company_Logo = '~\\images\\" + Company_logo + "'");
                }
                if (FileHomePageLogo.HasFile)
                {
                    string Home_Page_logo = "Home_Page_Logo" + ImageFileExtension(FileHomePageLogo);
                    FileHomePageLogo.SaveAs(Server.MapPath("~/images/" + Home_Page_logo));
                    FunctionClassObj.ExecuteCommand("UPDATE Company SET Home_Page_Logo = '~\\images\\" + Home_Page_logo + "'");
                }
                #endregion
                #region User Log
                    // Only one log entry is written per save, chosen by the tab that is open at
                    // that moment. Tab indexes above 4 write no entry.
                    if (TabContainer1.ActiveTabIndex == 0)
                    {
                        AddUserLog("Company Setup : Company Set Up Changed");
                    }
                    if (TabContainer1.ActiveTabIndex == 1)
                    {
                        AddUserLog("Company Setup : Company Information Changed");
                    }
                    if (TabContainer1.ActiveTabIndex == 2)
                    {
                        AddUserLog("Company Setup : Email Account Setting Changed");
                    }
                    if (TabContainer1.ActiveTabIndex == 3)
                    {
                        AddUserLog("Company Setup : SMS API Setting Changed");
                    }
                    if (TabContainer1.ActiveTabIndex == 4)
                    {
                        AddUserLog("Company Setup : About Us Changed");
                    }
                #endregion
                // Reloads the parent frame named "menu", so that it picks up the changed company
                // data.
                Page.ClientScript.RegisterClientScriptBlock(GetType(), "RefreshScript", "parent.frames['menu'].location.reload();", true);
                // Reloading refreshes the "old" boxes, so the next save compares against the
                // values just stored.
                DisplayCompanyData();
                Master.DisplayMessage("Record Updated Sucessfully.");
            }
        }
        catch (Exception e)
        {
            Master.DisplayError(e.Message);
        }
    }
}
