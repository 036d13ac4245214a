/*
 * Maintains client records in Client_Master and the products each client holds in Client_Products.
 * The page sets TableName, TableOrderBy and currentPosition for the MyDataPage base, fills the
 * form from dtMain, and handles the same command names that its buttons pass to MyButtonClick in
 * its MyRefresh override. State between postbacks is kept in labels: lblMode ("Add", "Edit" or
 * empty), lblCurrentPosition, lblUniqueId (the Client_Id, or -1 when cleared), lblRowId and
 * clientProductID. Search builds a row-numbered SELECT from the ddSearch items and binds it to a
 * grid. Choosing a grid row reloads the main record at that row number. The product grid gvItem is
 * rebuilt from lblUniqueId whenever the client or the tab changes.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.Profile;
using System.IO;
using System.Security;
using System.Drawing;
using System.Resources;

public partial class Master_ClientMaster : MyDataPage, System.Web.SessionState.IRequiresSessionState
{
    #region "Profile & Instances"
    /// <summary>
    /// Gets the profile.
    /// </summary>
    /// <value>The profile.</value>
    protected DefaultProfile Profile
    {
        // Casts Context.Profile to DefaultProfile, so any other profile type throws
        // InvalidCastException here.
        get
        {
            return (DefaultProfile)Context.Profile;
        }
    }
    /// <summary>
    /// Gets the application instance.
    /// </summary>
    /// <value>The application instance.</value>
    protected ASP.global_asax ApplicationInstance
    {
        get
        {
            // Casts the running application object to the page's global_asax type, which gives
            // typed access to it.
            return (ASP.global_asax)Context.ApplicationInstance;
        }
    }
    /// <summary>
    /// Gets the master.
    /// </summary>
    /// <value>The master.</value>
    public Administrator_MasterPage Master
    {
        get
        {
            // Hides base.Master with the typed master page so that registerpostback, DisplayError
            // and DisplayMessage can be called on it.
            return (Administrator_MasterPage)base.Master;
        }
    }
    #endregion
    /// <summary>
    /// Runs on every request. Position and table settings are restored each time, while rights,
    /// dropdowns and the first record load only on the first request.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // Copies the current Email_Id text into the rendered value attribute on every load.
        Email_Id.Attributes.Add("value", Email_Id.Text);

        try
        {
            // Table Details
            TableName = "Client_Master";
            // TableName and TableOrderBy must be set before any data call, because the base data
            // methods, the save lookup and the search query concatenate them into SQL.
            TableOrderBy = "Client_Name";
            // The position survives postbacks only through this label. Non-numeric label text
            // throws here and is reported by the catch block below.
            currentPosition = Convert.ToInt32(lblCurrentPosition.Text);
            // Only on the first request are rights read into the right labels, the branch and
            // product dropdowns bound, and the record at the current position loaded.
            if (!IsPostBack)
            {
                ////////////////////Button Right
                //'@ Check for user is a Authenticated user or Not if not then Redirect to Login page

                base.IsAuthenticatedUser(Path.GetFileName(HttpContext.Current.Request.Url.AbsolutePath), Path.GetFileNameWithoutExtension(HttpContext.Current.Request.Url.AbsolutePath), Convert.ToString(Session["UserId"]), ref lblAddRight, ref lblEditRight, ref lblDelRight);
                // Bind all the dropdown on page

                FunctionClassObj.BindDropDown(ref BR_Code, "SELECT BR_CODE,Branch_Name FROM BRANCH Order By 2");

                //////for Item
                FunctionClassObj.BindDropDown(ref Item_Name, "SELECT PRODUCT_ID,PRODUCT_NAME FROM PRODUCT_MASTER ORDER BY 2");


                // Get Data For Main Page
                GetData();

                // Display Data On Main Page
                DisplayData();

                // With no client rows the mode is cleared, so ButtonEnableDisable takes its
                // default branch and leaves only Add/New enabled.
                if (dtMain.Rows.Count <= 0)
                {
                    lblMode.Text = "";
                }
            }
            // These registrations and the toolbar refresh sit outside the first-load block, so
            // they happen on every request.
            Master.registerpostback(printExcel);
            Master.registerpostback(printWord);
            // Shows or enables the toolbar buttons from the mode label on each request, before any
            // click handler changes the mode.
            ButtonEnableDisable(lblMode.Text);
            Master.registerpostback(imgBtnSave);
        }
        catch (Exception ex)
        {
            // Any exception during load, including a bad position label, is shown through the
            // master page instead of propagating.
            Master.DisplayError(ex.Message);
        }
    }
    /// <summary>
    /// Displays the data.
    /// </summary>
    public override void DisplayData()
    {
        // Only row 0 of dtMain is read. Which record that is depends on how GetData filled dtMain
        // for currentPosition.
        if (dtMain.Rows.Count > 0)
        {
            // Client_Id is kept in lblUniqueId because the UPDATE, the product queries and the
            // product inserts use it as the client key.
            lblUniqueId.Text = dtMain.Rows[0]["Client_Id"].ToString();
            Client_Name.Text = dtMain.Rows[0]["Client_Name"].ToString();
            Client_Code.Text = dtMain.Rows[0]["Client_Code"].ToString();
            Alternate_Mobile_No.Text = dtMain.Rows[0]["Alternate_Mobile_No"].ToString();
            Phone_No.Text = dtMain.Rows[0]["Phone_No"].ToString();
            Email_Id.Text = dtMain.Rows[0]["Email_Id"].ToString();
            Mobile_No.Text = dtMain.Rows[0]["Mobile_No"].ToString();
            Client_Address.Text = dtMain.Rows[0]["Client_Address"].ToString();
            // SelectValue picks the branch in BR_Code from the stored BR_Code value.
            FunctionClassObj.SelectValue(ref BR_Code, dtMain.Rows[0]["BR_Code"].ToString());
            // row_id goes into lblRowId, and SaveCheck and Delete convert it to rowId.
            lblRowId.Text = dtMain.Rows[0]["row_id"].ToString();

            // The product grid is refreshed only after lblUniqueId is set, because ClientsProducts
            // filters by that label.
            ClientsProducts();
        }
        else
        {
            // With no rows the form is blanked instead of left showing a stale record.
            ClearData();
        }
    }

    /// <summary>
    /// Clears the data.
    /// </summary>
    public override void ClearData()
    {
        // The -1 key keeps lblUniqueId numeric, so the ClientsProducts query that follows still
        // has a value to place in its WHERE clause.
        lblUniqueId.Text = "-1";
        Client_Code.Text = Alternate_Mobile_No.Text = Phone_No.Text = Email_Id.Text = Client_Address.Text = Mobile_No.Text = Client_Name.Text = string.Empty;

        // SelectedIndex -1 removes the branch selection instead of choosing the first branch.
        BR_Code.SelectedIndex = -1;

        ClientsProducts();
    }

    /// <summary>
    /// Buttons the enable disable.
    /// </summary>
    /// <param name="Mode">The mode.</param>
    public void ButtonEnableDisable(string Mode)
    {

        // Tool_Bar_Option selects the text-link panel, the image panel, or both panels for any
        // other value, including empty.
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

        // The mode decides which commands are allowed. Add allows only Save/Cancel, Edit allows
        // everything, and any other mode allows only Add/New.
        switch (Mode)
        {
            case "Add":
                // Entering Add switches to the first tab and hides the search panel so that the
                // user works on the form.
                TabContainer1.ActiveTabIndex = 0;
                Panel2.Visible = false;
                imgBtnSave.Enabled = lnkSave.Enabled = lnkCancel.Enabled = imgBtnCancel.Enabled = true;
                // While adding, navigation, Add and Delete are disabled, and their images are
                // switched to the "1"-suffixed files used for the disabled state.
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
                // In Edit mode every toolbar command is enabled and every image is switched back
                // to its normal file.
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
                // Empty or unknown mode, as when no record exists, leaves only Add/New enabled.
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
    /// Myrefreshes the specified command.
    /// </summary>
    /// <param name="command">The command.</param>
    public override void MyRefresh(string command)
    {
        // Each case returns early when rights or validation fail, which skips the final
        // ButtonEnableDisable call.
        switch (command)
        {
            case "Add":
                // Rights are compared with the literal text "False". Any other label text,
                // including empty, lets the command proceed.
                if (lblAddRight.Text == "False")
                {
                    Master.DisplayError("Access Denied.");
                    // A refused Add runs cancel() and returns before the mode changes.
                    cancel();
                    return;
                }
                // Only the mode and focus change here. The form fields are not cleared by this
                // case.
                lblMode.Text = "Add";
                Client_Name.Focus();
                break;

            case "Delete":
                if (lblDelRight.Text == "False")
                {
                    Master.DisplayError("Access Denied.");
                    return;
                }
                // rowId must be set from lblRowId before base.MyRefresh runs, so the base delete
                // works on the displayed record.
                rowId = Convert.ToInt32(lblRowId.Text);
                base.MyRefresh(command);
                // The log text uses the name still showing in Client_Name at this point.
                AddUserLog("Client : " + Client_Name.Text + " Deleted.");
                Master.DisplayMessage("Record deleted successfully!!");

                // After deleting the last client, mode and both position labels are reset, so the
                // next request has no record to restore.
                if (dtMain.Rows.Count == 0)
                {
                    lblMode.Text = "";
                    lblRowId.Text = "0";
                    lblCurrentPosition.Text = "0";
                }
                break;

            case "Save":
                // The edit right guards both new inserts and updates.
                if (lblEditRight.Text == "False")
                {
                    Master.DisplayMessage("Access Denied.");
                    return;
                }
                // An empty mode means no record is loaded and no Add is under way, so Save does
                // nothing.
                if (lblMode.Text == "")
                {
                    return;
                }
                if (!SaveCheck())
                {
                    return;
                }
                // In Add mode the INSERT and SELECT SCOPE_IDENTITY() run as one batch. The
                // returned new Client_Id goes into lblUniqueId so that products can be attached
                // right away.
                if (lblMode.Text == "Add")
                {
                    // Client_Code has its quotes removed, while the other text fields have them
                    // doubled. A code A'1 is stored as A1, and a name O'Neil is stored unchanged
                    // as O'Neil. SaveCheck and the position lookup strip the code the same way.
                    lblUniqueId.Text = FunctionClassObj.ExecuteScalarString("INSERT INTO " + TableName + " (Client_Code,Client_Name,Mobile_No,Alternate_Mobile_No,Phone_No,Client_Address,Email_ID,BR_Code) VALUES('" + Client_Code.Text.Trim().Replace("'", "") + "','" + Client_Name.Text.Trim().Replace("'", "''") + "','" + Mobile_No.Text.Trim().Replace("'", "''") + "','" + Alternate_Mobile_No.Text.Trim().Replace("'", "''") + "','" + Phone_No.Text.Trim().Replace("'", "''") + "','" + Client_Address.Text.Trim().Replace("'", "''") + "','" + Email_Id.Text.Trim().Replace("'", "''") + "','" + BR_Code.SelectedValue + "');SELECT SCOPE_IDENTITY()");

                    AddUserLog("Client Name : " + Client_Name.Text + " Added.");
                }
                else
                {
                    // The update is keyed on the Client_Id held in lblUniqueId, not on lblRowId.
                    FunctionClassObj.ExecuteCommand("UPDATE " + TableName + " SET Client_Code='" + Client_Code.Text.Trim().Replace("'", "") + "',Client_Name='" + Client_Name.Text.Trim().Replace("'", "''") + "',Mobile_No='" + Mobile_No.Text.Trim().Replace("'", "''") + "',Alternate_Mobile_No='" + Alternate_Mobile_No.Text.Trim().Replace("'", "''") + "',Phone_No='" + Phone_No.Text.Trim().Replace("'", "''") + "',Client_Address='" + Client_Address.Text.Trim().Replace("'", "''") + "',Email_Id='" + Email_Id.Text.Trim().Replace("'", "''") + "',BR_Code='" + BR_Code.SelectedValue + "' WHERE Client_ID= " + lblUniqueId.Text);
                    AddUserLog("Client : " + Client_Name.Text + " Edited.");
                }
                Master.DisplayMessage("Record saved sucessfully!!");

                //Get currentPosition from Database...
                currentPosition = FunctionClassObj.ExecuteScalar("SELECT row_no FROM (SELECT *,row_number() Over (Order By " + TableOrderBy + ") AS row_no FROM " + TableName + ") AS " + TableName + " WHERE Client_Code ='" + Client_Code.Text.Trim().Replace("'", "") + "'");
                // The position is the saved client's row number under the Client_Name ordering,
                // found by Client_Code. For clients Ann, Bob and Cid, saving Bob gives position 2,
                // so Bob is what reloads.
                lblCurrentPosition.Text = Convert.ToString(currentPosition);

                // After a save the page always returns to Edit and reloads the record from the
                // database.
                lblMode.Text = "Edit";
                GetData();
                DisplayData();
                break;

            case "Cancel":
                // Cancel returns to Edit when clients exist, otherwise to no mode.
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
                // The label is written from currentPosition so that Page_Load on the next request
                // restores the same record.
                lblCurrentPosition.Text = Convert.ToString(currentPosition);
                break;

            default:
                break;
        }
        // The toolbar is refreshed with whatever mode the command left.
        ButtonEnableDisable(lblMode.Text);
    }

    /// <summary>
    /// Saves the check.
    /// </summary>
    /// <returns>if save check</returns>
    bool SaveCheck()
    {
        // rowId is refreshed here because both the timestamp check and the duplicate checks use
        // it.
        rowId = Convert.ToInt32(lblRowId.Text);
        if (lblMode.Text == "Edit")
        {
            // This check applies only in Edit mode. A false result from CheckTimeStamp means the
            // row changed or disappeared since it was loaded, and the save stops.
            if (!FunctionClassObj.CheckTimeStamp(TableName, rowId))
            {
                Master.DisplayError("Record already Edited/Deleted by some other user.");
                return false;
            }
        }
        // Checks run in order: timestamp, then Client_Code, then Mobile_No, and the first failure
        // stops the save. The code is quote-stripped exactly as in the INSERT and UPDATE, so the
        // comparison matches what is stored.
        if (FunctionClassObj.CheckExisting(TableName, "Client_Code= '" + Client_Code.Text.Trim().Replace("'", "") + "' ", lblMode.Text, rowId))
        {
            Master.DisplayError("Client Code already Exists");
            Client_Code.Focus();
            return false;
        }
        // Mobile_No quotes are doubled here, matching how the INSERT and UPDATE store it.
        if (FunctionClassObj.CheckExisting(TableName, "Mobile_No= '" + Mobile_No.Text.Trim().Replace("'", "''") + "' ", lblMode.Text, rowId))
        {
            Master.DisplayError("Mobile No already Exists");
            Mobile_No.Focus();
            return false;
        }
        return true;
    }
    #region " Control Events "

    /// <summary>
    /// Handles the Click event of the imgBtnAdd control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.Web.UI.ImageClickEventArgs"/> instance containing the event data.</param>
    protected void imgBtnAdd_Click(object sender, ImageClickEventArgs e)
    {
        // Each image button only forwards a fixed command name to MyButtonClick. The same names
        // are handled in MyRefresh.
        MyButtonClick("Add");
    }

    /// <summary>
    /// Handles the Click event of the imgBtnSave control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.Web.UI.ImageClickEventArgs"/> instance containing the event data.</param>
    protected void imgBtnSave_Click(object sender, ImageClickEventArgs e)
    {
        MyButtonClick("Save");
    }


    /// <summary>
    /// Handles the Click event of the imgBtnCancel control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.Web.UI.ImageClickEventArgs"/> instance containing the event data.</param>
    protected void imgBtnCancel_Click(object sender, ImageClickEventArgs e)
    {
        MyButtonClick("Cancel");
    }

    /// <summary>
    /// Handles the Click event of the imgBtnDelete control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.Web.UI.ImageClickEventArgs"/> instance containing the event data.</param>
    protected void imgBtnDelete_Click(object sender, ImageClickEventArgs e)
    {
        MyButtonClick("Delete");
    }

    /// <summary>
    /// Handles the Click event of the imgBtnFirst control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.Web.UI.ImageClickEventArgs"/> instance containing the event data.</param>
    protected void imgBtnFirst_Click(object sender, ImageClickEventArgs e)
    {
        MyButtonClick("First");
    }

    /// <summary>
    /// Handles the Click event of the imgBtnPrevious control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.Web.UI.ImageClickEventArgs"/> instance containing the event data.</param>
    protected void imgBtnPrevious_Click(object sender, ImageClickEventArgs e)
    {
        MyButtonClick("Previous");
    }

    /// <summary>
    /// Handles the Click event of the imgBtnNext control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.Web.UI.ImageClickEventArgs"/> instance containing the event data.</param>
    protected void imgBtnNext_Click(object sender, ImageClickEventArgs e)
    {
        MyButtonClick("Next");
    }

    /// <summary>
    /// Handles the Click event of the imgBtnLast control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.Web.UI.ImageClickEventArgs"/> instance containing the event data.</param>
    protected void imgBtnLast_Click(object sender, ImageClickEventArgs e)
    {
        MyButtonClick("Last");
    }
    #endregion


    #region " Text Button ClicK Event "
    /// <summary>
    /// Handles the Click event of the ImageButton1 control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.Web.UI.ImageClickEventArgs"/> instance containing the event data.</param>
    protected void ImageButton1_Click(object sender, ImageClickEventArgs e)
    {
        // Toggles the search panel on each click.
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
    /// Handles the Click event of the lnkNew control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    protected void lnkNew_Click(object sender, EventArgs e)
    {

        // One handler serves every toolbar link. It branches on the sender's ID, so the cast fails
        // if a non-LinkButton is wired to it.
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
        // lnkSearch toggles the search panel in the same way as ImageButton1.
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

    protected void ddSearch1_SelectedIndexChanged(object sender, EventArgs e)
    {
        // The second condition's validator is enabled only while a second column is chosen, so a
        // one-condition search is not blocked.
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
        // Tab index 2 is the search tab. Entering it clears the search text and runs searchRecords
        // with no filter, which lists every client.
        if (TabContainer1.ActiveTabIndex == 2)
        {
            txtSearch.Text = string.Empty;
            searchRecords();
        }

        /////////////for Item
        ItemClear();
        // The product grid is rebuilt on every tab change after the product editor is cleared.
        ClientsProducts();
    }
    #region " Search "

    /// <summary>
    /// Searches the records.
    /// </summary>
    public void searchRecords()
    {
        try
        {
            // Create SELECT command for MAIN Table
            string columnNames = string.Empty;
            // Each item's Value holds a one-character type prefix followed by the column
            // expression, and its Text becomes the result column alias. An item with Value
            // "nMobile_No" and Text "Mobile" adds "Mobile_No AS [Mobile]" and marks the column as
            // numeric. An empty Value would make Substring(1) throw, and the catch block would
            // report it.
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
            // The inner query numbers rows by TableOrderBy as SrNo, so the outer WHERE can filter
            // on the bracketed alias names and SrNo matches the navigation position.
            string query = "SELECT * FROM (SELECT row_number() OVER (ORDER BY " + TableOrderBy + ") SrNo, " + columnNames + " FROM " + TableName + ") " + TableName;

            // A filter is added only when both a value and a column are given. Otherwise every row
            // is returned.
            if (txtSearch.Text != string.Empty && ddSearch.SelectedValue != "--Select--")
            {
                // The condition targets the alias, which is the item's display Text, because the
                // outer query only sees aliased names.
                query = query + " WHERE [" + ddSearch.SelectedItem.Text + "]";
                // A Value starting with "n" marks a numeric column, and its search text must pass
                // IsDecimal.
                if (ddSearch.SelectedValue.Substring(0, 1) == "n")
                {
                    if (!FunctionClassObj.IsDecimal(txtSearch.Text.Trim()))
                    {
                        // On a non-numeric value the current record is reloaded and the method
                        // returns without running the search or touching the grid.
                        Master.DisplayError("Search Value should be Numeric");

                        // refresh earlier records.
                        currentPosition = Convert.ToInt32(lblCurrentPosition.Text);
                        GetData();
                        DisplayData();
                        txtSearch.Focus();
                        return;
                    }
                }
                // Operator mapping: "Start With" gives LIKE 'v%', "End With" gives LIKE '%v', and
                // "Like" gives LIKE '%v%'. Any other SelectedValue is inserted as the operator
                // text itself, so "=" gives [Col]= 'v'. Quotes are removed from the value.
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

                // The second condition is considered only inside the first one, so it is ignored
                // when no first condition applies. RadioButtonList1's value is inserted as the
                // joining text between the two conditions.
                if (ddSearch1.SelectedValue != "--Select--")
                {
                    query = query + RadioButtonList1.SelectedValue + " [" + ddSearch1.SelectedItem.Text + "]";

                    // The second column gets the same numeric check, applied to txtSearch1.
                    if (ddSearch1.SelectedValue.Substring(0, 1) == "n")
                    {
                        if (!FunctionClassObj.IsDecimal(txtSearch1.Text.Trim()))
                        {
                            Master.DisplayError("Search Value should be Numeric");

                            // refresh earlier records.
                            currentPosition = Convert.ToInt32(lblCurrentPosition.Text);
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

            // Results go into the shared dtTemp field.
            dtTemp = FunctionClassObj.GetData(query);

            // With no rows only a message is shown, and the grid keeps its previous binding.
            if (dtTemp.Rows.Count == 0)
            {
                Master.DisplayError("No Record Found.");
            }
            else
            {
                // The first hit's SrNo becomes the position, so the form shows that record after
                // the reload below.
                lblCurrentPosition.Text = dtTemp.Rows[0]["SrNo"].ToString();
                lblMode.Text = "Edit";
                dgvSearchGrid.DataSource = dtTemp;
                dgvSearchGrid.DataBind();
            }

            // refresh earlier records.
            currentPosition = Convert.ToInt32(lblCurrentPosition.Text);
            // The reload runs whether or not anything was found, so the form always reflects
            // lblCurrentPosition.
            GetData();
            DisplayData();
            // The search tab is shown afterwards in both cases.
            TabContainer1.ActiveTabIndex = 2;

        }
        catch (Exception ex)
        {
            Master.DisplayError(ex.Message);
        }
    }
    #endregion

    #region " Search - Print/Excel/Word "
    /// <summary>
    /// The row's second cell (Cells[1]) is read as the position. That position drives GetData just
    /// as the navigation buttons do.
    /// </summary>
    protected void dgvSearchGrid_ItemCommand(object source, DataGridCommandEventArgs e)
    {
        if (e.CommandName == "Edit")
        {
            lblCurrentPosition.Text = e.Item.Cells[1].Text;
            currentPosition = Convert.ToInt32(lblCurrentPosition.Text);
            GetData();
            DisplayData();
            // The page then returns to the form tab, hides the search panel and clears the product
            // editor so that no product from the previous client stays selected.
            TabContainer1.ActiveTabIndex = 0;
            Panel2.Visible = false;

            ////// for Item
            ItemClear();
        }
    }
    /// <summary>
    /// Handles the Click event of the printButton control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.Web.UI.ImageClickEventArgs"/> instance containing the event data.</param>
    protected void printButton_Click(object sender, ImageClickEventArgs e)
    {
        // The first grid column is hidden before rendering and stays hidden for the rest of this
        // response.
        dgvSearchGrid.Columns[0].Visible = false;
        System.IO.StringWriter stringWrite = new System.IO.StringWriter();
        System.Web.UI.HtmlTextWriter htmlWrite = new System.Web.UI.HtmlTextWriter(stringWrite);
        dgvSearchGrid.RenderControl(htmlWrite);
        // The rendered grid HTML is handed over through Session["PrintMe"], and the client-side
        // PrintOpen() function is then called.
        Session["PrintMe"] = stringWrite.ToString();
        ScriptManager.RegisterClientScriptBlock(Page, GetType(), "", "PrintOpen()", true);
    }

    /// <summary>
    /// Handles the Click event of the printExcel control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.Web.UI.ImageClickEventArgs"/> instance containing the event data.</param>
    protected void printExcel_Click(object sender, ImageClickEventArgs e)
    {
        dgvSearchGrid.Columns[0].Visible = false;
        // The export uses the grid as last bound, with the file name and format given here.
        ExportData(dgvSearchGrid, "Engineer.xls", "Excel");
    }

    /// <summary>
    /// Handles the Click event of the printWord control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.Web.UI.ImageClickEventArgs"/> instance containing the event data.</param>
    protected void printWord_Click(object sender, ImageClickEventArgs e)
    {
        dgvSearchGrid.Columns[0].Visible = false;
        ExportData(dgvSearchGrid, "Engineer.doc", "Word");
    }
    #endregion
    /// <summary>
    /// Saving a product needs the edit right and passes ItemSaveCheck first.
    /// </summary>
    protected void btnSave_Click(object sender, EventArgs e)
    {
        if (lblEditRight.Text == "False")
        {
            Master.DisplayError("Access Denied.");
            return;
        }
        if (ItemSaveCheck())
        {
            // An empty clientProductID means a new product row. The INSERT returns the new
            // Client_Product_ID through SCOPE_IDENTITY, and it is stored so that a second save
            // updates that row.
            if (clientProductID.Text == "")
            {
                // The quantity, sale date and amount go through FunctionClassObj conversions. The
                // AMC date result is concatenated without surrounding quotes, so it stands as a
                // whole SQL literal. The client key is taken from lblUniqueId.
                clientProductID.Text = FunctionClassObj.ExecuteScalarString("INSERT INTO Client_Products (Product_ID,Product_Quantity,Sale_Date,Amc_UpTo_Date,AMC_Amount,Client_ID,Product_Sr_No,Product_Desc) VALUES('" + Item_Name.SelectedValue + "','" + FunctionClassObj.StringToInt(Item_Quantity.Text.Trim()) + "','" + FunctionClassObj.DateToMDY(Sale_Date.Text) + "'," + FunctionClassObj.ConvertMdyWithNull(AMC_upTo_Date.Text) + ",'" + FunctionClassObj.StringToDecimal(AMC_Amount.Text.Trim()) + "'," + lblUniqueId.Text + ",'" + Product_Sr_No.Text.Trim().Replace("'", "''") + "','" + Product_Desc.Text.Trim().Replace("'", "''") + "') SELECT SCOPE_IDENTITY()");
            }
            else
            {
                // The update runs through ExecuteScalarString, and its result is ignored.
                // Client_ID is rewritten from lblUniqueId as well.
                FunctionClassObj.ExecuteScalarString(" UPDATE Client_Products SET Product_ID='" + Item_Name.SelectedValue + "',Product_Quantity='" + FunctionClassObj.StringToInt(Item_Quantity.Text.Trim()) + "',Sale_Date='" + FunctionClassObj.DateToMDY(Sale_Date.Text) + "',AMC_upTo_Date=" + FunctionClassObj.ConvertMdyWithNull(AMC_upTo_Date.Text) + ",AMC_Amount='" + FunctionClassObj.StringToDecimal(AMC_Amount.Text.Trim()) + "',Product_Sr_No='" + Product_Sr_No.Text.Trim().Replace("'", "''") + "',Product_Desc='" + Product_Desc.Text.Trim().Replace("'", "''") + "',Client_ID=" + lblUniqueId.Text + " WHERE Client_product_Id=" + clientProductID.Text + "");
            }
            Master.DisplayMessage("Product saved sucessfully.");
            // The grid is refreshed while the editor fields keep their values.
            ClientsProducts();
        }
    }

    /// <summary>
    /// Cells[2] is read as the Client_Product_ID, which ItemDisplayData then loads.
    /// </summary>
    protected void gvItem_ItemCommand(object source, DataGridCommandEventArgs e)
    {
        if (e.CommandName == "Edit")
        {
            clientProductID.Text = e.Item.Cells[2].Text;
            ItemDisplayData();
            // Tab index 1 is the product editor tab.
            TabContainer1.ActiveTabIndex = 1;
        }
    }
    private void ItemDisplayData()
    {
        // The product row is looked up by the id in clientProductID, and the result goes into the
        // shared dtTemp.
        dtTemp = FunctionClassObj.GetData("SELECT Product_ID,Product_Quantity,Sale_Date,Amc_UpTo_Date,AMC_Amount,Client_ID,Product_Sr_No,Product_Desc FROM Client_Products WHERE Client_Product_Id='" + clientProductID.Text + "'");
        if (dtTemp.Rows.Count > 0)
        {
            FunctionClassObj.SelectValue(ref Item_Name, dtTemp.Rows[0]["Product_ID"].ToString());
            Item_Quantity.Text = dtTemp.Rows[0]["Product_Quantity"].ToString();
            // Stored dates are converted back to the entry format with DateToMDYDate for display.
            Sale_Date.Text = FunctionClassObj.DateToMDYDate(dtTemp.Rows[0]["Sale_Date"].ToString());
            AMC_upTo_Date.Text = FunctionClassObj.DateToMDYDate(dtTemp.Rows[0]["Amc_UpTo_Date"].ToString());
            AMC_Amount.Text = dtTemp.Rows[0]["AMC_Amount"].ToString();
            Product_Sr_No.Text = dtTemp.Rows[0]["Product_Sr_No"].ToString();
            Product_Desc.Text = dtTemp.Rows[0]["Product_Desc"].ToString();
        }
        else
        {
            // If no row is found, the editor is cleared, which also empties clientProductID.
            ItemClear();
        }
    }
    private void ItemClear()
    {
        // The empty clientProductID is the marker for a new product, checked by btnSave_Click,
        // ItemSaveCheck and btnDelete_Click.
        clientProductID.Text = "";
        Item_Name.SelectedIndex = -1;
        Product_Desc.Text = Product_Sr_No.Text = Item_Quantity.Text = Sale_Date.Text = AMC_upTo_Date.Text = AMC_Amount.Text = "";
    }
    public void ClientsProducts()
    {
        // Lists the current client's products joined to their product names. CONVERT style 103
        // renders the dates as day/month/year text.
        gvItem.DataSource = FunctionClassObj.GetData("SELECT Product_Name [Product],Client_Product_ID [C.P.Id],Product_Quantity [Qty],CONVERT(VARCHAR,Sale_Date,103) [S. Date],CONVERT(VARCHAR,Amc_UpTo_Date,103) [AMC DATE],AMC_Amount [AMC AMT] FROM Client_Products CP JOIN Product_Master PM ON CP.Product_ID=PM.Product_Id WHERE Client_ID=" + lblUniqueId.Text);
        gvItem.DataBind();
    }

    private bool ItemSaveCheck()
    {
        // The duplicate check applies only to new rows: same product, client and sale date. When
        // clientProductID is set, as in an edit, the check always passes.
        if (FunctionClassObj.ExecuteScalar("SELECT COUNT(*) FROM Client_Products WHERE Product_Id=" + Item_Name.SelectedValue + " AND Client_ID=" + lblUniqueId.Text + " AND Sale_Date ='" + FunctionClassObj.DateToMDY(Sale_Date.Text) + "'") > 0 && clientProductID.Text == "")
        {
            Master.DisplayError("Record already exist !");
            return false;
        }
        return true;
    }
    protected void btnDelete_Click(object sender, EventArgs e)
    {
        // Deleting a product needs the delete right and a product selected through the grid.
        if (lblDelRight.Text == "False")
        {
            Master.DisplayError("Access Denied.");
            return;
        }
        if (clientProductID.Text != "")
        {
            // After the delete, the grid is refreshed and the editor is cleared, so
            // clientProductID no longer points at the removed row.
            FunctionClassObj.ExecuteCommand("DELETE FROM Client_Products WHERE Client_Product_ID='" + clientProductID.Text + "'");
            ClientsProducts();
            ItemClear();
        }
        else
        {
            Master.DisplayError("Select any Record for deletion !");
        }
    }
    protected void btnCancel_Click(object sender, EventArgs e)
    {
        // Cancel only clears the product editor. The saved product rows are left unchanged.
        ItemClear();
    }
    protected void ImageButton2_Click(object sender, ImageClickEventArgs e)
    {
        // This button also clears the product editor and nothing else.
        ItemClear();
    }
}
