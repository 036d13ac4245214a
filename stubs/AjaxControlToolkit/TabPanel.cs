// Stand-in for the third-party AjaxControlToolkit library, written for this project.
// It contains only the members this site uses.
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    // One tab of a TabContainer. Markup:
    //   <cc1:TabContainer ID="TabContainer1" runat="server" ActiveTabIndex="0" AutoPostBack="true" OnActiveTabChanged="TabContainer1_ActiveTabChanged">
    //     <cc1:TabPanel ID="TabPanel1" runat="server" HeaderText="Main"><ContentTemplate> ...controls... </ContentTemplate></cc1:TabPanel>
    //   </cc1:TabContainer>
    // ContentTemplate is a single-instance template, so the page parser makes page fields for the
    // controls in it; it is instantiated once, in OnInit, into this panel, which is not a naming
    // container, so those controls keep their plain IDs.
    [ParseChildren(true)]
    [PersistChildren(false)]
    public class TabPanel : WebControl
    {
        private bool instantiated;

        public TabPanel() : base(HtmlTextWriterTag.Div)
        {
        }

        public string HeaderText
        {
            get { return (string)ViewState["HeaderText"] ?? string.Empty; }
            set { ViewState["HeaderText"] = value; }
        }

        [Browsable(false)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [TemplateContainer(typeof(TabPanel))]
        [TemplateInstance(TemplateInstance.Single)]
        public ITemplate ContentTemplate { get; set; }

        // Set by the TabContainer just before rendering.
        internal bool IsActive { get; set; } = true;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            if (ContentTemplate != null && !instantiated)
            {
                instantiated = true;
                ContentTemplate.InstantiateIn(this);
            }
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            if (string.IsNullOrEmpty(CssClass))
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Class, "ajax__tab_panel");
            }
            if (!IsActive)
            {
                writer.AddStyleAttribute(HtmlTextWriterStyle.Display, "none");
            }
            base.AddAttributesToRender(writer);
        }
    }
}
