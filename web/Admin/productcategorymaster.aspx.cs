/*
 * Maintains product categories, and for each one a grid of escalation rules (branch, days, hours,
 * email) that is kept in Session["EscalationMatrix"] between postbacks. Page_Load sets the table
 * name and sort column that the inherited data methods and this class's SQL are built from, and
 * restores the record position from a label. Every toolbar button and link sends a command string
 * to the inherited MyButtonClick, and the MyRefresh override handles it. The mode lives in lblMode
 * as "Add", "Edit" or empty, and ButtonEnableDisable turns that mode into control states. A save
 * writes the category, then deletes its escalation rows and inserts them again from the session
 * table, while a search tab lets the user jump to a record by row number.
 */
using System;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;

public partial class Master_ProductCategoryMaster : MyDataPage
{
    /// <summary>
    /// Hides the base Master property with a typed one, so calls such as DisplayError,
    /// DisplayMessage and registerpostback need no cast at each use.
    /// </summary>
    public new Administrator_MasterPage  Master
    {
        get { return (Administrator_MasterPage)base.Master; }
    }
   
    /// <summary>
    /// TableName and TableOrderBy are set on every request, before any other step, because the
    /// inherited GetData and the queries below concatenate them into SQL. currentPosition comes
    /// back from lblCurrentPosition because labels keep their text across postbacks; non-numeric
    /// text makes Convert.ToInt32 throw, and the catch shows that message through the master page.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            TableName = "Product_Category_Master";
            TableOrderBy = "Product_Category";
            currentPosition = Convert.ToInt32(lblCurrentPosition.Text);

