/*
 * Searches complaints by the filled-in filters and lets the user assign an engineer to each listed
 * complaint. On first load it fills the branch, status and product lists and reads a row cap. A
 * search click builds a WHERE fragment, runs one query into dtTemp and binds the grid. Binding
 * each row fills that row's engineer list from dtTemp for its branch, so dtTemp must be set before
 * DataBind. The assign button writes the chosen engineer back to that complaint.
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

public partial class Admin_ComplaintSearch : MyDataPage
{
    protected void Page_Load(object sender, EventArgs e)
    {

        // Cleared on every request, so an earlier "No Record found." does not stay on screen after
        // a later postback.
        lblMsg.Text = "";

        if (!IsPostBack)
        {


            // Passes both the page file name and its bare name, for example "ComplaintSearch.aspx"
            // and "ComplaintSearch", plus the three right labels by reference.
            IsAuthenticatedUser(Path.GetFileName(HttpContext.Current.Request.Url.AbsolutePath), Path.GetFileNameWithoutExtension(HttpContext.Current.Request.Url.AbsolutePath), Convert.ToString(Session["UserId"]), ref lblAddRight, ref lblEditRight, ref lblDelRight);

            FunctionClassObj.BindDropDown(ref BR_Code, "SELECT BR_CODE,BRANCH_NAME FROM BRANCH ORDER BY 2");



            FunctionClassObj.BindDropDown(ref Complain_Status, "SELECT Complain_Status_ID,Complain_Status FROM Complain_Status_MASTER ORDER BY 2");

            FunctionClassObj.BindDropDown(ref Client_products, "SELECT Product_ID,Product_Name FROM Product_Master ORDER BY 2");
            // The row cap is read once into a label, and the search reads it back from there on
            // later postbacks.
            lblNo_Of_record.Text = FunctionClassObj.ExecuteScalarString("SELECT No_OF_Records FROM Company");
        }




    }

    private static string SqlText(string value)
    {
        // Doubles single quotes before the value is placed inside a quoted SQL literal, so
        // "O'Brien" becomes "O''Brien"; null passes through as null.
        return value == null ? null : value.Replace("'", "''");
    }

    protected void btnSearch_Click(object sender, EventArgs e)
    {
        string strWhere = "";

        // With both dates, the filter is an inclusive range; with only one date, it is an
        // open-ended bound. Each date goes through DateToMDY before it is quoted.
        if (Complaint_Date_From.Text != "" && Complaint_Date_To.Text != "")
        {
            strWhere = strWhere + " AND Complaint_Date>='" + SqlText(FunctionClassObj.DateToMDY(Complaint_Date_From.Text)) + "' AND Complaint_Date <='" + SqlText(FunctionClassObj.DateToMDY(Complaint_Date_To.Text)) + "'";
        }
        else if (Complaint_Date_From.Text != "")
        {
            strWhere = strWhere + " AND Complaint_Date>='" + SqlText(FunctionClassObj.DateToMDY(Complaint_Date_From.Text)) + "'";

        }
        else if (Complaint_Date_To.Text != "")
        {
            strWhere = strWhere + " AND Complaint_Date <='" + SqlText(FunctionClassObj.DateToMDY(Complaint_Date_To.Text)) + "'";

        }


        // Index 0 adds no branch filter; the same rule holds for the status and product lists
        // below.
        if (BR_Code.SelectedIndex > 0)
        {
            strWhere = strWhere + " AND CM.BR_Code=" + FunctionClassObj.StringToInt(BR_Code.SelectedValue);
        }
        if (Complaint_No.Text!="")
        {
            strWhere = strWhere + " AND Complaint_No='" + SqlText(Complaint_No.Text) + "'";
        }

        if (Mobile_No.Text != "")
        {
            strWhere = strWhere + " AND Mobile_No='" + SqlText(Mobile_No.Text) + "'";
        }

        //complaint close


        if (Complain_Close_Date.Text != "" && Complain_Close_To.Text != "")
        {
            strWhere = strWhere + " AND Close_Date>='" + SqlText(FunctionClassObj.DateToMDY(Complain_Close_Date.Text)) + "' AND Close_Date <='" + SqlText(FunctionClassObj.DateToMDY(Complain_Close_To.Text)) + "'";
        }
        else if (Complain_Close_Date.Text != "")
        {
            strWhere = strWhere + " AND Close_Date>='" + SqlText(FunctionClassObj.DateToMDY(Complain_Close_Date.Text)) + "'";

        }
       
        else if (Complain_Close_To.Text != "")
        {
            strWhere = strWhere + " AND Close_Date <='" + SqlText(FunctionClassObj.DateToMDY(Complain_Close_To.Text)) + "'";

        }


       

        //Complaint Status
        if (Complain_Status.SelectedIndex > 0)
        {
            strWhere = strWhere + " AND Complaint_Status=" + FunctionClassObj.StringToInt(Complain_Status.SelectedValue);
        }
        if (Client_products.SelectedIndex > 0)
        {
            strWhere = strWhere + " AND CM.Product_ID=" + FunctionClassObj.StringToInt(Client_products.SelectedValue);
        }

        // Index 0 adds no filter. Index 1 keeps online complaints, 2 keeps rows whose flag is null
        // or 0, and 3 keeps rows with a non-empty close date.
        if (RbComplaintType.SelectedIndex == 1)
        {
            strWhere += " AND Online_Complaint=1";
        }
        if (RbComplaintType.SelectedIndex == 2)
        {
            strWhere += " AND (Online_Complaint IS NULL OR Online_Complaint =0) ";
        }
        if (RbComplaintType.SelectedIndex == 3)
        {
            strWhere += " AND (Close_Date IS NOT NULL AND Close_Date !='') ";
        }

        // Index 1 keeps complaints with a positive Engineer_Id, and index 2 keeps those with zero
        // or less.
        if (RbCompAssignOrNot.SelectedIndex == 1)
        {
            strWhere += " AND Engineer_Id>0 ";
        }

        if (RbCompAssignOrNot.SelectedIndex == 2)
        {
            strWhere += " AND Engineer_Id<=0 ";
        }

        // "where 1=1" lets every filter start with AND. A cap of 50 adds "TOP 50", while a cap of
        // 0 or less returns all rows. The result is kept in dtTemp for RowDataBound.
        GridView1.DataSource = dtTemp = FunctionClassObj.GetData("SELECT " + (FunctionClassObj.StringToInt(lblNo_Of_record.Text) > 0 ? " TOP " + FunctionClassObj.StringToInt(lblNo_Of_record.Text) : "") + " Row_Number()OVER(ORDER BY dt desc) SR_NO,Complaint_ID,Complaint_No,CONVERT(VARCHAR,Complaint_Date,103)Complaint_Date,Mobile_No,Client_Name,Product_Name,CONVERT(VARCHAR,Close_Date,103 )Close_Date,Complaint_Remarks,CM.Br_Code,Complain_Type,CM.Engineer_Id FROM Complain_Master CM  JOIN Product_Master PM ON CM.Product_Id = PM.Product_Id  LEFT JOIN Complain_Type_Master CTM ON CTM.Complain_Type_ID =CM.Complaint_Type  LEFT JOIN Branch BR ON BR.Br_code=CM.BR_Code JOIN Complain_Status_Master CSM ON CSM.Complain_Status_ID = CM.Complaint_Status where 1=1 " + strWhere + " ORDER BY dt desc");
        
        GridView1.DataBind();
        if (GridView1.Rows.Count<= 0)
        {
            lblMsg.Text = "No Record found.";

        }
        
    }
   
    protected void btnAssign_Click(object sender, EventArgs e)
    {
        Button btnAssign = (Button)sender;
        if (btnAssign != null)
        {
            // CommandName is read as a 1-based row position, so "3" picks Rows[2]; CommandArgument
            // carries the complaint id.
            DropDownList ddlEngineer = (DropDownList)GridView1.Rows[FunctionClassObj.StringToInt(btnAssign.CommandName) - 1].FindControl("Engineer_Id");




            // Saves the engineer chosen in that row's list onto the complaint, then marks the
            // button red as "Assigned".
            FunctionClassObj.ExecuteCommand("Update Complain_Master Set Engineer_Id =" + FunctionClassObj.StringToInt(ddlEngineer.SelectedValue) + " WHERE Complaint_Id=" + FunctionClassObj.StringToInt(btnAssign.CommandArgument));
            btnAssign.Text = "Assigned";
            btnAssign.ForeColor = System.Drawing.Color.Red;

        }
    }
    protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            DropDownList ddlEngineer=(DropDownList)e.Row.FindControl("Engineer_ID");
            if (ddlEngineer != null)
            {
                
                    // RowIndex is used to index dtTemp directly, which needs grid rows and table
                    // rows in the same order. Each row's list holds only the engineers of that
                    // row's branch.
                    FunctionClassObj.BindDropDown(ref ddlEngineer, "SELECT ENGINEER_ID,ENGINEER_NAME FROM ENGINEER_MASTER WHERE BR_CODE=" + FunctionClassObj.StringToInt(dtTemp.Rows[e.Row.RowIndex]["BR_CODE"].ToString()) + " order by 2");

                    // Preselects the engineer already stored on the complaint.
                    FunctionClassObj.SelectValue(ref ddlEngineer, dtTemp.Rows[e.Row.RowIndex]["Engineer_ID"].ToString());

                
            }


        }
    }
}
