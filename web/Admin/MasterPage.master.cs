using System.Web.UI.WebControls;

/// <summary>The admin pages' master page: ReportMasterPage's session check, title and logo, plus the message area.</summary>
public partial class Administrator_MasterPage : ReportMasterPage
{
    protected Label lblError;
    protected Label lblMessage;

    public void DisplayError(string error)
    {
        lblError.Text = error;
        lblError.Visible = true;
    }

    public void DisplayMessage(string message)
    {
        lblMessage.Text = message;
        lblMessage.Visible = true;
    }
}
