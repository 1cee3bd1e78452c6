/*
 * Free-layout item placed relative to another free-layout item that supplies its boundaries.
 */
namespace VeltaVex.Reporting.Dxf.Models
{
    public class FreeLayoutFitItemModel : FreeLayoutItemModel
    {
        public FreeLayoutItemModel BoundariesItem { get; set; }
    }
}
