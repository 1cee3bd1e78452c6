/*
 * Groups the report's base frame, borders layer name, table and free-layout definitions in one
 * object.
 */
namespace VeltaVex.Reporting.Dxf.Models
{
    public class DxfReportModel
    {
        public BaseFrameModel BaseFrame { get; set; }
        public string BordersLayerName { get; set; }
        public TableModel Table { get; set; }
        public FreeLayoutModel FreeLayout { get; set; }
    }
}
