/*
 * Holds the base frame's DXF item and the names of its text tags for page numbers and section
 * name.
 */
namespace VeltaVex.Reporting.Dxf.Models
{
    public class BaseFrameModel
    {
        public DxfItemModel BaseFrameDxfItem { get; set; }
        public string CurrentPageNumberTag { get; set; }
        public string TotalPagesNumberTag { get; set; }
        public string SectionNameTag { get; set; }
    }
}
