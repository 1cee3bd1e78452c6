using System;
using System.IO;
using System.Linq;
using VeltaVex.Reporting.Dxf;

namespace Examples
{
    /// <summary>
    /// Builds a DXF report from the sample templates in DxfExampleTemplates.dxf (beside this file): a page frame,
    /// a table of items, an MText table and a free-layout item fitted into a box, saves it and prints the kinds of
    /// entities in the saved file. Argument: the output path (default dxf-report.dxf).
    /// </summary>
    public static class DxfExample
    {
        public static void Run(string[] args)
        {
            // The templates file is searched for in the program's folder and every folder above
            // it.
            var templates = FindTemplates();
            var output = args.Length > 0 ? args[0] : "dxf-report.dxf";

            // The using block disposes the builder even when generating or saving throws.
            using (var builder = new DxfReportBuilder())
            {
                // The frame is set first so that the tag names and texts below apply to it.
                builder.SetBaseFrame(builder.AddReportItem(templates, "FRAME"));
                builder.SetBordersLayerName("BORDERS");
                builder.SetBaseFrameCurrentPageNumberTag("PAGE");
                builder.SetBaseFrameTotalPageNumberTag("PAGES");
                builder.SetBaseFrameSectionNameTag("SECTION");
                builder.SetBaseFrameText("TITLE", "Air handling unit AHU-1");

                builder.SetSectionName("Components");
                foreach (var name in new[] { "Fan", "Filter F7", "Heater", "Cooler", "Rotor", "Silencer" })
                {
                    var row = builder.AddReportItem(templates, "ROW");
                    builder.SetReportItemText(row, "NAME", name);
                    // Rows only collect here; GenerateTable draws them all.
                    builder.AddTableItem(row);
                }
                builder.GenerateTable();
                // The reset keeps the next section from reusing these rows.
                builder.ResetTable();

                builder.SetSectionName("Data");
                var header = builder.AddReportItem(templates, "HEAD");
                builder.SetReportItemText(header, "name", "Quantity");
                builder.SetReportItemText(header, "value", "Value");
                builder.SetReportItemText(header, "unit", "Unit");
                // The header starts the column, and the rows added after it follow it.
                builder.SetTableColumnFirstItem(header);
                foreach (var data in new[]
                         {
                             new[] { "Air flow", "5000", "m3/h" },
                             new[] { "Supply air temperature after the heat recovery wheel", "16.4", "C" },
                             new[] { "Pressure drop", "180", "Pa" },
                         })
                {
                    var row = builder.AddReportItem(templates, "CELL");
                    builder.SetReportItemText(row, "name", data[0]);
                    builder.SetReportItemText(row, "value", data[1]);
                    builder.SetReportItemText(row, "unit", data[2]);
                    builder.AddTableItem(row);
                }
                builder.GenerateMtextTable();
                builder.ResetTable();

                builder.SetSectionName("Drawing");
                var box = builder.AddFreeLayoutItem(builder.AddReportItem(templates, "BOX"), 50, 40, 0, 1);
                // The logo is scaled to fit the box item created above.
                builder.AddFreeLayoutItemAutoFit(builder.AddReportItem(templates, "LOGO"), box);
                builder.GenerateFreeLayout();

                // Saving happens inside the using block, before the builder is disposed.
                builder.SaveReport(output);
            }

            Console.WriteLine("Saved " + Path.GetFullPath(output));
            // Entity kinds are grouped and sorted by name, and the count of each is printed.
            foreach (var kind in EntityKinds(output).GroupBy(k => k).OrderBy(g => g.Key))
                Console.WriteLine($"  {kind.Key,-12} {kind.Count()}");
        }

        private static string FindTemplates()
        {
            // The loop walks up from the program's folder and stops at the root, where Parent is
            // null.
            for (var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
            {
                var path = Path.Combine(dir.FullName, "DxfExampleTemplates.dxf");
                if (File.Exists(path)) return path;
            }
            throw new FileNotFoundException("DxfExampleTemplates.dxf not found above " + AppDomain.CurrentDomain.BaseDirectory);
        }

        /// <summary>The type of every entity in the ENTITIES section, attributes included (group 0 values).</summary>
        private static string[] EntityKinds(string path)
        {
            var lines = File.ReadAllLines(path);
            // DXF stores a group code and its value on alternating lines. Ten lines give five
            // pairs, and an odd last line is ignored.
            var kinds = Enumerable.Range(0, lines.Length / 2).Select(i => (Code: lines[2 * i].Trim(), Value: lines[2 * i + 1].Trim())).ToList();
            // If there is no ENTITIES section, FindIndex returns -1. Skip(-1) skips nothing, so
            // the whole file is scanned.
            var start = kinds.FindIndex(g => g.Code == "2" && g.Value == "ENTITIES");
            // SEQEND only closes a sequence of attributes or vertices, so it is not counted as an
            // entity.
            return kinds.Skip(start).TakeWhile(g => g.Value != "ENDSEC").Where(g => g.Code == "0" && g.Value != "SEQEND").Select(g => g.Value).ToArray();
        }
    }
}
