/*
 * Drives a one-record-at-a-time editor for the Engineer_Master table. Page_Load sets the table and
 * sort column and restores the record position from a hidden label. On first load it also fetches
 * the user's add, edit and delete rights and shows the record at that position. Image buttons and
 * link buttons all pass a command word to MyButtonClick, and the MyRefresh override handles those
 * same words. Hidden labels such as lblMode, lblRowId, lblUniqueId and lblCurrentPosition carry
 * state between postbacks. A second tab builds a search query from dropdowns and fills a grid,
 * from which a row can be opened, printed or exported.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

public partial class Master_EngineerMaster : MyDataPage
{
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {

            // Both values are set on every request before anything else reads them, because the
            // SQL in MyRefresh and searchRecords is built from them.
            TableName = "Engineer_Master";
            TableOrderBy = "Engineer_Name";
            // The position survives postbacks only through this label; a label that is not numeric
            // throws here and is reported by the catch below.
            currentPosition = Convert.ToInt32(lblCurrentPosition.Text);
            if (!IsPostBack)
            {
                // The page file name, its name without extension and the session user are passed
                // in, and the three right labels come back by ref; MyRefresh later compares them
                // with "False".
                IsAuthenticatedUser(System.IO.Path.GetFileName(HttpContext.Current.Request.Url.AbsolutePath),
                    System.IO.Path.GetFileNameWithoutExtension(HttpContext.Current.Request.Url.AbsolutePath),
                    Convert.ToString(Session["UserId"]), ref lblAddRight, ref lblEditRight, ref lblDelRight);
                FunctionClassObj.BindDropDown(ref BR_Code, "SELECT BR_CODE,BRANCH_NAME FROM BRANCH");
                GetData();
                DisplayData();
                // An empty table clears the mode, so ButtonEnableDisable takes its default branch
                // and leaves only Add enabled.
                if (dtMain.Rows.Count <= 0)
                {
                    lblMode.Text = "";
                }
            }
            Master.registerpostback(printExcel);
            Master.registerpostback(printWord);
            // Runs on every request, so button states always match the mode stored in lblMode
            // after any handler changed it on the previous round trip.
            ButtonEnableDisable(lblMode.Text);
        }
        catch (Exception ex)
        {
            Master.DisplayError(ex.Message);
        }
    }
    /// <summary>
    /// Reads only row 0 of dtMain; every call in this page comes right after GetData, which must
    /// have loaded the record for the current position.
    /// </summary>
    public override void DisplayData()
    {
        if (dtMain.Rows.Count > 0)
        {
            lblUniqueId.Text = dtMain.Rows[0]["Engineer_Id"].ToString();
            Engineer_Name.Text = dtMain.Rows[0]["Engineer_Name"].ToString();
            Email.Text = dtMain.Rows[0]["Email_Id"].ToString();
            Mobile_No.Text = dtMain.Rows[0]["Mobile_No"].ToString();
            Address.Text = dtMain.Rows[0]["Address"].ToString();
            FunctionClassObj.SelectValue(ref BR_Code, dtMain.Rows[0]["Br_Code"].ToString());
            // row_id is kept separately from Engineer_Id because SaveCheck and Delete pass it as
            // rowId, while updates are keyed on Engineer_Id.
            lblRowId.Text = dtMain.Rows[0]["row_id"].ToString();
        }
        else
        {
            ClearData();
        }
    }
    public override void ClearData()
    {
        // BR_Code and lblRowId are left as they are, so an emptied form can still show the last
        // selected branch.
        Address.Text = Mobile_No.Text = Email.Text = lblUniqueId.Text = Engineer_Name.Text = string.Empty;
    }
    public void ButtonEnableDisable(string Mode)
    {
        // Any Tool_Bar_Option value other than "Text" or "Image", including empty, shows both the
        // text and the image toolbars.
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
            // While adding, only Save and Cancel work; the buttons that are turned off get the
            // images ending in 1, the same images the default branch uses for disabled buttons.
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
            // In Edit mode every button is enabled and the images without the 1 suffix are
            // restored.
            case "Edit":
                imgBtnSave.Enabled = lnkSave.Enabled = lnkCancel.Enabled = lnkNew.Enabled = lnkDelete.Enabled = imgBtnCancel.Enabled = imgBtnAdd.Enabled = imgBtnDelete.Enabled = true;
                imgBtnFirst.Enabled = lnkFirst.Enabled = lnkPrevious.Enabled = lnkNext.Enabled = lnkLast.Enabled = imgBtnPrevious.Enabled = imgBtnNext.Enabled = imgBtnLast.Enabled = true;
                imgBtnSave.ImageUrl = "~/images/save.png";
                imgBtnCancel.ImageUrl = "~/images/cancel.gif";
                imgBtnAdd.ImageUrl = "~/images/add.png";
                imgBtnDelete.ImageUrl = "~/images/delete2.png";
                imgBtnFirst.ImageUrl = "~/images/previous.png";
                imgBtnPrevious.ImageUrl = "~/images/right.png";
                imgBtnNext.ImageUrl = "~/images/left.png";
                imgBtnLast.ImageUrl = "~/images/last.png";
                break;
            // Covers an empty mode and any unknown value: only Add and New stay usable, so no
            // record can be saved, deleted or browsed.
            default:
                imgBtnAdd.Enabled = lnkNew.Enabled = true;
                imgBtnSave.Enabled = lnkSave.Enabled = lnkCancel.Enabled = lnkDelete.Enabled = imgBtnCancel.Enabled = imgBtnDelete.Enabled = false;
                imgBtnFirst.Enabled = lnkFirst.Enabled = lnkPrevious.Enabled = lnkNext.Enabled = lnkLast.Enabled = imgBtnPrevious.Enabled = imgBtnNext.Enabled = imgBtnLast.Enabled = false;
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
    public override void MyRefresh(string command)
    {
        switch (command)
        {
            case "Add":
                // Only the exact text "False" blocks the action; an empty or any other value lets
                // it through.
                if (lblAddRight.Text == "False")
                {
                    Master.DisplayError("Access Denied.");
                    cancel();
                    return;
                }
                else
                {
                    lblMode.Text = "Add";
                    Engineer_Name.Focus();
                }
                break;
            case "Delete":
                if (lblDelRight.Text == "False")
                {
                    Master.DisplayError("Access Denied.");
                    return;
                }
                else
                {
                    // rowId must be set from lblRowId before the base delete runs. The log entry
                    // still uses the deleted record's name because the form has not been refreshed
                    // yet.
                    rowId = Convert.ToInt32(lblRowId.Text);
                    base.MyRefresh("Delete");
                    AddUserLog("Engineer : " + Engineer_Name.Text + " Deleted.");
                    Master.DisplayMessage("Record deleted successfully!!");
                    // When the last record is gone, mode, row id and position are reset, so the
                    // default button state applies and the next load starts from zero.
                    if (dtMain.Rows.Count == 0)
                    {
                        lblMode.Text = "";
                        lblRowId.Text = "0";
                        lblCurrentPosition.Text = "0";
                    }
                    break;
                }
            case "Save":
                // The edit right also governs saving a new record, so a user with add but not edit
                // rights cannot complete an Add.
                if (lblEditRight.Text == "False")
                {
                    Master.DisplayMessage("Access Denied.");
                    return;
                }
                // An empty mode means no record is being added or edited, so Save does nothing.
                if (lblMode.Text == "") return;
                if (!SaveCheck()) return;
                if (lblMode.Text == "Add")
                {
                    // The engineer name has its apostrophes removed, while the other fields have
                    // them doubled. The same stripping is used in SaveCheck and in the position
                    // lookup, so all three compare the same text. SCOPE_IDENTITY returns the new
                    // key, which is placed into lblUniqueId.
                    lblUniqueId.Text = FunctionClassObj.ExecuteScalarString("INSERT INTO " + TableName +
                        " (Engineer_Name,BR_Code,Email_Id,Mobile_No,Address) VALUES('" + Engineer_Name.Text.Trim().Replace("'", "")
                        + "','" + BR_Code.SelectedValue.Replace("'", "''") + "','" + Email.Text.Trim().Replace("'", "''")
                        + "','" + Mobile_No.Text.Trim().Replace("'", "''")
                        + "','" + Address.Text.Trim().Replace("'", "''") + "');SELECT SCOPE_IDENTITY()");
                    AddUserLog("Engineer : " + Engineer_Name.Text + " Added.");
                }
                else
                {
                    // The row to update is chosen by lblUniqueId; an empty label makes
                    // Convert.ToInt64 throw.
                    FunctionClassObj.ExecuteCommand("UPDATE " + TableName + " SET Engineer_Name = '" + Engineer_Name.Text.Trim().Replace("'", "")
                        + "',BR_Code='" + BR_Code.SelectedValue.Replace("'", "''")
                        + "',Email_id='" + Email.Text.Trim().Replace("'", "''")
                        + "',Mobile_No='" + Mobile_No.Text.Trim().Replace("'", "''")
                        + "',Address='" + Address.Text.Trim().Replace("'", "''")
                        + "' WHERE Engineer_Id = " + Convert.ToInt64(lblUniqueId.Text) + "");
                    AddUserLog("Engineer_Name : " + Engineer_Name.Text + " Edited.");
                }
                Master.DisplayMessage("Record saved sucessfully!!");
                // Recomputes the position as the record's row number in name order. For example,
                // with Ann, Bob and Cal, saving Bob gives 2. The lookup relies on names being
                // unique, which SaveCheck enforces.
                currentPosition = FunctionClassObj.ExecuteScalar("SELECT row_no FROM (SELECT *,row_number() Over (Order By " +
                    TableOrderBy + ") AS row_no FROM " + TableName + ") AS " + TableName + " WHERE " + TableOrderBy +
                    " = '" + Engineer_Name.Text.Trim().Replace("'", "") + "'");
                lblCurrentPosition.Text = Convert.ToString(currentPosition);
                // After either an insert or an update, the form stays on the saved record in Edit
                // mode.
                lblMode.Text = "Edit";
                GetData();
                DisplayData();
                break;
            case "Cancel":
                // Cancel returns to Edit when records exist, otherwise to the empty mode with only
                // Add enabled.
                if (dtMain.Rows.Count > 0)
                {
                    lblMode.Text = "Edit";
                    break;
                }
                lblMode.Text = "";
                break;
            case "First":
            case "Next":
            case "Previous":
            case "Last":
                // Navigation only writes currentPosition back into the label, so the next postback
                // resumes from whatever position is current at this point.
                lblCurrentPosition.Text = Convert.ToString(currentPosition);
                break;
            default:
                break;
        }
        // Runs after every command, including denied or rejected ones that did not return early.
        ButtonEnableDisable(lblMode.Text);
    }
    private bool SaveCheck()
    {
        // The Edit check runs before the duplicate check, so a record changed by another user is
        // reported first. The mode and rowId are passed to CheckExisting along with the name
        // filter.
        rowId = Convert.ToInt32(lblRowId.Text);
        if (lblMode.Text == "Edit" && !FunctionClassObj.CheckTimeStamp(TableName, rowId))
        {
            Master.DisplayError("Record already Edited/Deleted by some other user.");
            return false;
        }
        if (FunctionClassObj.CheckExisting(TableName, "Engineer_Name = '" + Engineer_Name.Text.Trim().Replace("'", "") + "' ", lblMode.Text, rowId))
        {
            Master.DisplayError("Engineer Name already Exists");
            Engineer_Name.Focus();
            return false;
        }
        return true;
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
    /// Toggles the search panel; lnkSearch in lnkNew_Click does the same.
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
    protected void lnkNew_Click(object sender, EventArgs e)
    {
        // This single handler serves every link button and maps each one by its ID to the same
        // command word as the matching image button.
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
    protected void ddSearch1_SelectedIndexChanged(object sender, EventArgs e)
    {
        // The validator for the second criterion is switched on only when a second column is
        // chosen.
        if (ddSearch1.SelectedValue != "--Select--")
        {
            RequiredFieldValidator2.Enabled = true;

        }
        else
        {
            RequiredFieldValidator2.Enabled = false;
        }
    }
    protected void TabContainer1_ActiveTabChanged(object sender, EventArgs e)
    {
        // Opening the search tab clears the first search text and runs searchRecords, which lists
        // every row when no filter is set.
        if (TabContainer1.ActiveTabIndex == 1)
        {
            txtSearch.Text = string.Empty;
            searchRecords();
        }
    }
    public void searchRecords()
    {
        try
        {
            string columnNames = string.Empty;
            for (int i = 0; i < ddSearch.Items.Count; i++)
            {
                // Each item value starts with a one-character type flag followed by the column
                // name, and its text becomes the column alias. A value starting with "n" marks a
                // numeric column, which is checked below.
                if (ddSearch.Items[i].Value != "--Select--")
                {
                    if (columnNames == string.Empty)
                    {
                        columnNames = ddSearch.Items[i].Value.Substring(1) + " AS [" + ddSearch.Items[i].Text + "]";
                    }
                    else
                    {
                        columnNames += ", " + ddSearch.Items[i].Value.Substring(1) + " AS [" + ddSearch.Items[i].Text + "]";
                    }
                }
            }
            // SrNo is numbered in the same TableOrderBy order that Save uses to find a position,
            // so a grid SrNo can be used directly as currentPosition.
            string query = @"SELECT * FROM (SELECT row_number() OVER (ORDER BY " + TableOrderBy + ") SrNo, " + columnNames + " FROM " + TableName + ") " + TableName + "";

            // A filter is added only when there is search text and a column is chosen; otherwise
            // every row is returned.
            if (txtSearch.Text != string.Empty && ddSearch.SelectedValue != "--Select--")
            {
                // The WHERE uses the bracketed alias, which works because the aliases are defined
                // inside the derived table.
                query = query + " WHERE [" + ddSearch.SelectedItem.Text + "]";
                // A non-numeric value for a numeric column reloads the current record and stops
                // the search without running a query.
                if (ddSearch.SelectedValue.Substring(0, 1) == "n" && !(FunctionClassObj.IsDecimal(txtSearch.Text.Trim())))
                {
                    Master.DisplayError("Search Value should be Numeric");
                    currentPosition = Convert.ToInt32(lblCurrentPosition.Text);
                    GetData();
                    DisplayData();
                    txtSearch.Focus();
                    return;
                }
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
                    // Any other operator value is inserted as it stands; for example "=" produces
                    // "[alias]= 'text'".
                    query = query + Search_Opr1.SelectedValue + " '" + txtSearch.Text.Trim().Replace("'", "") + "' ";
                }

                if (ddSearch1.SelectedValue != "--Select--")
                {
                    // The second condition is joined by the radio list's value and is considered
                    // only when the first filter applies.
                    query = query + " " + RadioButtonList1.SelectedValue + " [" + ddSearch1.SelectedItem.Text + "]";
                    if (ddSearch1.SelectedValue.Substring(0, 1) == "n" && !(FunctionClassObj.IsDecimal(txtSearch1.Text.Trim())))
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
            // With no matches, the grid is not rebound and keeps its previous rows, and the
            // position label stays as it was.
            if (dtTemp.Rows.Count == 0)
            {
                Master.DisplayError("No Record Found.");
            }
            else
            {
                // The first match's SrNo becomes the current position, so the form below shows
                // that record.
                lblCurrentPosition.Text = dtTemp.Rows[0]["SrNo"].ToString();
                lblMode.Text = "Edit";
                dgvSearchGrid.DataSource = dtTemp;
                dgvSearchGrid.DataBind();
            }

            // The form is reloaded from the label both with and without matches, so it always
            // shows a valid current record afterwards.
            currentPosition = Convert.ToInt32(lblCurrentPosition.Text);
            GetData();
            DisplayData();
            TabContainer1.ActiveTabIndex = 1;
        }
        catch (Exception ex)
        {
            Master.DisplayError(ex.Message);
        }
    }
    protected void dgvSearchGrid_ItemCommand(object source, DataGridCommandEventArgs e)
    {
        if (e.CommandName == "Edit")
        {
            // Cells[1] holds the row's SrNo, which is the record's position in name order, so it
            // can be loaded directly.
            lblCurrentPosition.Text = e.Item.Cells[1].Text;
            currentPosition = Convert.ToInt32(lblCurrentPosition.Text);
            GetData();
            DisplayData();
            TabContainer1.ActiveTabIndex = 0;
            Panel2.Visible = false;
        }
    }
    protected void printButton_Click(object sender, ImageClickEventArgs e)
    {
        // Column 0 is hidden so it is not included in the rendered HTML; it stays hidden for the
        // rest of this request.
        dgvSearchGrid.Columns[0].Visible = false;
        System.IO.StringWriter stringWrite = new System.IO.StringWriter();
        HtmlTextWriter htmlWrite = new HtmlTextWriter(stringWrite);
        dgvSearchGrid.RenderControl(htmlWrite);
        // The rendered grid is passed through the session under "PrintMe", and the client script
        // PrintOpen is then registered to run.
        Session["PrintMe"] = stringWrite.ToString();
        System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, GetType(), "", "PrintOpen()", true);
    }
    protected void printExcel_Click(object sender, ImageClickEventArgs e)
    {
        // Column 0 is hidden here as well, so it is left out of the Excel and Word exports.
        dgvSearchGrid.Columns[0].Visible = false;
        ExportData(dgvSearchGrid, "Engineer.xls", "Excel");
    }
    protected void printWord_Click(object sender, ImageClickEventArgs e)
    {
        dgvSearchGrid.Columns[0].Visible = false;
        ExportData(dgvSearchGrid, "Engineer.doc", "Word");
    }
}
