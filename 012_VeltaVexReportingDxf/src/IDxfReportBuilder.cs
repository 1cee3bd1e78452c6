/*
 * Declares the COM-visible contract for building a DXF report: items are added from DXF files and
 * blocks, assigned to a base frame, a table or a free layout, then generated and saved. Members
 * that take or return Stream or model types are hidden from COM, so COM clients work only through
 * file names, item ids and strings.
 */
using VeltaVex.Reporting.Dxf.Models;
using System.IO;
using System.Runtime.InteropServices;

namespace VeltaVex.Reporting.Dxf
{
    [ComVisible(true)]
    public interface IDxfReportBuilder
    {
        [ComVisible(false)]
        DxfReportModel Model { get; set; }

        /// <summary>
        /// Declared as a plain method, so the interface does not inherit IDisposable and a using
        /// statement cannot take it directly.
        /// </summary>
        void Dispose();
        int AddReportItem(string dxfFileName, string dxfBlockName);
        /// <summary>
        /// Hidden from COM, which leaves COM callers only the two-argument overload.
        /// </summary>
        [ComVisible(false)]
        int AddReportItem(string dxfFileName, string dxfBlockName, Stream dxfFileStream);
        [ComVisible(false)]
        DxfItemModel GetReportItem(int reportItemId);
        void SetReportItemText(int reportItemId, string textTag, string textValue);
        void SetBaseFrameText(string textTag, string textValue);
        void SetSectionName(string sectionName);
        void SetBordersLayerName(string bordersLayerName);
        void SetBaseFrame(int reportItemId);
        void SetBaseFrameCurrentPageNumberTag(string currentPageNumberTag);
        void SetBaseFrameTotalPageNumberTag(string totalPageNumberTag);
        void SetBaseFrameSectionNameTag(string sectionNameTag);
        void SetTablePageFirstItem(int reportItemId);
        void SetTablePageLastItem(int reportItemId);
        void SetTableColumnFirstItem(int reportItemId);
        void AddTableItem(int reportItemId);
        void SetTableNumberOfColumns(int numberOfColumns);
        void SetEnablePolyline(bool enablePolyline);
        void ResetModel();
        void ResetTable();
        void ResetGeneratedReport();
        void GenerateTableWithSingleRow();
        void GenerateTable();
        void GenerateMtextTable();
        int AddFreeLayoutItem(int reportItemId, double x, double y, double rotation, double scale);
        int AddFreeLayoutItemAutoFit(int reportItemId, int boundariesFreeLayoutItemId);
        void ResetFreeLayout();
        void GenerateFreeLayout();
        /// <summary>
        /// Hidden from COM, so COM callers only see the file-path overload.
        /// </summary>
        [ComVisible(false)]
        Stream SaveReport();
        void SaveReport(string filePath);
    }
}
