/*
 * Free-layout item placed by explicit position, rotation and scale rather than by another item's
 * boundaries.
 */
namespace VeltaVex.Reporting.Dxf.Models
{
    public class FreeLayoutTransformItemModel : FreeLayoutItemModel
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Rotation { get; set; }
        public double Scale { get; set; }
    }
}
