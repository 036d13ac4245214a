/*
 * Code-behind for a branch maintenance page that shows one Branch record at a time, lets the user
 * add, edit, delete and step through records, search them, and keep a grid of users assigned to
 * the branch. The page mode ("", "Add" or "Edit") lives in lblMode, and the current record number
 * lives in lblCurrentPosition, so both survive postbacks. ButtonEnableDisable rebuilds the toolbar
 * from that mode after each action. The user grid is backed by a DataTable kept in
 * ViewState["dtTemp"]; each grid handler reads it back, merges the grid's edits through
 * UpdateDtWithGridView, changes it and stores it again. Save writes the Branch row first and then
 * replaces all of its Branch_User rows from that table.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;

public partial class Admin_BranchMaster : MyDataPage
{
    #region EventsControl
    /// <summary>
    /// Sets the table and sort column used by the inherited data methods, restores the record
    /// position from the label, and on first load checks the user's rights for this page before
    /// showing the record.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            TableName = "Branch";
            TableOrderBy = "Branch_Name";
            // lblCurrentPosition must already hold an integer; an empty label would make
            // Convert.ToInt32 throw, and the catch below would only show the message.
            currentPosition = Convert.ToInt32(lblCurrentPosition.Text);
            if (!IsPostBack)
            {
                // The page file name and the name without extension are passed with the session
                // user id, and the add, edit and delete rights are written back into the three
                // labels as text that later checks compare with "False".
                IsAuthenticatedUser(Path.GetFileName(HttpContext.Current.Request.Url.AbsolutePath), Path.GetFileNameWithoutExtension(HttpContext.Current.Request.Url.AbsolutePath),
                                    Convert.ToString(Session["UserId"]), ref lblAddRight, ref lblEditRight, ref lblDelRight);
                // DisplayData reads the first row of dtMain, so GetData runs first.
                GetData();
                DisplayData();
                // With no rows at all the mode is cleared, so the toolbar only offers Add.
                if (dtMain.Rows.Count <= 0)
                {
                    lblMode.Text = "";
                }

            }
            // The export buttons and Save are registered with the master page on every load, not
            // only the first.
            Master.registerpostback(printExcel);
            Master.registerpostback(printWord);
            // Runs on every request, so the toolbar always matches the mode stored in lblMode.
            ButtonEnableDisable(lblMode.Text);
            Master.registerpostback(imgBtnSave);
        }
        catch (Exception ex)
        {
            Master.DisplayError(ex.Message);
        }
    }
    /// <summary>
    /// Copies the first row of dtMain into the form and the hidden labels. lblUniqueId gets the
    /// branch code and lblRowId gets the row id that Save and Delete use later. It then loads the
    /// branch's users; with no row it clears the form instead.
    /// </summary>
    public override void DisplayData()
    {
        if (dtMain.Rows.Count > 0)
        {
            lblUniqueId.Text = dtMain.Rows[0]["Br_Code"].ToString();
            Branch_Name.Text = dtMain.Rows[0]["Branch_Name"].ToString();
            Address.Text = dtMain.Rows[0]["Address"].ToString();
            Phone.Text = dtMain.Rows[0]["Phone"].ToString();
            E_Mail.Text = dtMain.Rows[0]["E_Mail"].ToString();
            lblRowId.Text = dtMain.Rows[0]["row_id"].ToString();
            City.Text = dtMain.Rows[0]["City"].ToString();
            State.Text = dtMain.Rows[0]["State"].ToString();
            PinCode.Text = dtMain.Rows[0]["PinCode"].ToString();
            Terms_Conditions.Text = dtMain.Rows[0]["Terms_Conditions"].ToString();
            DisplayUser();
        }
        else
            ClearData();
    }
    /// <summary>
    /// Empties every field and binds the user grid to a fresh User_Id table, which is also stored
    /// in ViewState so that Add can start from it.
    /// </summary>
    public override void ClearData()
    {
        try
        {
            Branch_Name.Text = City.Text = State.Text = PinCode.Text = Phone.Text = Terms_Conditions.Text = "";
            lblUniqueId.Text = Address.Text = E_Mail.Text = string.Empty;
            // Querying with Br_Code = -1 gives a table with the User_Id column that the grid and
            // the save loop expect.
            ViewState["dtTemp"] = dtTemp = FunctionClassObj.GetData("SELECT User_Id FROM Branch_User WHERE Br_Code = -1 ");
            gvDetails1.DataSource = dtTemp;
            gvDetails1.DataBind();
        }
        catch (Exception ex)
        {
            Master.DisplayError("Error :" + ex.Message);
        }
    }
    /// <summary>
    /// Loads the users linked to the branch code in lblUniqueId, so lblUniqueId must be set first,
    /// as DisplayData does.
    /// </summary>
    public void DisplayUser()
    {
        ViewState["dtTemp"] = dtTemp = FunctionClassObj.GetData("SELECT User_Id FROM Branch_User WHERE Br_Code = '" + lblUniqueId.Text + "'");
        gvDetails1.DataSource = dtTemp;
        gvDetails1.DataBind();

    }
    /// <summary>
    /// Doubles single quotes so the text stays inside a quoted SQL literal, and null becomes an
    /// empty string; for example O'Neil becomes O''Neil.
    /// </summary>
    private static string SqlText(string value)
    {
        return value == null ? "" : value.Replace("'", "''");
    }
    /// <summary>
    /// Handles each toolbar command by its name, then refreshes the toolbar for whatever mode
    /// results.
    /// </summary>
    public override void MyRefresh(string command)
    {
        switch (command)
        {
            case "Add":
                // Rights are stored as the strings "True"/"False", so only the exact text "False"
                // blocks the action.
                if (lblAddRight.Text == "False")
                {
                    Master.DisplayError("Access Denied.");
                    cancel();
                    return;
                }
                // Add only switches the mode. The form is not cleared here, and the record is
                // created when Save runs.
                lblMode.Text = "Add";
                Branch_Name.Focus();
                break;
            case "Delete":
                if (lblDelRight.Text == "False")
                {
                    Master.DisplayError("Access Denied.");
                    return;
                }
                // Delete first checks for linked records and stops at the first table that still
                // refers to this branch code.
                rowId = Convert.ToInt32(lblRowId.Text);

                // Each financial year has its own copies of the ledger, purchase and invoice
                // tables, named by appending "@" and the year's Fin_Code. Each year in turn is
                // checked before the tables that have no year.
                DataTable dtFinancialYear = FunctionClassObj.GetData("SELECT Fin_Code FROM Financial_Year");
                for (int i = 0; i < dtFinancialYear.Rows.Count; i++)
                {
                    if (FunctionClassObj.ExecuteScalar("SELECT Count(Br_Code) FROM Ledger_Master@" + dtFinancialYear.Rows[i][0] + " WHERE Br_Code = '" + lblUniqueId.Text + "'") > 0)
                    {
                        Master.DisplayError("First of all delete Ledger Master linked to this Branch Master.");
                        return;
                    }

                    if (FunctionClassObj.ExecuteScalar("SELECT Count(Br_Code) FROM Purchase@" + dtFinancialYear.Rows[i][0] + " WHERE Br_Code = '" + lblUniqueId.Text + "'") > 0)
                    {
                        Master.DisplayError("First of all delete Purchase linked to this Branch Master.");
                        return;
                    }

                    if (FunctionClassObj.ExecuteScalar("SELECT Count(Br_Code) FROM Invoice@" + dtFinancialYear.Rows[i][0] + " WHERE Br_Code = '" + lblUniqueId.Text + "'") > 0)
                    {
                        Master.DisplayError("First of all delete Invoice linked to this Branch Master.");
                        return;
                    }
                }
                if (FunctionClassObj.ExecuteScalar("SELECT Count(Br_Code) FROM Item_Stock_Master WHERE Br_Code = '" + lblUniqueId.Text + "'") > 0)
                {
                    Master.DisplayError("First of all delete Item Master Sock linked to this Branch Master.");
                    return;
                }
                if (FunctionClassObj.ExecuteScalar("SELECT Count(Br_Code) FROM Purposal WHERE Br_Code = '" + lblUniqueId.Text + "'") > 0)
                {
                    Master.DisplayError("First of all delete Proposal linked to this Branch Master.");
                    return;
                }
                if (FunctionClassObj.ExecuteScalar("SELECT Count(Br_Code) FROM Purchase_Order WHERE Br_Code = '" + lblUniqueId.Text + "'") > 0)
                {
                    Master.DisplayError("First of all delete Purchase Order linked to this Branch Master.");
                    return;
                }
                // Only after every check passes is the record deleted by the base class.
                base.MyRefresh("Delete");
                AddUserLog("Branch Name : " + Branch_Name.Text + " Deleted.");
                Master.DisplayMessage("Record deleted successfully!!");
                // When the last record is gone, the mode, row id and position are reset so later
                // loads do not try to show a missing row.
                if (dtMain.Rows.Count == 0)
                {
                    lblMode.Text = "";
                    lblRowId.Text = "0";
                    lblCurrentPosition.Text = "0";
                    break;
                }
                break;
            case "Save":
                // Saving needs the edit right even when adding a new record.
                if (lblEditRight.Text == "False")
                {
                    Master.DisplayMessage("Access Denied.");
                    return;
                }
                // With no mode (no record and Add not pressed) there is nothing to save.
                if (lblMode.Text == "") return;
                if (!SaveCheck())
                    return;

                // In Add mode the INSERT ends with SELECT SCOPE_IDENTITY(), so the new branch code
                // is returned and kept in lblUniqueId for the user rows that follow.
                if (lblMode.Text == "Add")
                {
                    lblUniqueId.Text = FunctionClassObj.ExecuteScalarString("INSERT INTO " + TableName + " (Address,Phone,E_Mail,"
                            + " City,State,PinCode,Terms_Conditions,Branch_Name)  VALUES('"
                            + SqlText(Address.Text.Trim()) + "','" + SqlText(Phone.Text.Trim()) + "','" + SqlText(E_Mail.Text.Trim()) + "','" + SqlText(City.Text.Trim()) + "','" + SqlText(State.Text.Trim())
                            + "','" + SqlText(PinCode.Text.Trim()) + "','" + SqlText(Terms_Conditions.Text.Trim()) + "','" + SqlText(Branch_Name.Text.Trim())
                            + "');SELECT SCOPE_IDENTITY()");

                }
                else
                {
                    // The UPDATE uses lblUniqueId without quotes, so it must hold the numeric
                    // branch code set by DisplayData or by the insert above.
                    FunctionClassObj.ExecuteCommand("UPDATE " + TableName + " SET Address = '" + SqlText(Address.Text.Trim()) + "', " +
                                                    "Phone = '" + SqlText(Phone.Text.Trim()) + "',E_Mail = '" + SqlText(E_Mail.Text.Trim()) + "'," +
                                                    "City ='" + SqlText(City.Text.Trim()) + "',State ='" + SqlText(State.Text.Trim())
                                                    + "',PinCode ='" + SqlText(PinCode.Text.Trim()) + "',Terms_Conditions ='" + SqlText(Terms_Conditions.Text.Trim())
                                                    + "',Branch_Name ='" + SqlText(Branch_Name.Text.Trim())
                                                    + "' WHERE Br_Code = " + lblUniqueId.Text);
                }
                // The branch's user links are rebuilt from scratch: every existing row is deleted
                // and then the grid's rows are inserted again.
                FunctionClassObj.ExecuteCommand("DELETE FROM Branch_User WHERE Br_Code = " + lblUniqueId.Text);
                dtTemp = (DataTable)ViewState["dtTemp"];
                UpdateDtWithGridView(gvDetails1, dtTemp);
                string strField = "";
                // Placeholder rows ("0", empty, or "--Select--") are skipped. The others are
                // joined into one INSERT; for branch 5 with users 3 and 7 this gives " SELECT
                // '5','3' UNION ALL SELECT '5','7'".
                for (int i = 0; i < dtTemp.Rows.Count; i++)
                {
                    if (dtTemp.Rows[i][0].ToString() != "0" && dtTemp.Rows[i][0].ToString() != "" &&
                        dtTemp.Rows[i][0].ToString() != "--Select--")
                    {
                        if (strField == "")
                            strField = strField + " SELECT '" + lblUniqueId.Text + "','" + dtTemp.Rows[i][0].ToString() + "'";
                        else
                            strField = strField + " UNION ALL SELECT '" + lblUniqueId.Text + "','" + dtTemp.Rows[i][0].ToString() + "'";

                    }
                }
                // If every row was a placeholder, the branch is left with no users.
                if (strField != "")
                    FunctionClassObj.ExecuteCommand("INSERT INTO Branch_User(Br_Code,User_Id) " + strField);
                // The same "Edited" log text is written for a new record and for a changed one.
                AddUserLog("Branch Name : " + Branch_Name.Text + " Edited.");
                Master.DisplayMessage("Record saved sucessfully!!");
                // Finds the saved record's 1-based place in Branch_Name order, so the page reopens
                // on it. With names A, B and C, saving B gives 2. The lookup matches on the name,
                // which SaveCheck keeps unique.
                currentPosition = Convert.ToInt32(FunctionClassObj.ExecuteScalar("SELECT row_no FROM " +
                                     "(SELECT *,row_number() Over (Order By " + TableOrderBy + ") AS row_no FROM "
                                     + TableName + ") AS " + TableName + " WHERE " + TableOrderBy + " = '"
                                     + SqlText(Branch_Name.Text.Trim()) + "'"));
                lblCurrentPosition.Text = Convert.ToString(currentPosition);
                lblMode.Text = "Edit";
                GetData();
                DisplayData();
                break;
            // Cancel returns to Edit when records exist and otherwise to no mode; the form
            // contents are not reloaded here.
            case "Cancel":
                if (dtMain.Rows.Count > 0)
                    lblMode.Text = "Edit";
                else
                    lblMode.Text = "";
                break;
            // The four navigation commands only copy currentPosition into the label so it survives
            // the next postback.
            case "First":
            case "Next":
            case "Previous":
            case "Last":
                lblCurrentPosition.Text = Convert.ToString(currentPosition);
                break;
        }
        ButtonEnableDisable(lblMode.Text);
    }
    /// <summary>
    /// Runs before any write and returns false after showing a message, so Save stops with nothing
    /// changed.
    /// </summary>
    bool SaveCheck()
    {
        rowId = Convert.ToInt32(lblRowId.Text);
        // In Edit mode the row's timestamp is checked, so a record changed or deleted by someone
        // else since it was loaded is not overwritten.
        if (lblMode.Text == "Edit")
        {
            if (!(FunctionClassObj.CheckTimeStamp(TableName, rowId)))
            {
                Master.DisplayError("Record already Edited/Deleted by some other user.");
                return false;
            }
        }
        // The mode and row id are passed along with the name, so the check can tell an Add from an
        // Edit of the same record.
        if (FunctionClassObj.CheckExisting(TableName, "Branch_Name = '" + SqlText(Branch_Name.Text.Trim()) + "' ", lblMode.Text, rowId))
        {
            Master.DisplayError("Branch Name already Exists");
            Branch_Name.Focus();
            return false;
        }

        dtTemp = (DataTable)ViewState["dtTemp"];
        UpdateDtWithGridView(gvDetails1, dtTemp);
        // Compares each pair of user rows. Rows 1 and 3 with the same user report "User at row no
        // 3 already exists at row no 1". Two unfilled rows that both hold "0" also count as
        // duplicates.
        for (int i = 0; i < dtTemp.Rows.Count; i++)
            for (int j = i + 1; j < dtTemp.Rows.Count; j++)
                if (dtTemp.Rows[i]["User_Id"].ToString() == dtTemp.Rows[j]["User_Id"].ToString())
                {
                    Master.DisplayError("User at row no " + (j + 1) + " already exists at row no " + (i + 1));
                    return false;
                }
        return true;
    }

    /// <summary>
    /// Shows the text toolbar, the image toolbar, or both for any other setting, then enables
    /// buttons and sets icons for the given mode.
    /// </summary>
    public void ButtonEnableDisable(string Mode)
    {
        if (Tool_Bar_Option.Text == "Text")
        {
            PnlText.Visible = true;
            PnlIMage.Visible = false;
        }
        else if (Tool_Bar_Option.Text == "Image")
        {
            PnlText.Visible = false;
            PnlIMage.Visible = true;
        }
        else
        {
            PnlText.Visible = true;
            PnlIMage.Visible = true;
        }
        
        switch (Mode)
        {
            // Adding allows only Save and Cancel, returns to the first tab and hides the search
            // panel. The disabled image buttons switch to their "1" icons.
            case "Add":
                TabContainer1.ActiveTabIndex = 0;
                Panel2.Visible = false;
                imgBtnSave.Enabled = lnkSave.Enabled = lnkCancel.Enabled = imgBtnCancel.Enabled = true;
                imgBtnAdd.Enabled = lnkNew.Enabled = lnkDelete.Enabled = lnkFirst.Enabled = imgBtnDelete.Enabled = imgBtnFirst.Enabled = false;
                imgBtnPrevious.Enabled = lnkPrevious.Enabled = lnkNext.Enabled = lnkLast.Enabled = imgBtnNext.Enabled = imgBtnLast.Enabled = false;
                imgBtnAdd.ImageUrl = "~/images/add1.png";
                imgBtnDelete.ImageUrl = "~/images/delete1.png";
                imgBtnFirst.ImageUrl = "~/images/previous1.png";
                imgBtnPrevious.ImageUrl = "~/images/right1.png";
                imgBtnNext.ImageUrl = "~/images/left1.png";
                imgBtnLast.ImageUrl = "~/images/last1.png";
                break;
            // Edit enables every command and restores the normal icons.
            case "Edit":
                imgBtnSave.Enabled = lnkSave.Enabled = lnkCancel.Enabled = lnkNew.Enabled = lnkDelete.Enabled =
                                    imgBtnCancel.Enabled = imgBtnAdd.Enabled = imgBtnDelete.Enabled = true;
                imgBtnFirst.Enabled = lnkFirst.Enabled = lnkPrevious.Enabled = lnkNext.Enabled = lnkLast.Enabled =
                                            imgBtnPrevious.Enabled = imgBtnNext.Enabled = imgBtnLast.Enabled = true;
                imgBtnSave.ImageUrl = "~/images/save.png";
                imgBtnCancel.ImageUrl = "~/images/cancel.gif";
                imgBtnAdd.ImageUrl = "~/images/add.png";
                imgBtnDelete.ImageUrl = "~/images/delete2.png";
                imgBtnFirst.ImageUrl = "~/images/previous.png";
                imgBtnPrevious.ImageUrl = "~/images/right.png";
                imgBtnNext.ImageUrl = "~/images/left.png";
                imgBtnLast.ImageUrl = "~/images/last.png";
                break;
            // With no mode only Add is enabled, so a new record can be started when none exist.
            default:
                imgBtnAdd.Enabled = lnkNew.Enabled = true;
                imgBtnSave.Enabled = lnkSave.Enabled = lnkCancel.Enabled = lnkDelete.Enabled =
                                            imgBtnCancel.Enabled = imgBtnDelete.Enabled = false;
                imgBtnFirst.Enabled = lnkFirst.Enabled = lnkPrevious.Enabled = lnkNext.Enabled = lnkLast.Enabled =
                                            imgBtnPrevious.Enabled = imgBtnNext.Enabled = imgBtnLast.Enabled = false;
                imgBtnSave.ImageUrl = "~/images/save1.png";
                imgBtnCancel.ImageUrl = "~/images/cancel1.gif";
                imgBtnDelete.ImageUrl = "~/images/delete1.png";
                imgBtnFirst.ImageUrl = "~/images/previous1.png";
                imgBtnPrevious.ImageUrl = "~/images/right1.png";
                imgBtnNext.ImageUrl = "~/images/left1.png";
                imgBtnLast.ImageUrl = "~/images/last1.png";
                break;
        }
        
    }

    protected void imgBtnAdd_Click(object sender, ImageClickEventArgs e)
    {
        MyButtonClick("Add");
    }
    protected void imgBtnSave_Click(object sender, ImageClickEventArgs e)
    {
        MyButtonClick("Save");
    }
    protected void imgBtnCancel_Click(object sender, ImageClickEventArgs e)
    {
        MyButtonClick("Cancel");
    }
    protected void imgBtnDelete_Click(object sender, ImageClickEventArgs e)
    {
        MyButtonClick("Delete");
    }
    protected void imgBtnFirst_Click(object sender, ImageClickEventArgs e)
    {
        MyButtonClick("First");
    }
    protected void imgBtnPrevious_Click(object sender, ImageClickEventArgs e)
    {
        MyButtonClick("Previous");
    }
    protected void imgBtnNext_Click(object sender, ImageClickEventArgs e)
    {
        MyButtonClick("Next");
    }
    protected void imgBtnLast_Click(object sender, ImageClickEventArgs e)
    {
        MyButtonClick("Last");
    }
    /// <summary>
    /// Toggles the search panel.
    /// </summary>
    protected void ImageButton1_Click(object sender, ImageClickEventArgs e)
    {
        if (Panel2.Visible)
        {
            Panel2.Visible = false;
        }
        else
        {
            Panel2.Visible = true;
        }
    }
    /// <summary>
    /// One handler serves all the link buttons and picks the command by comparing the sender's ID
    /// with each link's ID.
    /// </summary>
    protected void lnkNew_Click(object sender, EventArgs e)
    {
        LinkButton lnk = (LinkButton)sender;
        if (lnk.ID == lnkNew.ID)
        {
            MyButtonClick("Add");
        }
        if (lnk.ID == lnkSave.ID)
        {
            MyButtonClick("Save");
        }
        if (lnk.ID == lnkCancel.ID)
        {
            MyButtonClick("Cancel");
        }
        if (lnk.ID == lnkDelete.ID)
        {
            MyButtonClick("Delete");
        }
        if (lnk.ID == lnkFirst.ID)
        {
            MyButtonClick("First");
        }
        if (lnk.ID == lnkPrevious.ID)
        {
            MyButtonClick("Previous");
        }
        if (lnk.ID == lnkNext.ID)
        {
            MyButtonClick("Next");
        }
        if (lnk.ID == lnkLast.ID)
        {
            MyButtonClick("Last");
        }
        // The search link toggles the search panel, just as the image button above does.
        if (lnk.ID == lnkSearch.ID)
        {
            if (Panel2.Visible)
            {
                Panel2.Visible = false;
            }
            else
            {
                Panel2.Visible = true;
            }
        }
    }
    protected void BtnSearch_Click(object sender, EventArgs e)
    {
        searchRecords();
    }
    /// <summary>
    /// The second search value is required only when a second search column has been chosen.
    /// </summary>
    protected void ddSearch1_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (ddSearch1.SelectedValue != "--Select--")
            RequiredFieldValidator2.Enabled = true;
        else
            RequiredFieldValidator2.Enabled = false;
    }

    /// <summary>
    /// Tab index 2 holds the search results. Clearing the text there lists every record, because
    /// searchRecords filters only when text is present.
    /// </summary>
    protected void TabContainer1_ActiveTabChanged(object sender, EventArgs e)
    {
        if (TabContainer1.ActiveTabIndex == 2)
        {
            txtSearch.Text = string.Empty;
            searchRecords();
        }
    }
    /// <summary>
    /// Builds a query over the Branch table that numbers the rows by TableOrderBy as SrNo,
    /// optionally filters it by one or two criteria, shows the result in the search grid and moves
    /// to the first match.
    /// </summary>
    public void searchRecords()
    {
        try
        {
            string columnNames = string.Empty;
            // Each search item's value is a one-letter type prefix followed by the column name,
            // and its text is the display caption. A value such as "nPinCode" with the text "Pin
            // Code" gives "PinCode AS [Pin Code]", and the prefix "n" marks the column as numeric.
            for (int i = 0; i < ddSearch.Items.Count; i++)
            {
                if (ddSearch.Items[i].Value != "--Select--")
                {
                    if (columnNames == string.Empty)
                    {
                        columnNames = ddSearch.Items[i].Value.Substring(1) + " AS [" + ddSearch.Items[i].Text + "]";
                    }
                    else
                    {
                        columnNames = columnNames + ", " + ddSearch.Items[i].Value.Substring(1) + " AS [" + ddSearch.Items[i].Text + "]";
                    }
                }
            }
            // The numbering sits in an inner query so that SrNo matches the record position used
            // for navigation, whatever filter is applied outside it.
            string query = "SELECT * FROM (SELECT row_number() OVER (ORDER BY " + TableOrderBy + ") SrNo, "
                                        + columnNames + " FROM " + TableName + ") " + TableName;
            // The filter uses the caption in brackets, because the outer query sees the aliased
            // column names.
            if (txtSearch.Text != string.Empty && ddSearch.SelectedValue != "--Select--")
            {
                query = query + " WHERE [" + ddSearch.SelectedItem.Text + "]";

                // A non-numeric value for a numeric column cancels the search and redisplays the
                // current record.
                if (ddSearch.SelectedValue.Substring(0, 1) == "n" &&
                   !FunctionClassObj.IsDecimal(txtSearch.Text.Trim()))
                {
                    Master.DisplayError("Search Value should be Numeric");
                    currentPosition = Convert.ToInt32(lblCurrentPosition.Text);
                    GetData();
                    DisplayData();
                    txtSearch.Focus();
                    return;
                }
                // Quotes are removed from the search text. The three named operators become LIKE
                // patterns; any other operator value is put directly before the quoted text.
                if (Search_Opr1.SelectedValue == "Start With")
                {
                    query = query + " Like '" + txtSearch.Text.Trim().Replace("'", "") + "%' ";
                }
                else if (Search_Opr1.SelectedValue == "End With")
                {
                    query = query + " Like '%" + txtSearch.Text.Trim().Replace("'", "") + "' ";
                }
                else if (Search_Opr1.SelectedValue == "Like")
                {
                    query = query + " Like '%" + txtSearch.Text.Trim().Replace("'", "") + "%' ";
                }
                else
                {
                    query = query + Search_Opr1.SelectedValue + " '" + txtSearch.Text.Trim().Replace("'","") + "' ";
                }
                // The second criterion is added only inside the first one, joined by the value
                // chosen in RadioButtonList1.
                if (ddSearch1.SelectedValue != "--Select--")
                {
                    query = query + RadioButtonList1.SelectedValue + " [" + ddSearch1.SelectedItem.Text + "]";

                    if (ddSearch1.SelectedValue.Substring(0, 1) == "n" &&
                       !FunctionClassObj.IsDecimal(txtSearch1.Text.Trim()))
                    {
                        Master.DisplayError("Search Value should be Numeric");
                        currentPosition = Convert.ToInt32(lblCurrentPosition.Text);
                        GetData();
                        DisplayData();
                        txtSearch1.Focus();
                        return;
                    }
                    if (Search_Opr2.SelectedValue == "Start With")
                    {
                        query = query + " Like '" + txtSearch1.Text.Trim().Replace("'", "") + "%' ";
                    }
                    else if (Search_Opr2.SelectedValue == "End With")
                    {
                        query = query + " Like '%" + txtSearch1.Text.Trim().Replace("'", "") + "' ";
                    }
                    else if (Search_Opr2.SelectedValue == "Like")
                    {
                        query = query + " Like '%" + txtSearch1.Text.Trim().Replace("'", "") + "%' ";
                    }
                    else
                    {
                        query = query + Search_Opr2.SelectedValue + " '" + txtSearch1.Text.Trim().Replace("'", "") + "' ";
                    }
                }
            }
            dtTemp = FunctionClassObj.GetData(query);
            // When nothing matches, the position is left as it was and the current record is shown
            // again.
            if (dtTemp.Rows.Count == 0)
            {
                Master.DisplayError("No Record Found.");
            }
            else
            {
                // The first match's SrNo becomes the current position, and the page switches to
                // Edit so that record can be changed.
                lblCurrentPosition.Text = dtTemp.Rows[0]["SrNo"].ToString();
                lblMode.Text = "Edit";
                dgvSearchGrid.DataSource = dtTemp;
                dgvSearchGrid.DataBind();
            }
            currentPosition = Convert.ToInt32(lblCurrentPosition.Text);
            GetData();
            DisplayData();
            TabContainer1.ActiveTabIndex = 2;
        }
        catch (Exception ex)
        {
            Master.DisplayError(ex.Message);
        }
    }
    /// <summary>
    /// Adds a blank user row marked "0" after first keeping the choices already made in the grid,
    /// then rebinds.
    /// </summary>
    protected void LinkButtonAddLink1_Click(object sender, EventArgs e)
    {
        dtTemp = (DataTable)ViewState["dtTemp"];
        UpdateDtWithGridView(gvDetails1, dtTemp);
        ViewState["dtTemp"] = dtTemp;
        DataRow dr = dtTemp.NewRow();
        dr["User_Id"] = "0";
        dtTemp.Rows.Add(dr);
        ViewState["dtTemp"] = dtTemp;
        FillGrid(ref gvDetails1, dtTemp);
    }
    /// <summary>
    /// Fills each row's user list from User_Master, leaving out User_Id 1, and selects the value
    /// stored in the matching row of the ViewState table. This relies on grid rows and table rows
    /// having the same order.
    /// </summary>
    protected void gvDetails1_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        dtTemp = (DataTable)ViewState["dtTemp"];

        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            DropDownList ddlist = (DropDownList)e.Row.FindControl("User_Id");
            if (ddlist != null)
            {
                FunctionClassObj.BindDropDown(ref ddlist, "SELECT User_Id,User_Name from User_Master where User_Id<>1");
                ddlist.SelectedValue = dtTemp.Rows[e.Row.RowIndex]["User_Id"].ToString();
            }
        }
    }
    /// <summary>
    /// Keeps the current choices first, so deleting one row does not undo changes made in the
    /// others.
    /// </summary>
    protected void gvDetails1_RowDeleting(object sender, GridViewDeleteEventArgs e)
    {
        dtTemp = (DataTable)ViewState["dtTemp"];
        UpdateDtWithGridView(gvDetails1, dtTemp);
        dtTemp.Rows.RemoveAt(e.RowIndex);
        dtTemp.AcceptChanges();
        ViewState["dtTemp"] = dtTemp;
        FillGrid(ref gvDetails1, dtTemp);
    }
    /// <summary>
    /// Keeps the current choices, then inserts a new "0" row at the edit index, which pushes the
    /// existing row down. The table is stored under the "dtMaster" key.
    /// </summary>
    protected void gvDetails1_RowEditing(object sender, GridViewEditEventArgs e)
    {
        dtTemp = (DataTable)ViewState["dtTemp"];
        UpdateDtWithGridView(gvDetails1, dtTemp);
        ViewState["dtMaster"] = dtTemp;

        DataRow dr = dtTemp.NewRow();
        dr["User_Id"] = "0";
        dtTemp.Rows.InsertAt(dr, e.NewEditIndex);
        ViewState["dtMaster"] = dtTemp;
        FillGrid(ref gvDetails1, dtTemp);
    }

    /// <summary>
    /// An empty table gets one blank row so the grid still renders. That row's cells are then
    /// merged into one cell spanning every column and showing "No Field Added.". A null table
    /// leaves the grid unchanged.
    /// </summary>
    public void FillGrid(ref GridView gvPara, DataTable paraDt)
    {
        if (paraDt != null)
        {
            if (paraDt.Rows.Count > 0)
            {
                gvPara.DataSource = paraDt;
                gvPara.DataBind();
            }
            else
            {
                paraDt.Rows.Add(paraDt.NewRow());
                gvPara.DataSource = paraDt;
                gvPara.DataBind();
                int TotalColumns = gvPara.Rows[0].Cells.Count;
                gvPara.Rows[0].Cells.Clear();
                gvPara.Rows[0].Cells.Add(new TableCell());
                gvPara.Rows[0].Cells[0].ColumnSpan = TotalColumns;
                gvPara.Rows[0].Cells[0].Text = "No Field Added.";
            }
        }
    }
    /// <summary>
    /// The text of the second cell in the chosen row is used as the record position. The record is
    /// loaded into the first tab and the search panel is closed.
    /// </summary>
    protected void dgvSearchGrid_ItemCommand(object source, DataGridCommandEventArgs e)
    {
        if (e.CommandName == "Edit")
        {
            lblCurrentPosition.Text = e.Item.Cells[1].Text;
            currentPosition = Convert.ToInt32(lblCurrentPosition.Text);
            GetData();
            DisplayData();
            TabContainer1.ActiveTabIndex = 0;
            Panel2.Visible = false;
        }
    }

    /// <summary>
    /// Hides the first column, renders the search grid to HTML, puts that HTML in
    /// Session["PrintMe"], and calls the client function PrintOpen().
    /// </summary>
    protected void printButton_Click(object sender, ImageClickEventArgs e)
    {
        dgvSearchGrid.Columns[0].Visible = false;
        StringWriter stringWrite = new StringWriter();
        HtmlTextWriter htmlWrite = new HtmlTextWriter(stringWrite);
        dgvSearchGrid.RenderControl(htmlWrite);
        Session["PrintMe"] = stringWrite.ToString();
        ScriptManager.RegisterClientScriptBlock(this, GetType(), "", "PrintOpen()", true);
    }
    /// <summary>
    /// Hides the first column before export, as the print path does.
    /// </summary>
    protected void printExcel_Click(object sender, ImageClickEventArgs e)
    {
        dgvSearchGrid.Columns[0].Visible = false;
        ExportData(dgvSearchGrid, "AgentMaster.xls", "Excel");
    }
    protected void printWord_Click(object sender, ImageClickEventArgs e)
    {
        dgvSearchGrid.Columns[0].Visible = false;
        ExportData(dgvSearchGrid, "AgentMaster.doc", "Word");
    }
    #endregion
}
