namespace ASP
{
    /// <summary>The application class the pages' ApplicationInstance boilerplate refers to.</summary>
    public class global_asax : System.Web.HttpApplication
    {
    }
}
