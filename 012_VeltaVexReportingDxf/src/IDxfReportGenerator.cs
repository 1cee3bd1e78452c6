/*
 * Internal contract for producing table or free-layout output, resetting a section and writing the
 * result to a stream.
 */
using System.IO;

namespace VeltaVex.Reporting.Dxf
{
    internal interface IDxfReportGenerator
    {
        void GenerateTableWithSingleRow();
        void GenerateTable();
        void GenerateMtextTable();
        void GenerateFreeLayout();
        void SaveReport(Stream stream);
        void ResetSection();
    }
}
