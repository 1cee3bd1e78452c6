/*
 * Describes a table of DXF items, with optional items for the first and last place on a page and
 * for the start of a column.
 */
using System.Collections.Generic;

namespace VeltaVex.Reporting.Dxf.Models
{
    public class TableModel
    {
        public IList<DxfItemModel> Items { get; set; }
        public DxfItemModel PageFirstItem { get; set; }
        public DxfItemModel PageLastItem { get; set; }
        public DxfItemModel ColumnFirstItem { get; set; }
        /// <summary>
        /// New tables default to a single column and to polylines enabled.
        /// </summary>
        public int NumberOfColumns { get; set; } = 1;
        public bool EnablePolyline { get; set; } = true;
    }
}
