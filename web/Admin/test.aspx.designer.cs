public partial class Admin_Test
{
    protected global::System.Web.UI.WebControls.GridView Grid1;
    protected global::System.Web.UI.WebControls.ListBox ListBox1;
    protected global::EO.Web.TabStrip TabStrip1;
}
