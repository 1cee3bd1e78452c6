/*
 * Common base for free-layout entries, each wrapping one DXF item.
 */
namespace VeltaVex.Reporting.Dxf.Models
{
    public abstract class FreeLayoutItemModel
    {
        public DxfItemModel Item { get; set; }
    }
}
