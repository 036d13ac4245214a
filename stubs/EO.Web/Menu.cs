// Stand-in for the third-party EO.Web library, written for this project.
// It contains only the members this site uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace EO.Web
{
    // Base of MenuItem and TabItem.
    public class NavigationItem
    {
        public string Text { get; set; } = string.Empty;

        public string NavigateUrl { get; set; } = string.Empty;

        public string ToolTip { get; set; } = string.Empty;
    }

    public class MenuItem : NavigationItem
    {
        public List<MenuItem> SubItems { get; } = new List<MenuItem>();
    }

    // Copies a column of the leaf row into a property ("NavigateUrl", "Text" or "ToolTip") of the leaf item.
    public class DataBinding
    {
        public string DataField { get; set; } = string.Empty;

        public string Property { get; set; } = string.Empty;
    }

    // A data-bound menu. Markup: <eo:Menu ID="Menu1" runat="server" />; it is filled from code:
    // DataSource (DataTable or DataView), DataFields "Level1Column|Level2Column", Bindings, DataBind().
    // One item per distinct value of a level's column (in row order), and one leaf item per row.
    // Renders <ul class="eo-menu"><li><span>Type</span><ul><li><a href="...">Name</a></li></ul></li></ul>;
    // relative URLs are resolved against the folder of the page or user control holding the menu.
    // Items are not kept in view state: call DataBind on every request.
    public class Menu : WebControl
    {
        public Menu() : base(HtmlTextWriterTag.Ul)
        {
        }

        public object DataSource { get; set; }

        public string DataFields { get; set; } = string.Empty;

        public List<DataBinding> Bindings { get; } = new List<DataBinding>();

        // Adds tabindex to group headings and shows a group's items while it has focus.
        public bool EnableKeyboardNavigation { get; set; }

        public List<MenuItem> Items { get; } = new List<MenuItem>();

        protected override void OnDataBinding(EventArgs e)
        {
            base.OnDataBinding(e);
            DataView view = DataSource as DataView ?? (DataSource as DataTable)?.DefaultView;
            Items.Clear();
            if (view != null)
            {
                string[] fields = DataFields.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                Items.AddRange(Build(view.Cast<DataRowView>().ToList(), fields, 0));
            }
        }

        private List<MenuItem> Build(List<DataRowView> rows, string[] fields, int level)
        {
            var items = new List<MenuItem>();
            if (level >= fields.Length - 1)
            {
                foreach (DataRowView row in rows)
                {
                    var item = new MenuItem { Text = fields.Length > 0 ? Convert.ToString(row[fields[level]]) : string.Empty };
                    foreach (DataBinding binding in Bindings)
                    {
                        string value = Convert.ToString(row[binding.DataField]);
                        switch (binding.Property)
                        {
                            case "NavigateUrl": item.NavigateUrl = value; break;
                            case "Text": item.Text = value; break;
                            case "ToolTip": item.ToolTip = value; break;
                        }
                    }
                    items.Add(item);
                }
                return items;
            }
            foreach (var group in rows.GroupBy(r => Convert.ToString(r[fields[level]])))
            {
                var item = new MenuItem { Text = group.Key };
                item.SubItems.AddRange(Build(group.ToList(), fields, level + 1));
                items.Add(item);
            }
            return items;
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            if (string.IsNullOrEmpty(CssClass))
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Class, "eo-menu");
            }
            base.AddAttributesToRender(writer);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<style>.eo-menu ul{display:none}.eo-menu li:hover>ul,.eo-menu li:focus-within>ul{display:block}</style>");
            base.Render(writer);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            RenderItems(writer, Items);
        }

        private void RenderItems(HtmlTextWriter writer, List<MenuItem> items)
        {
            foreach (MenuItem item in items)
            {
                writer.RenderBeginTag(HtmlTextWriterTag.Li);
                if (!string.IsNullOrEmpty(item.ToolTip))
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Title, item.ToolTip);
                }
                if (!string.IsNullOrEmpty(item.NavigateUrl))
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Href, ResolveUrl(item.NavigateUrl));
                    writer.RenderBeginTag(HtmlTextWriterTag.A);
                }
                else
                {
                    if (EnableKeyboardNavigation)
                    {
                        writer.AddAttribute(HtmlTextWriterAttribute.Tabindex, "0");
                    }
                    writer.RenderBeginTag(HtmlTextWriterTag.Span);
                }
                writer.WriteEncodedText(item.Text);
                writer.RenderEndTag();
                if (item.SubItems.Count > 0)
                {
                    writer.RenderBeginTag(HtmlTextWriterTag.Ul);
                    RenderItems(writer, item.SubItems);
                    writer.RenderEndTag();
                }
                writer.RenderEndTag();
            }
        }
    }
}
