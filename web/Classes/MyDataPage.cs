using System;
using System.Data;
using System.IO;
using System.Web.UI;
using System.Web.UI.WebControls;

/// <summary>
/// Base page of every screen: walks the records of TableName in TableOrderBy order one at a time
/// (row number currentPosition into dtMain, with its row version as row_id), runs the toolbar
/// commands, checks the user's rights and writes the user log.
/// </summary>
public class MyDataPage : Page
{
    public FunctionClass FunctionClassObj = new FunctionClass();
    public DataTable dtMain = new DataTable();
    public DataTable dtTemp = new DataTable();
    public string TableName = "";
    public string TableOrderBy = "";
    public int currentPosition;
    public int rowId;

    public void GetData()
    {
        dtMain = FunctionClassObj.GetData("SELECT * FROM (SELECT *,CONVERT(INT, Row_Ver) AS row_id,row_number() OVER (ORDER BY " + TableOrderBy + ") AS row_no FROM " + TableName + ") AS " + TableName + " WHERE row_no = @p0", currentPosition);
    }

    private int RecordCount()
    {
        return FunctionClassObj.ExecuteScalar("SELECT COUNT(*) FROM " + TableName);
    }

    public virtual void DisplayData()
    {
    }

    public virtual void ClearData()
    {
    }

    /// <summary>
    /// Deletes the shown row (by its row version) and loads the nearest row left; the screen keeps
    /// the deleted record until the command ends, so the page can still log and clean up after it.
    /// </summary>
    public virtual void MyRefresh(string command)
    {
        if (command != "Delete")
            return;
        if (FunctionClassObj.ExecuteCommand("DELETE FROM " + TableName + " WHERE CONVERT(INT, Row_Ver) = @p0", rowId) == 0)
            throw new Exception("Record already Edited/Deleted by some other user.");
        currentPosition = Math.Max(1, Math.Min(currentPosition, RecordCount()));
        GetData();
    }

    public void MyButtonClick(string command)
    {
        try
        {
            switch (command)
            {
                case "First":
                    currentPosition = 1;
                    break;
                case "Previous":
                    currentPosition = Math.Max(1, currentPosition - 1);
                    break;
                case "Next":
                    currentPosition = Math.Max(1, Math.Min(currentPosition + 1, RecordCount()));
                    break;
                case "Last":
                    currentPosition = Math.Max(1, RecordCount());
                    break;
            }
            GetData();
            if (command == "Add")
                ClearData();
            else if (command != "Save" && command != "Delete")
                DisplayData();
            MyRefresh(command);
            if (command == "Delete")
                DisplayData();
        }
        catch (Exception ex)
        {
            Administrator_MasterPage master = Master as Administrator_MasterPage;
            if (master == null)
                throw;
            master.DisplayError(ex.Message);
        }
    }

    public void cancel()
    {
        MyButtonClick("Cancel");
    }

    /// <summary>
    /// Sends a visitor without a session to LoginMessage.aspx; user "1" gets every right, others
    /// the rights their Rights_Master row gives for the form.
    /// </summary>
    public void IsAuthenticatedUser(string formUrl, string formName, string userId, ref Label addRight, ref Label editRight, ref Label deleteRight)
    {
        if (string.IsNullOrEmpty(userId))
        {
            Response.Redirect("~/LoginMessage.aspx", false);
            Context.ApplicationInstance.CompleteRequest();
            return;
        }
        bool add = true, edit = true, delete = true;
        if (userId != "1")
        {
            DataTable rights = FunctionClassObj.GetData("SELECT Form_Add,Form_Edit,Form_Delete FROM Rights_Master R JOIN Menu_Master M ON R.Form_Id = M.Form_Id WHERE R.Form_Open = 1 AND M.Form_Url = @p0 AND R.User_Id = @p1", formUrl, FunctionClassObj.StringToInt(userId));
            add = rights.Rows.Count > 0 && FunctionClassObj.StringToBool(rights.Rows[0]["Form_Add"].ToString());
            edit = rights.Rows.Count > 0 && FunctionClassObj.StringToBool(rights.Rows[0]["Form_Edit"].ToString());
            delete = rights.Rows.Count > 0 && FunctionClassObj.StringToBool(rights.Rows[0]["Form_Delete"].ToString());
        }
        addRight.Text = add.ToString();
        editRight.Text = edit.ToString();
        deleteRight.Text = delete.ToString();
    }

    public void AddUserLog(string description)
    {
        FunctionClassObj.ExecuteCommand("INSERT INTO User_Log (User_Id,Log_Date,Log_Desc) VALUES (@p0,GETDATE(),@p1)", FunctionClassObj.StringToInt(Convert.ToString(Session["UserId"])), description);
    }

    /// <summary>Copies each grid row's TextBox, DropDownList, Label or CheckBox named after a column back into that row of the table.</summary>
    public void UpdateDtWithGridView(GridView grid, DataTable table)
    {
        foreach (GridViewRow row in grid.Rows)
        {
            if (row.RowIndex >= table.Rows.Count)
                break;
            foreach (DataColumn column in table.Columns)
            {
                Control control = row.FindControl(column.ColumnName);
                object value;
                if (control is TextBox)
                    value = ((TextBox)control).Text;
                else if (control is DropDownList)
                    value = ((DropDownList)control).SelectedValue;
                else if (control is Label)
                    value = ((Label)control).Text;
                else if (control is CheckBox)
                    value = ((CheckBox)control).Checked;
                else
                    continue;
                try
                {
                    table.Rows[row.RowIndex][column] = value.ToString() == "" && column.DataType != typeof(string) ? DBNull.Value : Convert.ChangeType(value, column.DataType);
                }
                catch (FormatException)
                {
                    table.Rows[row.RowIndex][column] = DBNull.Value;
                }
            }
        }
    }

    /// <summary>Sends the grid as an Excel or Word attachment.</summary>
    public void ExportData(DataGrid grid, string fileName, string format)
    {
        Response.Clear();
        Response.AddHeader("content-disposition", "attachment;filename=" + fileName);
        Response.ContentType = format == "Word" ? "application/msword" : "application/vnd.ms-excel";
        Response.Charset = "";
        StringWriter writer = new StringWriter();
        grid.RenderControl(new HtmlTextWriter(writer));
        Response.Write(writer.ToString());
        Response.End();
    }

    /// <summary>Grids are rendered on their own for export and print.</summary>
    public override void VerifyRenderingInServerForm(Control control)
    {
    }
}
