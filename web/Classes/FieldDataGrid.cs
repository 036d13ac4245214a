using System;
using System.Collections;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Site
{
    /// <summary>
    /// A DataGrid whose auto-generated columns may have dots in their names (e.g. [C.P.Id]): Mono's
    /// BoundColumn reads the field through DataBinder.Eval, which takes the dots for a property path,
    /// where .NET reads the field by its name. Such columns are shown here by their name.
    /// </summary>
    public class DataGrid : System.Web.UI.WebControls.DataGrid
    {
        protected override ArrayList CreateColumnSet(PagedDataSource dataSource, bool useDataSource)
        {
            ArrayList columns = base.CreateColumnSet(dataSource, useDataSource);
            for (int i = 0; i < columns.Count; i++)
            {
                BoundColumn column = columns[i] as BoundColumn;
                if (column != null && column.DataField.Contains("."))
                    columns[i] = new FieldColumn { Field = column.DataField, HeaderText = column.HeaderText };
            }
            return columns;
        }

        private class FieldColumn : DataGridColumn
        {
            public string Field;

            public override void InitializeCell(TableCell cell, int columnIndex, ListItemType itemType)
            {
                base.InitializeCell(cell, columnIndex, itemType);
                if (itemType != ListItemType.Header && itemType != ListItemType.Footer)
                    cell.DataBinding += (sender, e) =>
                    {
                        string text = Convert.ToString(DataBinder.GetPropertyValue(((DataGridItem)cell.NamingContainer).DataItem, Field));
                        cell.Text = text == "" ? "&nbsp;" : text;
                    };
            }
        }
    }
}
