// Stand-in for the third-party EO.Web library, written for this project.
// It contains only the members this site uses.
//
// TabStrip markup shape (items are declared directly under <Items>, with a plain Text attribute):
//   <eo:TabStrip ID="TabStrip1" runat="server" OnItemClick="TabStrip1_ItemClick">
//     <Items>
//       <eo:TabItem Text="First" />
//       <eo:TabItem Text="Second" />
//     </Items>
//   </eo:TabStrip>
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace EO.Web
{
    public class TabItem : NavigationItem
    {
    }

    public class NavigationItemEventArgs : EventArgs
    {
        public NavigationItemEventArgs(NavigationItem item)
        {
            Item = item;
        }

        public NavigationItem Item { get; }
    }

    public delegate void NavigationItemEventHandler(object sender, NavigationItemEventArgs e);

    // A row of tabs; each tab is a link that posts back. On the postback SelectedIndex is set to the
    // clicked tab, then ItemClick is raised. SelectedIndex is kept in view state.
    [ParseChildren(true)]
    [PersistChildren(false)]
    public class TabStrip : WebControl, IPostBackEventHandler
    {
        public TabStrip() : base(HtmlTextWriterTag.Div)
        {
        }

        public event NavigationItemEventHandler ItemClick;

        [PersistenceMode(PersistenceMode.InnerProperty)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public List<TabItem> Items { get; } = new List<TabItem>();

        public int SelectedIndex
        {
            get { object o = ViewState["SelectedIndex"]; return o == null ? 0 : (int)o; }
            set { ViewState["SelectedIndex"] = value; }
        }

        protected virtual void OnItemClick(NavigationItemEventArgs e)
        {
            if (ItemClick != null)
            {
                ItemClick(this, e);
            }
        }

        public void RaisePostBackEvent(string eventArgument)
        {
            int index;
            if (int.TryParse(eventArgument, NumberStyles.Integer, CultureInfo.InvariantCulture, out index) && index >= 0 && index < Items.Count)
            {
                SelectedIndex = index;
                OnItemClick(new NavigationItemEventArgs(Items[index]));
            }
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            if (string.IsNullOrEmpty(CssClass))
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Class, "eo-tabstrip");
            }
            base.AddAttributesToRender(writer);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                TabItem item = Items[i];
                writer.AddAttribute(HtmlTextWriterAttribute.Class, i == SelectedIndex ? "eo-tab eo-tab-selected" : "eo-tab");
                writer.AddAttribute(HtmlTextWriterAttribute.Href, Page.ClientScript.GetPostBackClientHyperlink(this, i.ToString(CultureInfo.InvariantCulture)));
                if (!string.IsNullOrEmpty(item.ToolTip))
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Title, item.ToolTip);
                }
                writer.RenderBeginTag(HtmlTextWriterTag.A);
                writer.WriteEncodedText(item.Text);
                writer.RenderEndTag();
            }
        }
    }
}
