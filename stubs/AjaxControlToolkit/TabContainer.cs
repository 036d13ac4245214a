// Stand-in for the third-party AjaxControlToolkit library, written for this project.
// It contains only the members this site uses.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    // Tab headers above TabPanels (markup: see TabPanel). Every header click posts back. All visible
    // panels are rendered, inactive ones with display:none, so their inputs always post. The active
    // index is kept in view state and also posted in a hidden input "{UniqueID}$ActiveTab".
    [ParseChildren(typeof(TabPanel))]
    [PersistChildren(true)]
    public class TabContainer : WebControl, IPostBackEventHandler, IPostBackDataHandler
    {
        public TabContainer() : base(HtmlTextWriterTag.Div)
        {
        }

        // Raised after a header click has changed ActiveTabIndex.
        public event EventHandler ActiveTabChanged;

        // Zero-based index into Tabs (hidden tabs count too).
        public int ActiveTabIndex
        {
            get { object o = ViewState["ActiveTabIndex"]; return o == null ? 0 : (int)o; }
            set { ViewState["ActiveTabIndex"] = value; }
        }

        // Accepted for markup compatibility; header clicks always post back.
        public bool AutoPostBack { get; set; }

        // The TabPanels, in markup order (a snapshot; add panels through Controls).
        public List<TabPanel> Tabs => Controls.OfType<TabPanel>().ToList();

        protected override void AddParsedSubObject(object obj)
        {
            // Only panels are kept; whitespace between the panel tags is dropped.
            if (obj is TabPanel)
            {
                Controls.Add((TabPanel)obj);
            }
        }

        protected virtual void OnActiveTabChanged(EventArgs e)
        {
            if (ActiveTabChanged != null)
            {
                ActiveTabChanged(this, e);
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // Makes the page call LoadPostData on the next postback, even though no posted field
            // is named exactly UniqueID.
            if (Page != null)
            {
                Page.RegisterRequiresPostBack(this);
            }
        }

        private string HiddenFieldName => UniqueID + "$ActiveTab";

        // The index actually shown: ActiveTabIndex, or the first visible tab if that one is hidden.
        private int ShownIndex(List<TabPanel> tabs)
        {
            int index = ActiveTabIndex;
            return index >= 0 && index < tabs.Count && tabs[index].Visible ? index : tabs.FindIndex(t => t.Visible);
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            if (string.IsNullOrEmpty(CssClass))
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Class, "ajax__tab_container");
            }
            base.AddAttributesToRender(writer);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            List<TabPanel> tabs = Tabs;
            int shown = ShownIndex(tabs);

            writer.AddAttribute(HtmlTextWriterAttribute.Class, "ajax__tab_header");
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            for (int i = 0; i < tabs.Count; i++)
            {
                if (!tabs[i].Visible)
                {
                    continue;
                }
                string arg = i.ToString(CultureInfo.InvariantCulture);
                writer.AddAttribute(HtmlTextWriterAttribute.Id, tabs[i].ClientID + "_tab");
                writer.AddAttribute(HtmlTextWriterAttribute.Class, i == shown ? "ajax__tab_tab ajax__tab_active" : "ajax__tab_tab");
                writer.AddAttribute(HtmlTextWriterAttribute.Href, Page.ClientScript.GetPostBackClientHyperlink(this, arg));
                writer.RenderBeginTag(HtmlTextWriterTag.A);
                writer.WriteEncodedText(tabs[i].HeaderText);
                writer.RenderEndTag();
            }
            writer.RenderEndTag();

            writer.AddAttribute(HtmlTextWriterAttribute.Class, "ajax__tab_body");
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            for (int i = 0; i < tabs.Count; i++)
            {
                tabs[i].IsActive = i == shown;
                tabs[i].RenderControl(writer); // renders nothing when Visible is false
            }
            writer.RenderEndTag();

            writer.AddAttribute(HtmlTextWriterAttribute.Type, "hidden");
            writer.AddAttribute(HtmlTextWriterAttribute.Name, HiddenFieldName);
            writer.AddAttribute(HtmlTextWriterAttribute.Value, Math.Max(shown, 0).ToString(CultureInfo.InvariantCulture));
            writer.RenderBeginTag(HtmlTextWriterTag.Input);
            writer.RenderEndTag();
        }

        // Header click: the argument is the clicked tab's index.
        public void RaisePostBackEvent(string eventArgument)
        {
            int index;
            if (!int.TryParse(eventArgument, NumberStyles.Integer, CultureInfo.InvariantCulture, out index) || index == ActiveTabIndex)
            {
                return;
            }
            ActiveTabIndex = index;
            OnActiveTabChanged(EventArgs.Empty);
        }

        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            int index;
            if (int.TryParse(postCollection[HiddenFieldName], NumberStyles.Integer, CultureInfo.InvariantCulture, out index))
            {
                ActiveTabIndex = index;
            }
            return false;
        }

        public void RaisePostDataChangedEvent()
        {
        }
    }
}
