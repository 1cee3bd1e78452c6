/*
 * Holds the ordered list of items placed in a free layout.
 */
using System.Collections.Generic;

namespace VeltaVex.Reporting.Dxf.Models
{
    public class FreeLayoutModel
    {
        public IList<FreeLayoutItemModel> Items { get; set; }
    }
}
