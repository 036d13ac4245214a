/*
 * Edits stock-in vouchers: a header row in Stock_In_Master with item rows in Stock_In_Item, while
 * keeping the QOH column of Stock_Master in step for each branch and spare part. Between postbacks
 * the item rows live in a DataTable held in Session["InItemStock"]; every grid event first pulls
 * the user's edits back into that table, changes it, stores it and rebinds the grid. Toolbar
 * buttons and links call base.MyButtonClick with a command word, which leads to MyRefresh, and
 * lblMode ("Add", "Edit" or empty) decides which buttons ButtonEnableDisable enables. A save first
 * takes the voucher's old quantities off the stock of its stored branch, then rewrites the item
 * rows and adds each new quantity. A search tab builds a query from dropdown choices and jumps to
 * a record by its row-number position.
 */
using System;
using System.Data;
using System.Drawing;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Web.Services;
using System.Web.Script.Serialization;
using System.Web.Script.Services;
using System.Configuration.Provider;

/// <summary>
/// A new page instance serves each request, so state that must survive a postback is kept in labels
/// (lblMode, lblRowId, lblUniqueId, lblCurrentPosition and the rights labels) or in Session, not in
/// fields of this class.
/// </summary>
public class Master_Stock_In_Master : MyDataPage, System.Web.SessionState.IRequiresSessionState
{
    #region " Controls "

    protected ImageButton imgBtnAdd;
    protected ImageButton imgBtnSave;
    protected ImageButton imgBtnCancel;
    protected ImageButton imgBtnDelete;
    protected ImageButton imgBtnFirst;
    protected ImageButton imgBtnPrevious;
    protected ImageButton imgBtnNext;
    protected ImageButton imgBtnLast;
    protected ImageButton ImageButton1;
    protected Panel PnlIMage;
    protected LinkButton lnkNew;
    protected LinkButton lnkSave;
    protected LinkButton lnkCancel;
    protected LinkButton lnkDelete;
    protected LinkButton lnkFirst;
    protected LinkButton lnkPrevious;
    protected LinkButton lnkNext;
    protected LinkButton lnkLast;
    protected LinkButton lnkSearch;
    protected Panel PnlText;
    protected DropDownList ddSearch;
    protected DropDownList Search_Opr1;
    protected TextBox txtSearch;
    protected RadioButtonList RadioButtonList1;
    protected DropDownList ddSearch1;
    protected DropDownList Search_Opr2;
    protected TextBox txtSearch1;
    protected RequiredFieldValidator RequiredFieldValidator2;
    protected Button BtnSearch;
    protected Panel Panel2;
    protected UpdatePanel UpdatePanel2;
    /// <summary>
    /// Holds the Voucher_No of the shown voucher, or "-1" after ClearData; its text is placed
    /// straight into several SQL statements, so it must stay numeric.
    /// </summary>
    protected Label lblUniqueId;
    protected TextBox Stock_In_Date;
    protected AjaxControlToolkit.CalendarExtender Stock_In_Date_CalendarExtender;
    protected RequiredFieldValidator RequiredFieldValidator3;
    protected AjaxControlToolkit.ValidatorCalloutExtender RequiredFieldValidator3_ValidatorCalloutExtender;
    protected DropDownList Br_Code;
    protected TextBox Desc;
    protected GridView InItemStock;
    protected LinkButton LinkButtonAddOtherCharges;
    protected TextBox Net_Amount;
    protected AjaxControlToolkit.TabPanel TabPanel1;
    protected ImageButton printButton;
    protected ImageButton printExcel;
    protected ImageButton printWord;
    protected DataGrid dgvSearchGrid;
    protected AjaxControlToolkit.TabPanel TabPanel2;
    protected AjaxControlToolkit.TabContainer TabContainer1;
    /// <summary>
    /// Position of the shown record in TableOrderBy order; Page_Load parses it into currentPosition
    /// on every request.
    /// </summary>
    protected Label lblCurrentPosition;
    /// <summary>
    /// The row_id of the shown header row, passed to CheckTimeStamp when an edit is saved.
    /// </summary>
    protected Label lblRowId;
    protected Label lblMode;
    /// <summary>
    /// The three rights labels are compared with the exact text "False"; any other text counts as
    /// allowed.
    /// </summary>
    protected Label lblAddRight;
    protected Label lblEditRight;
    protected Label lblDelRight;
    /// <summary>
    /// "Text" shows only the link toolbar, "Image" only the image toolbar, and any other value
    /// shows both.
    /// </summary>
    protected Label Tool_Bar_Option;
    protected UpdatePanel UpdatePanel1;
    protected UpdateProgress UpdateProgress1;