            if (!IsPostBack)
            {
                // The add, edit and delete rights are written into the three labels by ref, and
                // MyRefresh later compares their text with "False".
                base.IsAuthenticatedUser(Path.GetFileName(HttpContext.Current.Request.Url.AbsolutePath), Path.GetFileNameWithoutExtension(HttpContext.Current.Request.Url.AbsolutePath), Convert.ToString(Session["UserId"]), ref lblAddRight, ref lblEditRight, ref lblDelRight);
                
                GetData();
                DisplayData();
                // Reads one row from Company; ButtonEnableDisable uses this value to choose which
                // toolbar panels to show.
                Tool_Bar_Option.Text = FunctionClassObj.ExecuteScalarString("SELECT TOP 1 Tool_Bar_Option FROM Company");
                // With no records loaded, the mode is cleared so that only New stays enabled.
                if (dtMain.Rows.Count <= 0)
                {
                    lblMode.Text = "";
                }
                



            }
            // These three calls sit outside the first-load branch, so they run on every postback
            // as well.
            Master.registerpostback(printExcel);
                Master.registerpostback(printWord);
                ButtonEnableDisable(lblMode.Text);
        }
        catch (Exception ex)
        {
            Master.DisplayError(ex.Message);
        }
    }

    #region "Methods"
    /// <summary>
    /// Reads only row 0 of dtMain, which must carry the Product_Category_Id, Product_Category and
    /// row_id columns. row_id goes to lblRowId, and SaveCheck and Delete parse it as rowId; the
    /// escalation grid is then reloaded for the id now in lblUniqueId.
    /// </summary>
    public override void DisplayData()
    {
        if (dtMain.Rows.Count > 0)
        {
            lblUniqueId.Text = dtMain.Rows[0]["Product_Category_Id"].ToString();
            Product_Category.Text = dtMain.Rows[0]["Product_Category"].ToString();
            lblRowId.Text = dtMain.Rows[0]["row_id"].ToString();
            Escalation_Matrix();

        }
        else
        {
            ClearData();
        }
    }

    /// <summary>
    /// Setting the id to "-1" makes Escalation_Matrix query rules for category -1, so a new record
    /// starts from that result instead of the previous record's rules.
    /// </summary>
    public override void ClearData()
    {
        lblUniqueId.Text = "-1";        
        Product_Category.Text = string.Empty;
        Escalation_Matrix();

    }

    /// <summary>
    /// Stores the loaded table in Session["EscalationMatrix"], and every grid handler below reads
    /// it back from there, so this must run before any of them. lblUniqueId is placed unquoted in
    /// the WHERE clause and must hold a number. Rows are ordered by branch name, then days, then
    /// hours.
    /// </summary>
    public void Escalation_Matrix()
    {
        Session["EscalationMatrix"] = dtTemp = FunctionClassObj.GetData("SELECT EM.BR_CODE,No_Of_Days,No_Of_Hours,Email_ID FROM Escalation_Matrix EM  JOIN Branch BR ON EM.Br_Code=BR.Br_Code WHERE Product_Category_Id=" + lblUniqueId.Text + " ORDER BY BRanch_Name,No_Of_Days,No_Of_Hours");
        EscalationMatrix.DataSource = dtTemp;
        EscalationMatrix.DataBind();            
    }

    /// <summary>
    /// Works in two independent steps: panels by toolbar option, where any value other than "Text"
    /// or "Image" shows both panels, and then enable state and image by mode.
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
            // In Add mode only Save and Cancel are usable. Navigation, New and Delete are disabled
            // with the greyed "1" images, and the form tab is shown with the search panel hidden.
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

            // In Edit mode every button and link is enabled, with the normal images.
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

            // An empty or unknown mode enables only New, which is the state after the last record
            // is deleted or when the table is empty.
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

    /// <summary>
    /// Handles the command string from MyButtonClick and finishes by resetting the buttons from
    /// lblMode. The early returns skip that final call and leave the state set in Page_Load.
    /// </summary>
    public override void MyRefresh(string command)
    {
        switch (command)
        {
            case "Add":
                // Rights are checked by exact text match, so only "False" blocks the action.
                if (lblAddRight.Text == "False")
                {
                    Master.DisplayError("Access Denied.");
                    cancel();
                    return;
                }

                lblMode.Text = "Add";
                Product_Category.Focus();
                break;

            case "Delete":
                if (lblDelRight.Text == "False")
                {
                    Master.DisplayError("Access Denied.");
                    return;
                }
                // rowId is taken from lblRowId before the base delete runs. The matching
                // escalation rows are then deleted by category id.
                rowId = Convert.ToInt32(lblRowId.Text);
                base.MyRefresh("Delete");
                FunctionClassObj.ExecuteCommand("DELETE FROM Escalation_Matrix WHERE Product_Category_Id=" + lblUniqueId.Text);
                base.AddUserLog("Product_Category : " + Product_Category.Text + " Deleted.");
                Master.DisplayMessage("Record deleted successfully!!");

                // After the last record is deleted, the labels are reset to "0" so that the next
                // Page_Load still parses a number.
                if (dtMain.Rows.Count == 0)
                {
                    lblMode.Text = "";
                    lblRowId.Text = "0";
                    lblCurrentPosition.Text = "0";
                }
                break;

            case "Save":

                // A save needs the edit right even when a new record is being added.
                if (lblEditRight.Text == "False")
                {
                    Master.DisplayMessage("Access Denied.");
                    return;
                }
                // An empty mode means no record is being added or edited, so Save does nothing.
                if (lblMode.Text == "")
                    return;

                if (!SaveCheck())
                {
                    return;
                }

                // In Add mode the insert returns the new identity through SCOPE_IDENTITY, and
                // storing it in lblUniqueId ties the escalation rows inserted below to the new
                // category. Single quotes are removed from the name, so "Men's" is stored as
                // "Mens"; SaveCheck and the position query strip them the same way, so all three
                // compare the same text.
                if (lblMode.Text == "Add")
                {
                    lblUniqueId.Text = FunctionClassObj.ExecuteScalarString("INSERT INTO " + TableName + " (Product_Category) VALUES('" + Product_Category.Text.Trim().Replace("'", "") + "');SELECT SCOPE_IDENTITY()");
                    base.AddUserLog("State : " + Product_Category.Text + " Added.");
                }
                else
                {
                    FunctionClassObj.ExecuteCommand("UPDATE " + TableName
                    + " SET Product_Category = '" + Product_Category.Text.Trim().Replace("'", "") + "'"
                    + " WHERE Product_Category_Id = " + lblUniqueId.Text);
                    AddUserLog("Product_Category : " + Product_Category.Text + " Edited.");
                }
                // Grid edits are copied into the session table, all stored rules for the category
                // are deleted, and only rows whose branch code is above zero are inserted again.
                // Rows without a branch are dropped, and days and hours go through StringToInt.
                dtTemp = (DataTable)Session["EscalationMatrix"];
                base.UpdateDtWithGridView(EscalationMatrix, dtTemp);
                FunctionClassObj.ExecuteCommand("DELETE FROM Escalation_Matrix WHERE Product_Category_Id=" + lblUniqueId.Text);

                for (int i = 0; dtTemp.Rows.Count > i; i++)
                {
                    if (FunctionClassObj.StringToDecimal(dtTemp.Rows[i]["BR_CODE"].ToString()) > 0)
                        FunctionClassObj.ExecuteCommand("INSERT INTO Escalation_Matrix (Product_Category_Id,Br_Code,No_Of_Days,No_Of_Hours,Email_ID) VALUES ('" + lblUniqueId.Text + "','" + dtTemp.Rows[i]["BR_CODE"].ToString().Replace("'", "''") + "','" + FunctionClassObj.StringToInt(dtTemp.Rows[i]["No_OF_Days"].ToString()) + "','" + FunctionClassObj.StringToInt(dtTemp.Rows[i]["No_OF_Hours"].ToString()) + "','" + dtTemp.Rows[i]["Email_ID"].ToString().Replace("'", "''") + "')");
                }
                Master.DisplayMessage("Record saved sucessfully!!");
                // The new position is the saved name's row number when the table is sorted by
                // TableOrderBy. For example, "Bags" among "Apparel", "Bags" and "Shoes" gives 2,
                // and GetData and DisplayData then reload that record. This relies on names being
                // unique, which SaveCheck enforces.
                currentPosition = FunctionClassObj.ExecuteScalar("SELECT row_no FROM (SELECT *,row_number() Over (Order By " + TableOrderBy + ") AS row_no FROM " + TableName + ") AS " + TableName + " WHERE " + TableOrderBy + " = '" + Product_Category.Text.Trim().Replace("'", "") + "'");
                lblCurrentPosition.Text = Convert.ToString(currentPosition);
                lblMode.Text = "Edit";
                GetData();
                DisplayData();
                break;

            // Cancel goes back to Edit when records exist and to the empty mode otherwise.
            case "Cancel":

                if (dtMain.Rows.Count > 0)
                {
                    lblMode.Text = "Edit";
                }
                else
                {
                    lblMode.Text = "";
                }
                break;

            // Copies currentPosition into the label so that the next Page_Load reads it back.
            case "First":
            case "Next":
            case "Previous":
            case "Last":

                lblCurrentPosition.Text = Convert.ToString(currentPosition);
                break;

        }
        ButtonEnableDisable(lblMode.Text);
    }
    #region "Save Check"
    /// <summary>
    /// Shows the first error it finds and returns false. The checks run in this order: concurrency
    /// check (Edit mode only), duplicate name, then each grid row.
    /// </summary>
    private bool SaveCheck()
    {
        rowId = Convert.ToInt32(lblRowId.Text);
        if (lblMode.Text == "Edit")
        {
            // CheckTimeStamp is given the table and rowId, and a false result is reported as an
            // edit or delete by another user.
            if (!FunctionClassObj.CheckTimeStamp(TableName, rowId))
            {
                Master.DisplayError("Record already Edited/Deleted by some other user.");
                return false;
            }
        }

        // CheckExisting also receives the mode and rowId along with the name condition, which is
        // built with the same quote stripping used on save.
        if (FunctionClassObj.CheckExisting(TableName, "Product_Category = '" + Product_Category.Text.Trim().Replace("'", "") + "' ", lblMode.Text, rowId))
        {
                Master.DisplayError("Product Category already Exists");
                Product_Category.Focus();
                return false;
            }
        // The session table is refreshed from the grid here, and Save refreshes it again before it
        // writes.
        dtTemp = (DataTable)Session["EscalationMatrix"];
        base.UpdateDtWithGridView(EscalationMatrix, dtTemp);
        for (int i = 0; i <  dtTemp.Rows.Count; i++)
        {
            // A row with no branch is rejected only when its days or hours are above zero. A fully
            // blank row passes this check and is skipped on save.
            if (FunctionClassObj.StringToDecimal(dtTemp.Rows[i]["BR_CODE"].ToString()) <= 0)
            {
                if (FunctionClassObj.StringToDecimal(dtTemp.Rows[i]["No_Of_Days"].ToString()) > 0 || FunctionClassObj.StringToDecimal(dtTemp.Rows[i]["No_Of_Hours"].ToString()) > 0 )
                {
                    Master.DisplayError("Branch can not be blank  at Row No " + (i + 1));
                    return false; 
                }
            }
            // Compares each row with every later row, using exact text matches on all four
            // columns. For example, rows 1 and 3 that both hold branch 5, 2 days, 0 hours and the
            // same email give "Row No. '3' already exists at row no 1", since the numbering starts
            // at 1.
            for (int j = i + 1; j < dtTemp.Rows.Count; j++)
            {
                if (dtTemp.Rows[i]["BR_CODE"].ToString() == dtTemp.Rows[j]["BR_CODE"].ToString() && dtTemp.Rows[i]["No_Of_Days"].ToString() == dtTemp.Rows[j]["No_Of_Days"].ToString() && dtTemp.Rows[i]["No_Of_Hours"].ToString() == dtTemp.Rows[j]["No_Of_Hours"].ToString() && dtTemp.Rows[i]["Email_ID"].ToString() == dtTemp.Rows[j]["Email_ID"].ToString())
                {
                    Master.DisplayError("Row No. '" + (j + 1) + "' already exists at row no " + (i + 1) );
                    return false;
                }
            }
        }
        return true;
    }
    #endregion

    #endregion

    #region "Buttons"
    /// <summary>
    /// Each image button only passes its command string to the inherited MyButtonClick.
    /// </summary>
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
    /// Toggles the search panel's visibility.
    /// </summary>
    protected void ImageButton1_Click(object sender, ImageClickEventArgs e)
    {

        if (Panel2.Visible == true)
        {
            Panel2.Visible = false;
        }
        else
        {
            Panel2.Visible = true;

        }
    }
    #endregion

    #region "Links"
    /// <summary>
    /// One handler serves every link button and picks the command by comparing the sender's ID. The
    /// checks are separate ifs, and a match on lnkSearch toggles the search panel.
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

        if (lnk.ID == lnkSearch.ID)
        {

            if (Panel2.Visible == true)
            {
                Panel2.Visible = false;
            }
            else
            {
                Panel2.Visible = true;
            }
        }
    }
    #endregion

    protected void BtnSearch_Click(object sender, EventArgs e)
    {
        searchRecords();
    }
    /// <summary>
    /// The second condition's validator is enabled only when a second search column is chosen.
    /// </summary>
    protected void ddSearch1_SelectedIndexChanged(object sender, EventArgs e)
    {

        if (ddSearch1.SelectedValue != "--Select--")
        {
            RequiredFieldValidator2.Enabled = true;
        }
        else
        {
            RequiredFieldValidator2.Enabled = false;
        }
    }
    /// <summary>
    /// Opening tab index 2 clears the search text, so the search lists every record.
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
    /// Each ddSearch item value starts with a one-character type prefix, followed by the column
    /// expression, and the item text becomes that column's bracketed alias. For example, value
    /// "nRate" with text "Rate" gives "Rate AS [Rate]", and a prefix of "n" marks a numeric column.
    /// SrNo uses the same ordering as the position query on save, so a SrNo is a valid record
    /// position.
    /// </summary>
    public void searchRecords()
    {
        try
        {
            string columnNames = string.Empty;
            string query;

            for (int index = 0; index < ddSearch.Items.Count; index++)
            {
                if (ddSearch.Items[index].Value != "--Select--")
                {
                    if (columnNames == string.Empty)
                    {
                        columnNames = ddSearch.Items[index].Value.Substring(1) + " AS [" + ddSearch.Items[index].Text + "]";
                    }
                    else
                    {
                        columnNames = columnNames + ", " + ddSearch.Items[index].Value.Substring(1) + " AS [" + ddSearch.Items[index].Text + "]";
                    }
                }
            }
            query = "SELECT * FROM (SELECT row_number() OVER (ORDER BY " + TableOrderBy + ") SrNo, " + columnNames + " FROM " + TableName + ") " + TableName + "";

            // The filter is added only when search text is entered and a column is chosen. It
            // refers to the alias, which works because the column list is wrapped in a derived
            // table named after TableName.
            if (txtSearch.Text != string.Empty && ddSearch.SelectedValue != "--Select--")
            {
                query = query + " WHERE [" + ddSearch.SelectedItem.Text + "]";

                // If a numeric column gets non-numeric text, the current record is reloaded and
                // the search stops.
                if (ddSearch.SelectedValue.Substring(0, 1) == "n" && !(FunctionClassObj.IsDecimal(txtSearch.Text.Trim())))
                {
                    Master.DisplayError("Search Value should be Numeric");
                    currentPosition = Convert.ToInt32(lblCurrentPosition.Text);
                    GetData();
                    DisplayData();
                    txtSearch.Focus();
                    return;
                }

                // "Start With", "End With" and "Like" add wildcards; any other operator value is
                // placed as it stands between the alias and the quoted value. Single quotes are
                // removed from the text.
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
                    query = query + " " + Search_Opr1.SelectedValue + " '" + txtSearch.Text.Trim().Replace("'", "") + "' ";
                }

                // The selected RadioButtonList1 value is placed between the first and second
                // conditions.
                if (ddSearch1.SelectedValue != "--Select--")
                {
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
                        query = query + " " + Search_Opr2.SelectedValue + " '" + txtSearch1.Text.Trim().Replace("'", "") + "' ";
                    }

                }

            }
            // On a match, the first result's SrNo becomes the current position and the mode
            // becomes Edit; with no match, the position stays as it was. In both cases the record
            // at that position is reloaded and the search tab stays active.
            dtTemp = FunctionClassObj.GetData(query);
            if (dtTemp.Rows.Count == 0)
            {
                Master.DisplayError("No Record Found.");
            }
            else
            {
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
    /// An Edit command on a result row reads the row number from its second cell, loads that
    /// record, and returns to the form tab.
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
    /// Hides the first grid column, renders the grid's HTML into Session["PrintMe"], and runs the
    /// client function PrintOpen.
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
    /// Both exports hide the first grid column before passing the grid to ExportData.
    /// </summary>
    protected void printExcel_Click(object sender, ImageClickEventArgs e)
    {
        dgvSearchGrid.Columns[0].Visible = false;
        base.ExportData(dgvSearchGrid, "City.xls", "Excel");
    }
    protected void printWord_Click(object sender, ImageClickEventArgs e)
    {
        dgvSearchGrid.Columns[0].Visible = false;
        base.ExportData(dgvSearchGrid, "City.doc", "Word");
    }

    /// <summary>
    /// Copies grid edits into the session table, inserts an empty row at the edited index (pushing
    /// the existing row down), and rebinds the grid from that table.
    /// </summary>
    protected void GridView1_RowEditing(object sender, GridViewEditEventArgs e)
    {
        dtTemp = (DataTable)Session["EscalationMatrix"];
        base.UpdateDtWithGridView(EscalationMatrix, dtTemp);
        DataRow dr = dtTemp.NewRow();
        dtTemp.Rows.InsertAt(dr, e.NewEditIndex);
        Session["dtTempOtherCharges"] = dtTemp;
        FillGrid(ref EscalationMatrix, dtTemp);

    }
    /// <summary>
    /// Copies grid edits, removes the row at the given index, and commits the change before storing
    /// and rebinding. FillGrid adds one blank row back if the table is now empty.
    /// </summary>
    protected void GridView1_RowDeleting(object sender, GridViewDeleteEventArgs e)
    {
        dtTemp = (DataTable)Session["EscalationMatrix"];
        base.UpdateDtWithGridView(EscalationMatrix, dtTemp);
        dtTemp.Rows.RemoveAt(e.RowIndex);
        dtTemp.AcceptChanges();
        Session["EscalationMatrix"] = dtTemp;
        FillGrid(ref EscalationMatrix, dtTemp);
     
    }
    /// <summary>
    /// For each data row, fills the branch dropdown from Branch and selects the code at the same
    /// index in the session table. This relies on grid rows and table rows matching one to one.
    /// </summary>
    protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        dtTemp = (DataTable)Session["EscalationMatrix"];
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            DropDownList   BR_CODE = ((DropDownList)e.Row.FindControl("BR_CODE"));
            if (BR_CODE  != null)
            {
                FunctionClassObj.BindDropDown (ref BR_CODE,"SELECT BR_CODE,BRANCH_NAME FROM BRANCH ORDER BY 2");
                BR_CODE.SelectedValue = dtTemp.Rows[e.Row.RowIndex]["BR_CODE"].ToString();
            }
        }
    }
    /// <summary>
    /// Copies grid edits, then appends an empty rule row at the end.
    /// </summary>
    protected void LinkButtonAddOtherCharges_Click(object sender, EventArgs e)
    {
        dtTemp = (DataTable)Session["EscalationMatrix"];
        base.UpdateDtWithGridView(EscalationMatrix, dtTemp);
        DataRow dr = dtTemp.NewRow();
        dtTemp.Rows.Add(dr);
        Session["EscalationMatrix"] = dtTemp;
        FillGrid(ref EscalationMatrix, dtTemp);
    }

    /// <summary>
    /// An empty table gets one blank row so the grid still shows a row for entry, and that row is
    /// added to the caller's own table. A null table leaves the grid unbound.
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
            }
        } 
    }

}
