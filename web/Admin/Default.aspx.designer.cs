public partial class Admin_Home
{
    protected global::System.Web.UI.WebControls.Image HomePageImage;
}