    #endregion

    #region " My Functions "

    protected System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)Context.Profile; }
    }

    protected ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)Context.ApplicationInstance; }
    }
    /// <summary>
    /// Casts the page's master to Administrator_MasterPage, so the page throws InvalidCastException
    /// if it is ever given another master page.
    /// </summary>
    public new Administrator_MasterPage Master
    {
        get { return ((Administrator_MasterPage)base.Master); }
    }


    /// <summary>
    /// Runs on every request; any exception, including a non-numeric lblCurrentPosition, is caught
    /// and shown through the master page instead of ending the request.
    /// </summary>
    protected void Page_Load(object sender, System.EventArgs e)
    {
        try
        {
            // Set on every request because searchRecords and the position query in MyRefresh paste
            // both names into SQL text.
            TableName = "Stock_In_Master";
            TableOrderBy = "Stock_In_Date";
            currentPosition = Convert.ToInt32(this.lblCurrentPosition.Text);

            if (!IsPostBack)
            {
                // Rights are checked only on the first visit; the result stays in the three rights
                // labels and is read back from them on later postbacks.
                base.IsAuthenticatedUser(Path.GetFileName(HttpContext.Current.Request.Url.AbsolutePath), Path.GetFileNameWithoutExtension(HttpContext.Current.Request.Url.AbsolutePath), System.Convert.ToString(Session["UserId"]), ref lblAddRight, ref lblEditRight, ref lblDelRight);//Sets the User Rights
                FunctionClassObj.BindDropDown(ref this.Br_Code, "SELECT Br_Code,Branch_Name FROM Branch Order By 2");
                GetData();
                DisplayData();
                // With no voucher at all the mode stays empty, so ButtonEnableDisable takes its
                // default branch and leaves only Add/New enabled.
                if (dtMain.Rows.Count <= 0)
                {
                    lblMode.Text = "";
                }
            }
            // These registrations are repeated on every request, not just the first.
            Master.registerpostback(printExcel);
            Master.registerpostback(printWord);
            // Reapplies button states from lblMode on each postback, since Enabled and ImageUrl
            // are set in code rather than kept in fields.
            ButtonEnableDisable(lblMode.Text);
            Master.registerpostback(imgBtnSave);
        }
        catch (Exception ex)
        {
            Master.DisplayError(ex.Message);
        }

    }

    /// <summary>
    /// Shows row 0 of dtMain; an empty dtMain falls through to ClearData. The date is passed
    /// through DateToMDYDate before display, and the item grid is reloaded last for the voucher
    /// number just written into lblUniqueId.
    /// </summary>
    public override void DisplayData()
    {
        if (dtMain.Rows.Count > 0)
        {
            lblUniqueId.Text = dtMain.Rows[0]["Voucher_No"].ToString();
            Stock_In_Date.Text = FunctionClassObj.DateToMDYDate(dtMain.Rows[0]["Stock_In_Date"].ToString());
            Net_Amount.Text = dtMain.Rows[0]["Net_Amount"].ToString();
            Desc.Text = dtMain.Rows[0]["Description"].ToString();
            FunctionClassObj.SelectValue(ref Br_Code, dtMain.Rows[0]["Br_Code"].ToString().Trim());
            lblRowId.Text = dtMain.Rows[0]["row_id"].ToString();
            // Must follow the lblUniqueId assignment, because StockInItem builds its query from
            // that label.
            StockInItem();
        }
        else
        {
            ClearData();
        }
    }
    /// <summary>
    /// Resets the form for a new voucher: lblUniqueId becomes "-1", the date defaults to today as
    /// dd/MM/yyyy and no branch is selected.
    /// </summary>
    public override void ClearData()
    {
        lblUniqueId.Text = "-1";
        Stock_In_Date.Text = System.DateTime.Now.ToString("dd/MM/yyyy");
        Br_Code.SelectedIndex = -1;
        Desc.Text = "";
        // Reloads items for voucher -1; if that gives no rows, FillGrid adds a single blank row
        // with quantity 1.
        StockInItem();
    }

    /// <summary>
    /// Loads the item rows of the voucher in lblUniqueId, joined to Spare_Part_Master for the code.
    /// </summary>
    private void StockInItem()
    {

        // Quantity is selected again as Old_Quantity and Spare_Part_Code again as
        // Spare_Part_Code_Old; GetCalculation compares the code with its _Old copy to tell whether
        // the user typed a different part.
        dtTemp = FunctionClassObj.GetData("SELECT SM.Spare_Part_Id,Quantity,Quantity Old_Quantity,Rate,Amount,Spare_Part_Code Spare_Part_Code_Old,Spare_Part_Code FROM STOCK_IN_Item SM JOIN Spare_Part_Master SPM ON SM.Spare_Part_Id=SPM.Spare_Part_Id WHERE Voucher_NO=" + lblUniqueId.Text);
        // The same DataTable object is stored and then bound, so a blank row that FillGrid adds to
        // an empty table also ends up in the session copy.
        Session["InItemStock"] = dtTemp;
        FillGrid(ref InItemStock, dtTemp);


    }

    /// <summary>
    /// Sets toolbar visibility and then button states from Mode: "Add" enables only Save and
    /// Cancel, "Edit" enables every button, and any other value, including an empty string, enables
    /// only Add/New. Disabled image buttons are given the image paths ending in "1".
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
            case "Add":
                // Entering Add mode also jumps back to the first tab and hides the search panel.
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
    /// Reached through base.MyButtonClick with the command word. An access-denied branch returns
    /// early and skips the final ButtonEnableDisable call, so buttons keep the states Page_Load
    /// already set.
    /// </summary>
    public override void MyRefresh(string command)
    {
        switch (command)
        {
            case "Add":
                if (lblAddRight.Text == "False")
                {
                    Master.DisplayError("Access Denied.");
                    // Calls cancel() and returns, so the page never enters Add mode.
                    cancel();
                    return;
                }
                else
                {

                    lblMode.Text = "Add";
                    this.Stock_In_Date.Focus();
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

                    // rowId and the stored branch are read before base.MyRefresh(command) runs, so
                    // the branch comes from the stored header whatever that call changes.
                    rowId = Convert.ToInt32(lblRowId.Text);
                    string storedBranch = StoredBranch();
                    base.MyRefresh(command);
                    // The stock reversal must come before the item delete below, because
                    // ReverseStock sums quantities from the Stock_In_Item rows that the delete
                    // removes.
                    ReverseStock(storedBranch);
                    FunctionClassObj.ExecuteCommand("DELETE FROM Stock_In_Item WHERE Voucher_No=" + lblUniqueId.Text);
                    base.AddUserLog("Stock_In_Date : " + Stock_In_Date.Text + " Deleted.");
                    Master.DisplayMessage("Record deleted successfully!!");
                    // When nothing is left to show, the mode, row id and position are reset so
                    // only Add stays enabled.
                    if (dtMain.Rows.Count == 0)
                    {
                        lblMode.Text = "";
                        lblRowId.Text = "0";
                        this.lblCurrentPosition.Text = "0";
                    }
                }
                break;
            case "Save":
                if (lblEditRight.Text == "False")
                {
                    Master.DisplayMessage("Access Denied.");
                    return;
                }
                else
                {
                    // An empty mode means no voucher is loaded or being added, so the save is
                    // silently ignored.
                    if (lblMode.Text == "")
                    {
                        return;
                    }

                    if (!SaveCheck())
                        return;
                    // The branch is read from the database before the header is updated, so the
                    // reversal hits the old branch. Example: a voucher stored under branch 2 with
                    // 5 units of part 7 is moved to branch 3; ReverseStock takes 5 off branch 2
                    // and the insert loop then adds 5 to branch 3.
                    string storedBranch = StoredBranch();
                    if (lblMode.Text == "Add")
                    {
                        // Inserts the header and returns SCOPE_IDENTITY() in the same batch; the
                        // new key replaces the "-1" in lblUniqueId, and every statement below
                        // relies on it. Quotes are removed from the date and doubled in the
                        // description.
                        lblUniqueId.Text = FunctionClassObj.ExecuteScalarString("INSERT INTO " + TableName + " (Stock_IN_Date,BR_Code,Net_Amount,Description) VALUES('" + this.FunctionClassObj.DateToMDY(Stock_In_Date.Text.Trim().Replace("'", "")) + "','" + Br_Code.SelectedValue + "','" + this.FunctionClassObj.StringToDecimal(Net_Amount.Text) + "','" + Desc.Text.Trim().Replace("'", "''") + "');SELECT SCOPE_IDENTITY()");
                        base.AddUserLog("Stock In  : " + Stock_In_Date.Text + " Added.");
                    }
                    else
                    {
                        FunctionClassObj.ExecuteCommand("UPDATE " + TableName + " SET " +
                                "Stock_In_Date ='" + FunctionClassObj.DateToMDY(Stock_In_Date.Text.Trim().Replace("'", "")) + "'," +
                                   "BR_Code='" + Br_Code.SelectedValue + "'," +
                                   "Net_Amount='" + FunctionClassObj.StringToDecimal(Net_Amount.Text) + "'," +
                                   "Description='" + Desc.Text.Trim().Replace("'", "''") + "'" +
                               " WHERE Voucher_No =" + lblUniqueId.Text);
                        base.AddUserLog("Stock In  : " + Stock_In_Date.Text + " Edited.");
                    }

                    // For a new voucher the fresh Voucher_No has no item rows yet, so this
                    // reversal changes nothing; for an edit it undoes the quantities saved last
                    // time.
                    ReverseStock(storedBranch);
                    // Items are replaced as a whole: all stored rows are deleted and every current
                    // grid row is inserted again.
                    FunctionClassObj.ExecuteCommand("DELETE FROM Stock_In_Item WHERE Voucher_No=" + lblUniqueId.Text);
                    dtTemp = (DataTable)Session["InItemStock"];
                    // Copies the user's latest grid edits into the session table before its rows
                    // are written.
                    base.UpdateDtWithGridView(InItemStock, dtTemp);
                    for (int i = 0; dtTemp.Rows.Count > i; i++)
                    {
                        // Rows without a positive Spare_Part_Id, such as the blank row FillGrid
                        // adds, are neither inserted nor counted in stock.
                        if (FunctionClassObj.StringToInt(dtTemp.Rows[i]["Spare_Part_ID"].ToString()) > 0)
                        {
                            FunctionClassObj.ExecuteCommand("INSERT INTO Stock_In_Item (VOUCHER_NO,Spare_Part_Id,Quantity,Rate,Amount) VALUES ('" + lblUniqueId.Text + "','" + FunctionClassObj.StringToInt(dtTemp.Rows[i]["Spare_Part_Id"].ToString()) + "','" + FunctionClassObj.StringToDecimal(dtTemp.Rows[i]["Quantity"].ToString()) + "','" + FunctionClassObj.StringToDecimal(dtTemp.Rows[i]["Rate"].ToString()) + "','" + FunctionClassObj.StringToDecimal(dtTemp.Rows[i]["Amount"].ToString()) + "')");

                            // Adds this row's quantity to the branch's stock. An UPDATE with no
                            // matching Stock_Master row affects no rows, so a part with no stock
                            // row for this branch gets no stock change.
                            FunctionClassObj.ExecuteCommand("UPDATE Stock_Master SET QOH =QOH + " + FunctionClassObj.StringToInt(dtTemp.Rows[i]["Quantity"].ToString()) + " WHERE BR_CODE=" + Br_Code.SelectedValue.Trim() + " AND Spare_part_ID =" + FunctionClassObj.StringToInt(dtTemp.Rows[i]["Spare_Part_Id"].ToString()));


                        }
                    }

                    Master.DisplayMessage("Record saved sucessfully!!");
                    // Finds the saved voucher's row number under the same TableOrderBy order used
                    // for navigation. Example: if its Stock_In_Date sorts third, row_no is 3, and
                    // GetData and DisplayData below show it again in Edit mode.
                    currentPosition = this.FunctionClassObj.ExecuteScalar("SELECT row_no FROM (SELECT *,row_number() Over (Order By " + TableOrderBy + ") AS row_no FROM " + TableName + ") AS " + TableName + " WHERE Voucher_No = '" + lblUniqueId.Text + "'");
                    lblCurrentPosition.Text = Convert.ToString(currentPosition);
                    lblMode.Text = "Edit";
                    GetData();
                    DisplayData();
                }
                break;
            case "Cancel":
                // After a cancel the mode returns to Edit if any record exists, otherwise to
                // empty.
                if (dtMain.Rows.Count > 0)
                {
                    lblMode.Text = "Edit";
                }
                else
                {
                    lblMode.Text = "";
                }
                break;
            case "First":
            case "Next":
            case "Previous":
            case "Last":
                // Stores currentPosition in the label, the only place it survives to the next
                // request.
                lblCurrentPosition.Text = Convert.ToString(currentPosition);
                break;
        }
        ButtonEnableDisable(lblMode.Text);
    }

    /// <summary>
    /// Returns false, after showing a message, when the save must stop. In Edit mode the header's
    /// timestamp is checked first, so a row that someone else changed or deleted since loading is
    /// rejected.
    /// </summary>
    private bool SaveCheck()
    {
        rowId = Convert.ToInt32(lblRowId.Text);
        if (lblMode.Text == "Edit")
        {
            if (!FunctionClassObj.CheckTimeStamp(TableName, rowId))
            {
                Master.DisplayError("Record already Edited/Deleted by some other user.");
                return false;
            }
        }


        // Validation runs on the session table after it has been refreshed from the grid, so it
        // sees what the user typed.
        dtTemp = (DataTable)Session["InItemStock"];
        base.UpdateDtWithGridView(InItemStock, dtTemp);
        for (int i = 0; i < dtTemp.Rows.Count; i++)
        {
            // Every row must hold a part, so a leftover blank row blocks the save until it is
            // filled in or deleted.
            if (FunctionClassObj.StringToInt(dtTemp.Rows[i]["Spare_Part_Id"].ToString()) <= 0)
            {
                Master.DisplayError("Spare part code required.");
                return false;
            }
            // Each later row is compared with row i by Spare_Part_Id as text. Example: if rows 1
            // and 3 both hold part 7, the message shows row 3's code and says "row no 1".
            for (int j = i + 1; j < dtTemp.Rows.Count; j++)
            {
                if (dtTemp.Rows[i]["Spare_Part_Id"].ToString() == dtTemp.Rows[j]["Spare_Part_Id"].ToString())
                {
                    Master.DisplayError("Spare Part No. '" + dtTemp.Rows[j]["Spare_Part_Code"].ToString() + "' already exists at row no " + (i + 1));
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>The branch that voucher lblUniqueId is stored under.</summary>
    private string StoredBranch()
    {
        // Reads the branch from the stored header rather than the Br_Code dropdown, which may
        // already hold the user's new choice. The voucher number is passed as an int parameter.
        return FunctionClassObj.ExecuteScalarString("SELECT Br_Code FROM Stock_In_Master WHERE Voucher_No = @p0", FunctionClassObj.StringToInt(lblUniqueId.Text));
    }

    /// <summary>Takes the stored items of voucher lblUniqueId off the stock of branch, before they are replaced or deleted.</summary>
    private void ReverseStock(string branch)
    {
        // The correlated subquery sums this voucher's quantities for each part, so a part entered
        // as 3 and 2 has 5 taken off. The IN filter limits the update to parts on the voucher; for
        // any other part SUM would give NULL and QOH - NULL would set QOH to NULL.
        FunctionClassObj.ExecuteCommand("UPDATE Stock_Master SET QOH = QOH - (SELECT SUM(SI.Quantity) FROM Stock_In_Item SI WHERE SI.Voucher_No = @p0 AND SI.Spare_Part_Id = Stock_Master.Spare_Part_Id) WHERE Br_Code = @p1 AND Spare_Part_Id IN (SELECT Spare_Part_Id FROM Stock_In_Item WHERE Voucher_No = @p0)", FunctionClassObj.StringToInt(lblUniqueId.Text), FunctionClassObj.StringToInt(branch));
    }
    #endregion

    #region " Control Events "
    /// <summary>
    /// The image buttons and the link buttons pass the same command words that MyRefresh switches
    /// on.
    /// </summary>
    protected void imgBtnAdd_Click(object sender, System.Web.UI.ImageClickEventArgs e)
    {
        base.MyButtonClick("Add");
    }
    protected void imgBtnSave_Click(object sender, System.Web.UI.ImageClickEventArgs e)
    {
        base.MyButtonClick("Save");
    }
    protected void imgBtnCancel_Click(object sender, System.Web.UI.ImageClickEventArgs e)
    {
        base.MyButtonClick("Cancel");
    }
    protected void imgBtnDelete_Click(object sender, System.Web.UI.ImageClickEventArgs e)
    {
        base.MyButtonClick("Delete");
    }
    protected void imgBtnFirst_Click(object sender, System.Web.UI.ImageClickEventArgs e)
    {
        base.MyButtonClick("First");
    }
    protected void imgBtnPrevious_Click(object sender, System.Web.UI.ImageClickEventArgs e)
    {
        base.MyButtonClick("Previous");
    }
    protected void imgBtnNext_Click(object sender, System.Web.UI.ImageClickEventArgs e)
    {
        base.MyButtonClick("Next");
    }
    protected void imgBtnLast_Click(object sender, System.Web.UI.ImageClickEventArgs e)
    {
        base.MyButtonClick("Last");
    }
    /// <summary>
    /// Shows or hides the search criteria panel, Panel2, on each click.
    /// </summary>
    protected void ImageButton1_Click(object sender, System.Web.UI.ImageClickEventArgs e)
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

    /// <summary>
    /// One handler serves every toolbar link and dispatches by the sender's ID. The search link
    /// toggles Panel2 just as ImageButton1 does instead of sending a command.
    /// </summary>
    protected void lnkNew_Click(object sender, EventArgs e)
    {
        LinkButton lnk = (LinkButton)sender;
        if (lnk.ID == lnkNew.ID)
        {
            base.MyButtonClick("Add");
        }
        if (lnk.ID == lnkSave.ID)
        {
            base.MyButtonClick("Save");
        }
        if (lnk.ID == lnkCancel.ID)
        {
            base.MyButtonClick("Cancel");
        }
        if (lnk.ID == lnkDelete.ID)
        {
            base.MyButtonClick("Delete");
        }
        if (lnk.ID == lnkFirst.ID)
        {
            base.MyButtonClick("First");
        }
        if (lnk.ID == lnkPrevious.ID)
        {
            base.MyButtonClick("Previous");
        }
        if (lnk.ID == lnkNext.ID)
        {
            base.MyButtonClick("Next");
        }
        if (lnk.ID == lnkLast.ID)
        {
            base.MyButtonClick("Last");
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
    protected void BtnSearch_Click(object sender, EventArgs e)
    {
        searchRecords();
    }
    /// <summary>
    /// RequiredFieldValidator2 is enabled only while a second search column is chosen.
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
    /// Opening the second tab clears the first search text, so searchRecords runs without a filter
    /// and lists every record.
    /// </summary>
    protected void TabContainer1_ActiveTabChanged(object sender, EventArgs e)
    {
        if (TabContainer1.ActiveTabIndex == 1)
        {
            txtSearch.Text = string.Empty;
            searchRecords();
        }
    }
    #endregion

    #region --------------------------Search Panel--------------------------

    /// <summary>
    /// Builds a listing query from ddSearch: each item value is a one-letter type flag followed by
    /// a column expression, and its text becomes the alias. Example: value "nNet_Amount" with text
    /// "Amount" adds "Net_Amount AS [Amount]", and the leading "n" makes the filter value
    /// numeric-only.
    /// </summary>
    public void searchRecords()
    {
        try
        {
            string columnNames = string.Empty;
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

            // The inner select is wrapped and given the table's name as its alias, so WHERE can
            // use the bracketed alias names. SrNo uses the same TableOrderBy order as the save
            // position query, so a SrNo is a valid currentPosition.
            string query = "SELECT * FROM (SELECT row_number() OVER (ORDER BY " + TableOrderBy + ") SrNo, " + columnNames + " FROM " + TableName + ") " + TableName;
            //------------Search ---------------------
            if (txtSearch.Text != string.Empty && ddSearch.SelectedValue != "--Select--")
            {
                query = query + " WHERE [" + ddSearch.SelectedItem.Text + "]";

                if (ddSearch.SelectedValue.Substring(0, 1) == "n")
                {
                    // A non-numeric value for a numeric column stops the search, shows the stored
                    // position's record again and puts focus back in the search box.
                    if (!FunctionClassObj.IsDecimal(txtSearch.Text.Trim()))
                    {
                        Master.DisplayError("Search Value should be Numeric");
                        currentPosition = Convert.ToInt32(this.lblCurrentPosition.Text);
                        GetData();
                        DisplayData();
                        txtSearch.Focus();
                        return;
                    }
                }

                // "Start With", "End With" and "Like" become LIKE patterns; any other operator
                // value is pasted in as SQL text, so "=" with value 5 gives "[Amount]= '5'".
                // Single quotes are removed from the value.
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
                    query = query + Search_Opr1.SelectedValue + " '" + txtSearch.Text.Trim().Replace("'", "") + "' ";
                }



                if (ddSearch1.SelectedValue != "--Select--")
                {
                    // The RadioButtonList1 value is placed between the two conditions as SQL text.
                    query = query + RadioButtonList1.SelectedValue + " [" + ddSearch1.SelectedItem.Text + "]";
                    if (ddSearch1.SelectedValue.Substring(0, 1) == "n")
                    {
                        if (!FunctionClassObj.IsDecimal(txtSearch1.Text.Trim()))
                        {
                            Master.DisplayError("Search Value should be Numeric");
                            currentPosition = Convert.ToInt32(this.lblCurrentPosition.Text);
                            GetData();
                            DisplayData();
                            txtSearch1.Focus();
                            return;
                        }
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

            // With no match the position stays unchanged; otherwise it moves to the first match's
            // SrNo and the mode becomes Edit.
            if (dtTemp.Rows.Count == 0)
            {
                Master.DisplayError("No Record Found.");
            }
            else
            {
                this.lblCurrentPosition.Text = dtTemp.Rows[0]["SrNo"].ToString();
                lblMode.Text = "Edit";
                dgvSearchGrid.DataSource = dtTemp;
                dgvSearchGrid.DataBind();
            }
            // Either way the record at the chosen position is reloaded and the results tab is
            // shown.
            currentPosition = Convert.ToInt32(this.lblCurrentPosition.Text);
            GetData();
            DisplayData();
            TabContainer1.ActiveTabIndex = 1;
        }
        catch (Exception ex)
        {
            Master.DisplayError(ex.Message);
        }
    }

    #endregion
    #region "Search Grid Events"

    /// <summary>
    /// An "Edit" command takes the text of cell 1 as the record position, so the grid's second cell
    /// must hold SrNo; it then reloads that record and returns to the form tab.
    /// </summary>
    protected void dgvSearchGrid_ItemCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
    {
        if (e.CommandName == "Edit")
        {
            this.lblCurrentPosition.Text = e.Item.Cells[1].Text;
            currentPosition = Convert.ToInt32(this.lblCurrentPosition.Text);
            GetData();
            DisplayData();
            TabContainer1.ActiveTabIndex = 0;
            Panel2.Visible = false;
        }

    }
    #endregion
    #region "Printing"

    /// <summary>
    /// Hides column 0, renders the search grid's HTML into Session["PrintMe"] and registers the
    /// client call PrintOpen().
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
    protected void printExcel_Click(object sender, ImageClickEventArgs e)
    {
        // Column 0 is hidden before export as well, so it is left out of the exported file.
        dgvSearchGrid.Columns[0].Visible = false;
        ExportData(dgvSearchGrid, "Engineer.xls", "Excel");
    }
    protected void printWord_Click(object sender, ImageClickEventArgs e)
    {
        dgvSearchGrid.Columns[0].Visible = false;
        ExportData(dgvSearchGrid, "Engineer.doc", "Word");
    }
    #endregion
    /// <summary>
    /// Recomputes the item rows after the grid was edited. dtTemp is the same object stored in
    /// Session, so the changes persist without being stored again. A row whose code differs,
    /// ignoring case, from Spare_Part_Code_Old is looked up, and its id, rate, amount and _Old code
    /// are set from the part master.
    /// </summary>
    private void GetCalculation()
    {
        try
        {
            dtTemp = (DataTable)Session["InItemStock"];
            base.UpdateDtWithGridView(InItemStock, dtTemp);
            for (int i = 0; i < dtTemp.Rows.Count; i++)
            {
                if (dtTemp.Rows[i]["Spare_Part_Code_Old"].ToString().ToLower() != dtTemp.Rows[i]["Spare_Part_Code"].ToString().ToLower())
                {
                    DataTable dt1 = FunctionClassObj.GetData("SELECT Spare_Part_Id,Spare_Part_Code,Spare_part_Price FROM Spare_Part_Master WHERE Spare_Part_Code ='" + dtTemp.Rows[i]["Spare_Part_Code"].ToString().Replace("'", "''") + "'");
                    if (dt1.Rows.Count > 0)
                    {
                        dtTemp.Rows[i]["Spare_Part_Id"] = dt1.Rows[0]["Spare_Part_Id"];
                        dtTemp.Rows[i]["Rate"] = dt1.Rows[0]["Spare_part_Price"];
                        dtTemp.Rows[i]["Amount"] = FunctionClassObj.StringToDecimal(dtTemp.Rows[i]["Quantity"].ToString()) * FunctionClassObj.StringToDecimal(dt1.Rows[0]["Spare_part_Price"].ToString());
                        dtTemp.Rows[i]["Spare_Part_Code_Old"] = dt1.Rows[0]["Spare_Part_Code"].ToString();
                    }
                    else
                    {
                        // An unknown code shows an error but leaves the row's earlier id and rate
                        // in place and carries on with the remaining rows.
                        Master.DisplayError("Spare part does not exist " + dtTemp.Rows[i]["Spare_Part_Code"].ToString());
                    }
                }
                else
                {
                    // For an unchanged code, Amount is Quantity times Rate; for example 4 units at
                    // 12.50 give 50.00.
                    dtTemp.Rows[i]["Amount"] = FunctionClassObj.StringToDecimal(dtTemp.Rows[i]["Quantity"].ToString()) * FunctionClassObj.StringToDecimal(dtTemp.Rows[i]["Rate"].ToString());
                }
            }
            InItemStock.DataSource = dtTemp;
            InItemStock.DataBind();
            // Net_Amount is the sum of Amount over all rows of the table.
            Net_Amount.Text = dtTemp.Compute("SUM(Amount)", "").ToString();
        }
        catch (Exception ex)
        {
            Master.DisplayError(ex.Message);
        }
    }
    /// <summary>
    /// Used to insert, not edit: a new row with quantity 1 goes in at the clicked row's index,
    /// which moves the clicked row down by one.
    /// </summary>
    protected void GridView1_RowEditing(object sender, GridViewEditEventArgs e)
    {
        dtTemp = (DataTable)Session["InItemStock"];
        base.UpdateDtWithGridView(InItemStock, dtTemp);
        DataRow dr = dtTemp.NewRow();
        dr["Quantity"] = 1;
        dtTemp.Rows.InsertAt(dr, e.NewEditIndex);
        Session["InItemStock"] = dtTemp;
        FillGrid(ref InItemStock, dtTemp);
        Net_Amount.Text = dtTemp.Compute("SUM(Amount)", "").ToString();
    }
    /// <summary>
    /// Removes the row at the grid's index, which assumes grid rows line up with table rows. If the
    /// last row is removed, FillGrid puts a blank one back.
    /// </summary>
    protected void GridView1_RowDeleting(object sender, GridViewDeleteEventArgs e)
    {
        dtTemp = (DataTable)Session["InItemStock"];
        base.UpdateDtWithGridView(InItemStock, dtTemp);
        dtTemp.Rows.RemoveAt(e.RowIndex);
        dtTemp.AcceptChanges();
        Session["InItemStock"] = dtTemp;
        FillGrid(ref InItemStock, dtTemp);
        Net_Amount.Text = dtTemp.Compute("SUM(Amount)", "").ToString();
    }
    /// <summary>
    /// For each data row that holds a BR_CODE dropdown, fills it with branches and selects the
    /// value from the session table row with the same index.
    /// </summary>
    protected void GridView1_RowDataBound(Object sender, GridViewRowEventArgs e)
    {
        dtTemp = (DataTable)Session["InItemStock"];
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            DropDownList ddlGrid = (DropDownList)e.Row.FindControl("BR_CODE");
            if (ddlGrid != null)
            {
                FunctionClassObj.BindDropDown(ref ddlGrid, "SELECT BR_CODE,BRANCH_NAME FROM BRANCH ORDER BY 2");
                ddlGrid.SelectedValue = dtTemp.Rows[e.Row.RowIndex]["BR_CODE"].ToString();
            }
        }
    }
    /// <summary>
    /// Appends a blank row with quantity 1 after refreshing the table from the grid, so edits in
    /// the other rows are kept.
    /// </summary>
    protected void LinkButtonAddOtherCharges_Click(object sender, EventArgs e)
    {
        dtTemp = (DataTable)Session["InItemStock"];
        base.UpdateDtWithGridView(InItemStock, dtTemp);
        DataRow dr = dtTemp.NewRow();
        dr["Quantity"] = 1;
        dtTemp.Rows.Add(dr);
        Session["InItemStock"] = dtTemp;
        FillGrid(ref InItemStock, dtTemp);
        Net_Amount.Text = dtTemp.Compute("SUM(Amount)", "").ToString();
    }

    /// <summary>
    /// Binds the table to the grid; a null table leaves the grid as it is. An empty table first
    /// gets one row with quantity 1 so an editable row shows, and that row is added to the caller's
    /// own table.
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
                paraDt.Rows[0]["quantity"] = 1;
                gvPara.DataSource = paraDt;
                gvPara.DataBind();
            }
        }
    }

    /// <summary>
    /// Static autocomplete source for spare part codes, so it builds its own FunctionClass. A
    /// prefix under 4 characters matches codes that start with it; a longer prefix matches
    /// anywhere. For example "AB" gives LIKE 'AB%' and "ABCD" gives LIKE '%ABCD%'. At most 10 codes
    /// come back, in code order.
    /// </summary>
    [ScriptMethod()]
    [WebMethod]
    public static string[] GetCompletionList(string prefixText, int count, string contextKey)
    {
        FunctionClass FunctionClassObj = new FunctionClass();
        DataTable dtRecord;
        string safePrefix = (prefixText ?? string.Empty).Replace("'", "''");
        if (prefixText.Length < 4)
        {
            dtRecord = FunctionClassObj.GetData("SELECT TOP 10 Spare_Part_Code FROM Spare_Part_Master WHERE Spare_Part_Code LIKE '" + safePrefix + "%' ORDER BY Spare_Part_Code ");
        }
        else
        {
            dtRecord = FunctionClassObj.GetData("SELECT TOP 10 Spare_Part_Code  FROM Spare_Part_Master WHERE Spare_Part_Code LIKE '%" + safePrefix + "%' ORDER BY Spare_Part_Code ");
        }
        string[] txt = new string[dtRecord.Rows.Count];
        for (int i = 0; i < dtRecord.Rows.Count; i++)
        {
            txt[i] = dtRecord.Rows[i]["Spare_Part_Code"].ToString();
        }
        return txt;
    }

    /// <summary>
    /// Changing a part code reruns GetCalculation so the row's id, rate, amount and the net total
    /// follow the new code.
    /// </summary>
    protected void Spare_Part_Code_TextChanged(object sender, EventArgs e)
    {
        GetCalculation();
    }
}
