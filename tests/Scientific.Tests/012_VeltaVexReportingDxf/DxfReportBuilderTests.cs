/*
 * Drives DxfReportBuilder through its three layouts (stacked table items, MTEXT cell tables and
 * free layout) and checks the drawing it writes. Each test follows the same order: make a builder
 * from SavedDxf, add report items from SavedDxf.Templates, register them as table or free-layout
 * items, call one Generate method, then save and read back the inserts and entities. Positions are
 * read from the DXF insertion point (groups 10 and 20), and each expected number is derived from
 * the frame geometry given in the class summary. Long-running layouts are checked under a timeout
 * so that a column-width loop that never settles fails the test instead of hanging it.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using VeltaVex.Reporting.Dxf;
using Xunit;

namespace Scientific.Tests.Dxf
{
    /// <summary>
    /// The frame template is 200 x 140 with its inner border (BORDERS layer) from (10, 20) to (190, 130); pages lie
    /// 220 apart. ROW items are 40 x 10, START and END 15 x 10, BOX 100 x 60; LOGO spans 50 x 20; BADGE holds a LOGO
    /// inserted at (20, 10), scale 2, turned 90 degrees, so it spans x -20 to 20, y 10 to 110.
    /// </summary>
    public class DxfReportBuilderTests
    {
        /// <summary>
        /// Adds count items of one block, each with a NAME attribute of "item i", so tests can
        /// check both the order and the position of every item.
        /// </summary>
        private static void AddItems(DxfReportBuilder builder, string block, int count)
        {
            for (int i = 0; i < count; i++)
            {
                var id = builder.AddReportItem(SavedDxf.Templates, block);
                builder.SetReportItemText(id, "NAME", "item " + i);
                builder.AddTableItem(id);
            }
        }

        /// <summary>
        /// Fills attributes c0, c1, … with the given texts but does not register the item as a
        /// table item, so the caller can use it either as a header or as a row.
        /// </summary>
        private static int AddCells(DxfReportBuilder builder, string block, params string[] texts)
        {
            var id = builder.AddReportItem(SavedDxf.Templates, block);
            for (int i = 0; i < texts.Length; i++) builder.SetReportItemText(id, "c" + i, texts[i]);
            return id;
        }

        /// <summary>
        /// Reads the X (group 10) and Y (group 20) of an entity's insertion point.
        /// </summary>
        private static double[] Position(SavedDxf.Entity entity) => new[] { entity.Num(10), entity.Num(20) };

        /// <summary>
        /// With one column, the first ROW sits at y 120, which is the inner top (130) less the row
        /// height (10). Each later row is 10 lower, and all rows share the left border x of 10.
        /// </summary>
        [Fact]
        public void GenerateTable_StacksItemsInTheFrame()
        {
            using (var builder = SavedDxf.NewBuilder())
            {
                AddItems(builder, "ROW", 3);
                builder.GenerateTable();
                var dxf = SavedDxf.Save(builder);

                var frame = dxf.Inserts("FRAME").Single();
                Assert.Equal(new[] { 0.0, 0.0 }, Position(frame));
                // A single page is numbered 1 of 1, and the default section name is S1.
                Assert.Equal(new[] { "1", "1", "S1" }, new[] { frame.Attributes["PAGE"], frame.Attributes["PAGES"], frame.Attributes["SECTION"] });
                var rows = dxf.Inserts("ROW").ToList();
                Assert.Equal(new[] { 120.0, 110.0, 100.0 }, rows.Select(r => r.Num(20)));
                Assert.All(rows, r => Assert.Equal(10.0, r.Num(10)));
                Assert.Equal(new[] { "item 0", "item 1", "item 2" }, rows.Select(r => r.Attributes["NAME"]));
            }
        }

        // 11 rows fit one column; later columns start at the top of the border, a full page opens a new frame.
        [Theory]
        [InlineData(1, 11, 230, 120, 3)]
        [InlineData(2, 11, 100, 120, 2)]
        [InlineData(2, 21, 100, 20, 2)]
        [InlineData(2, 22, 230, 120, 2)]
        public void GenerateTable_FillsColumnsThenPages(int columns, int index, double x, double y, int frames)
        {
            // The inner border is 180 wide, so two columns are 90 wide each and the second column
            // starts at x 100. Each page holds 11 × columns rows, so 25 rows fill three frames
            // with one column and two frames with two columns. A new page starts at x 220 + 10 =
            // 230.
            using (var builder = SavedDxf.NewBuilder())
            {
                builder.SetTableNumberOfColumns(columns);
                AddItems(builder, "ROW", 25);
                builder.GenerateTable();
                var dxf = SavedDxf.Save(builder);

                Assert.Equal(frames, dxf.Inserts("FRAME").Count());
                var row = dxf.Inserts("ROW").ElementAt(index);
                Assert.Equal("item " + index, row.Attributes["NAME"]);
                Assert.Equal(new[] { x, y }, Position(row));
            }
        }

        /// <summary>
        /// START opens each page after the first and END closes each page that continues. Page one
        /// holds rows at 10, 50, 90 and 130, with END at 170, because another 40-wide row would
        /// cross 190. Page two starts with START at 230 (15 wide), so its rows fall at 245, 285 and
        /// 325.
        /// </summary>
        [Fact]
        public void GenerateTableWithSingleRow_FlowsOntoTheNextPageBetweenEndAndStartItems()
        {
            using (var builder = SavedDxf.NewBuilder())
            {
                builder.SetTablePageFirstItem(builder.AddReportItem(SavedDxf.Templates, "START"));
                builder.SetTablePageLastItem(builder.AddReportItem(SavedDxf.Templates, "END"));
                AddItems(builder, "ROW", 7);
                builder.GenerateTableWithSingleRow();
                var dxf = SavedDxf.Save(builder);

                Assert.Equal(new[] { 0.0, 220.0 }, dxf.Inserts("FRAME").Select(f => f.Num(10)));
                Assert.Equal(new[] { 10.0, 50, 90, 130, 245, 285, 325 }, dxf.Inserts("ROW").Select(r => r.Num(10)));
                Assert.All(dxf.Inserts("ROW"), r => Assert.Equal(120.0, r.Num(20)));
                Assert.Equal(new[] { 170.0, 120 }, Position(dxf.Inserts("END").Single()));
                Assert.Equal(new[] { 230.0, 120 }, Position(dxf.Inserts("START").Single()));
            }
        }

        // Run: the right bound was the inner width from the page's left edge, not the inner border's
        // right edge (190), so an END that ends at 185 opened a second page.
        [Fact]
        public void GenerateTableWithSingleRow_KeepsAnItemThatEndsInsideTheInnerBorder()
        {
            // Four rows end at x 170, and END spans 170 to 185. That is inside the inner border's
            // right edge at 190, so the whole table stays on one frame.
            using (var builder = SavedDxf.NewBuilder())
            {
                AddItems(builder, "ROW", 4);
                builder.AddTableItem(builder.AddReportItem(SavedDxf.Templates, "END"));
                builder.GenerateTableWithSingleRow();
                var dxf = SavedDxf.Save(builder);

                // A second frame here would mean the right bound had been measured from somewhere
                // other than the inner border's right edge.
                Assert.Single(dxf.Inserts("FRAME"));
                Assert.Equal(new[] { 170.0, 120 }, Position(dxf.Inserts("END").Single()));
            }
        }

        /// <summary>
        /// The first MTEXT sits at the inner top-left corner moved in by the 2 padding: x 10 + 2 =
        /// 12 and y 130 − 2 = 128. Group 41 is the MTEXT reference width.
        /// </summary>
        [Fact]
        public void GenerateMtextTable_DrawsCellsWithTextFrameAndFill()
        {
            using (var builder = SavedDxf.NewBuilder())
            {
                builder.SetTableColumnFirstItem(AddCells(builder, "HEAD", "Quantity", "Value", "Unit"));
                builder.AddTableItem(AddCells(builder, "CELL", "Air flow", "5000", "m3/h"));
                builder.AddTableItem(AddCells(builder, "CELL", "Pressure drop", "180", "Pa"));
                builder.GenerateMtextTable();
                var dxf = SavedDxf.Save(builder);

                var texts = dxf.OfType("MTEXT").ToList();
                Assert.Equal(new[] { "Quantity", "Value", "Unit", "Air flow", "5000", "m3/h", "Pressure drop", "180", "Pa" }, texts.Select(t => t.Str(1)));
                Assert.Equal(new[] { 12.0, 128 }, Position(texts[0]));
                // one column: 180 wide less 2 padding on both sides of 3 cells
                Assert.Equal(168, texts.Take(3).Sum(t => t.Num(41)), 6);
                // In MTEXT, group 73 is the line spacing style, and 2 means exact spacing. The
                // row-height arithmetic in the wrap tests depends on this.
                Assert.All(texts, t => Assert.Equal("2", t.Str(73)));
                Assert.Equal(9, dxf.OfType("LWPOLYLINE").Count());
                var hatches = dxf.OfType("HATCH").ToList();
                // Group 62 is the fill colour: 9 for the three header cells and 254 for the six
                // body cells.
                Assert.Equal(new[] { "9", "9", "9", "254", "254", "254", "254", "254", "254" }, hatches.Select(h => h.Str(62)));
                var polylineHandles = dxf.OfType("LWPOLYLINE").Select(p => p.Str(5)).ToList();
                // Each HATCH's last group 330 points to its boundary, so every fill is tied to the
                // handle (group 5) of its own cell polyline, in the same order.
                Assert.Equal(polylineHandles, hatches.Select(h => h.Groups.Last(g => g.Key == 330).Value));
            }
        }

        /// <summary>
        /// Two table columns give each row 90 − 5 − 12 = 73 of text width. Both rows receive the
        /// same split.
        /// </summary>
        [Fact]
        public void GenerateMtextTable_WrapsLongTextAndSharesTheColumnWidth()
        {
            using (var builder = SavedDxf.NewBuilder())
            {
                builder.SetTableNumberOfColumns(2);
                builder.AddTableItem(AddCells(builder, "CELL", "Supply air temperature after the heat recovery wheel", "16.4", "C"));
                builder.AddTableItem(AddCells(builder, "CELL", "Air flow", "5000", "m3/h"));
                builder.GenerateMtextTable();
                var dxf = SavedDxf.Save(builder);

                var texts = dxf.OfType("MTEXT").ToList();
                // two table columns: 180 / 2 less the 5 delimiter and the 12 padding
                Assert.Equal(73, texts.Take(3).Sum(t => t.Num(41)), 6);
                Assert.Equal(texts.Take(3).Select(t => t.Num(41)), texts.Skip(3).Select(t => t.Num(41)));
                // One text line is the 2.5 text height times 5/3. A row's pitch is a whole number
                // of these lines plus 2 of padding, so removing the 2 and dividing by the line
                // height must give an integer.
                var lineHeight = 2.5 * 5 / 3;
                var lines = (texts[0].Num(20) - texts[3].Num(20) - 2) / lineHeight;
                Assert.True(Math.Round(lines) >= 2, "the long text wraps");
                Assert.Equal(Math.Round(lines), lines, 6);
                // The first cell polyline's height, taken as the Y of vertex 0 less the Y of
                // vertex 2, must equal the row pitch that the texts show.
                var cell = dxf.OfType("LWPOLYLINE").First().Nums(20);
                Assert.Equal(texts[0].Num(20) - texts[3].Num(20), cell[0] - cell[2], 6);
            }
        }

        // Run: a column wider than the first share (41) but narrower than the second was not counted
        // as used, so the wide columns took its width again and the row overran (1, 18, 60, 60);
        // three wide columns whose equal shares fell short of the width by rounding were given their
        // shares again for ever (9, 20, 24, 40).
        [Theory]
        [InlineData(1, 18, 60, 60)]
        [InlineData(9, 20, 24, 40)]
        public void GenerateMtextTable_RowFitsTheTableWidth(int first, int second, int third, int fourth)
        {
            // With four cells, padding takes 2 × 2 × 4 = 16 of the 180, so the widths must add up
            // to 164 whatever lengths the texts have.
            using (var builder = SavedDxf.NewBuilder())
            {
                builder.AddTableItem(AddCells(builder, "CELL", new[] { first, second, third, fourth }.Select(n => new string('N', n)).ToArray()));
                // Runs the layout on a task and waits at most 30 seconds, so a width allocation
                // that never ends shows up as a failed assertion.
                var run = Task.Run(() => builder.GenerateMtextTable());
                Assert.True(run.Wait(TimeSpan.FromSeconds(30)), "the column widths are settled");

                // 180 less 2 padding on both sides of 4 cells
                Assert.Equal(164, SavedDxf.Save(builder).OfType("MTEXT").Sum(t => t.Num(41)), 6);
            }
        }

        // Run: a space was measured as an 'N', so a line of short words that fits its column was
        // counted as two lines.
        [Fact]
        public void GenerateMtextTable_CountsShortWordsThatFitTheColumnAsOneLine()
        {
            // Three columns of (180 − 12) / 3 = 56 each. A line of 16 letters separated by spaces
            // fits within that width when spaces are measured as spaces.
            using (var builder = SavedDxf.NewBuilder())
            {
                const string letters = "a b c d e f g h i j k l m n o p";
                builder.AddTableItem(AddCells(builder, "CELL", letters, letters, letters));
                builder.AddTableItem(AddCells(builder, "CELL", "x", "1", "m"));
                builder.GenerateMtextTable();
                var texts = SavedDxf.Save(builder).OfType("MTEXT").ToList();

                // three columns of 56; the letters measure about 46
                Assert.Equal(56, texts[0].Num(41), 6);
                // A one-line row is one line height (2.5 × 5 / 3) plus the 2 padding.
                Assert.Equal(2.5 * 5 / 3 + 2, texts[0].Num(20) - texts[3].Num(20), 6);
            }
        }

        // Run: the check for an SHX font's TrueType namesake took any name (Mono substitutes a
        // font; .NET throws), so a font that is not installed never fell back to Arial times 1.25.
        [Fact]
        public void RelativeTextWidth_MeasuresAnShxFontThatIsNotInstalledAsArial()
        {
            // RelativeTextWidth is internal to the generator, so it is called by reflection. An
            // SHX font name with no installed TrueType namesake must measure as 1.25 times Arial.
            var generator = typeof(DxfReportBuilder).Assembly.GetType("VeltaVex.Reporting.Dxf.DxfReportGenerator");
            var arial = (double)Reflect.Call(generator, "RelativeTextWidth", "Air flow", "Arial");
            Assert.Equal(1.25 * arial, (double)Reflect.Call(generator, "RelativeTextWidth", "Air flow", "romans.shx"), 9);
        }

        // 17 rows fit one column; the header item opens the next column or page again.
        [Theory]
        [InlineData(1, 232, 2)]
        [InlineData(2, 102, 1)]
        public void GenerateMtextTable_RepeatsTheHeaderInTheNextColumn(int columns, double x, int frames)
        {
            // The header counts among the 17 rows of a column. Rows 0 to 15 therefore fill the
            // first column, and the repeated header follows row 15's second cell.
            using (var builder = SavedDxf.NewBuilder())
            {
                builder.SetTableNumberOfColumns(columns);
                builder.SetTableColumnFirstItem(AddCells(builder, "HEAD", "Quantity", "Value"));
                for (int i = 0; i < 20; i++) builder.AddTableItem(AddCells(builder, "CELL", "row " + i, "1"));
                builder.GenerateMtextTable();
                var dxf = SavedDxf.Save(builder);

                Assert.Equal(frames, dxf.Inserts("FRAME").Count());
                var headers = dxf.OfType("MTEXT").Where(t => t.Str(1) == "Quantity").ToList();
                Assert.Equal(2, headers.Count);
                // The repeated header takes the padded top-left corner of the next column (x 100 +
                // 2 = 102) or of the next page (x 220 + 12 = 232).
                Assert.Equal(new[] { x, 128 }, Position(headers[1]));
                var texts = dxf.OfType("MTEXT").Select(t => t.Str(1)).ToList();
                Assert.Equal("row 15", texts[texts.IndexOf("Quantity", 1) - 2]);
            }
        }

        [Fact]
        public void GenerateFreeLayout_PlacesAndFitsItems()
        {
            using (var builder = SavedDxf.NewBuilder())
            {
                // BOX is placed at (50, 40) and spans 100 × 60, so its centre is (100, 70).
                var box = builder.AddFreeLayoutItem(builder.AddReportItem(SavedDxf.Templates, "BOX"), 50, 40, 0, 1);
                // LOGO (50 × 20) fits BOX at scale min(100/50, 60/20) = 2. Its scaled 100 × 40
                // extent is centred at (100, 70), which puts the insertion point at (50, 50).
                builder.AddFreeLayoutItemAutoFit(builder.AddReportItem(SavedDxf.Templates, "LOGO"), box);
                builder.AddFreeLayoutItem(builder.AddReportItem(SavedDxf.Templates, "LOGO"), 10, 20, 30, 0.5);
                builder.GenerateFreeLayout();
                var dxf = SavedDxf.Save(builder);

                Assert.Single(dxf.Inserts("FRAME"));
                Assert.Equal(new[] { 50.0, 40 }, Position(dxf.Inserts("BOX").Single()));
                var logos = dxf.Inserts("LOGO").ToList();
                Assert.Equal(new[] { 50.0, 50, 2 }, new[] { logos[0].Num(10), logos[0].Num(20), logos[0].Num(41) });
                // For a placed item, group 41 holds the X scale and group 50 the rotation in
                // degrees. Both are passed through unchanged.
                Assert.Equal(new[] { 10.0, 20, 0.5, 30 }, new[] { logos[1].Num(10), logos[1].Num(20), logos[1].Num(41), logos[1].Num(50) });
            }
        }

        // The scale is the smaller of the two axis ratios; the item's centre goes onto the boundary's centre.
        [Theory]
        [InlineData("LOGO", "BOX", 2.0, 50, 50)]        // 100 / 50 against 60 / 20
        [InlineData("BOX", "ROW", 1 / 6.0, 31.6666666666667, 30)] // 40 / 100 against 10 / 60
        // Run: the LOGO nested in BADGE (at 20, 10, scale 2, turned 90) counted as the bare 50 x 20 logo
        [InlineData("BADGE", "BOX", 0.6, 100, 34)]      // 100 / 40 against 60 / 100
        public void GenerateFreeLayout_FitsToTheBoundary(string block, string boundary, double scale, double x, double y)
        {
            using (var builder = SavedDxf.NewBuilder())
            {
                // ROW boundaries are placed at (20, 30) and others at (50, 40). For BOX in ROW,
                // the ROW centre is (40, 35), and BOX at scale 1/6 is 16.67 × 10, giving an
                // insertion point of (31.67, 30).
                var boundaryId = builder.AddFreeLayoutItem(builder.AddReportItem(SavedDxf.Templates, boundary), boundary == "ROW" ? 20 : 50, boundary == "ROW" ? 30 : 40, 0, 1);
                builder.AddFreeLayoutItemAutoFit(builder.AddReportItem(SavedDxf.Templates, block), boundaryId);
                builder.GenerateFreeLayout();
                // BADGE in BOX: its extent from x −20 to 20 and y 10 to 110, scaled by 0.6, has a
                // centre at (0, 36) relative to its insertion point. Centring it on BOX's centre
                // (100, 70) gives an insertion point of (100, 34).
                var fitted = SavedDxf.Save(builder).Inserts(block).Last();

                Assert.Equal(scale, fitted.Num(41), 9);
                Assert.Equal(x, fitted.Num(10), 9);
                Assert.Equal(y, fitted.Num(20), 9);
            }
        }

        /// <summary>
        /// SaveReport throws before any Generate call, and saving after GenerateFreeLayout writes
        /// one frame even with no items.
        /// </summary>
        [Fact]
        public void SaveReport_WritesTheFileWithTheBordersLayerHidden()
        {
            var path = Path.Combine(Path.GetTempPath(), "dxf-report-" + Guid.NewGuid() + ".dxf");
            try
            {
                using (var builder = SavedDxf.NewBuilder())
                {
                    Assert.Equal("The report is not generated", Assert.Throws<Exception>(() => builder.SaveReport()).Message);
                    builder.GenerateFreeLayout();
                    builder.SaveReport(path);
                }
                var dxf = SavedDxf.Read(File.ReadAllBytes(path));

                // A negative layer colour in DXF marks the layer as off. BORDERS is hidden, while
                // FRAME stays visible.
                Assert.True(dxf.LayerColors["BORDERS"] < 0);
                Assert.True(dxf.LayerColors["FRAME"] > 0);
                Assert.Single(dxf.Inserts("FRAME"));
            }
            finally
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// The 25 rows take three S1 pages. Renaming the section before the next Generate call
        /// starts a fresh count, so S2's free layout is page 1 of 1.
        /// </summary>
        [Fact]
        public void Sections_NumberTheirPagesApart()
        {
            using (var builder = SavedDxf.NewBuilder())
            {
                AddItems(builder, "ROW", 25);
                builder.GenerateTable();
                builder.SetSectionName("S2");
                builder.GenerateFreeLayout();
                var frames = SavedDxf.Save(builder).Inserts("FRAME").ToList();

                // Frames continue along one drawing, each 220 to the right of the previous one,
                // even across sections.
                Assert.Equal(new[] { 0.0, 220, 440, 660 }, frames.Select(f => f.Num(10)));
                Assert.Equal(new[] { "S1", "S1", "S1", "S2" }, frames.Select(f => f.Attributes["SECTION"]));
                Assert.Equal(new[] { "1", "2", "3", "1" }, frames.Select(f => f.Attributes["PAGE"]));
                Assert.Equal(new[] { "3", "3", "3", "1" }, frames.Select(f => f.Attributes["PAGES"]));
            }
        }

        [Fact]
        public void Builder_RefusesBadItemsAndBoundaries()
        {
            using (var builder = SavedDxf.NewBuilder())
            {
                // Zero columns are rejected as soon as they are set.
                Assert.Throws<ArgumentOutOfRangeException>(() => builder.SetTableNumberOfColumns(0));
                // AutoFit only accepts a boundary placed at scale 1 with no rotation. A scale of
                // 1.001 or a 5-degree turn is rejected with an ArgumentException.
                var scaled = builder.AddFreeLayoutItem(builder.AddReportItem(SavedDxf.Templates, "BOX"), 0, 0, 0, 1.001);
                var rotated = builder.AddFreeLayoutItem(builder.AddReportItem(SavedDxf.Templates, "BOX"), 0, 0, 5, 1);
                var logo = builder.AddReportItem(SavedDxf.Templates, "LOGO");
                Assert.Throws<ArgumentException>(() => builder.AddFreeLayoutItemAutoFit(logo, scaled));
                Assert.Throws<ArgumentException>(() => builder.AddFreeLayoutItemAutoFit(logo, rotated));
                // A boundary id with no free-layout item behind it is rejected as out of range.
                Assert.Throws<ArgumentOutOfRangeException>(() => builder.AddFreeLayoutItemAutoFit(logo, 5));
                builder.ResetFreeLayout();
                // An unknown block name is not refused when the item is added. It only fails when
                // GenerateTable lays the item out.
                AddItems(builder, "NOSUCHBLOCK", 1);
                Assert.Throws<ArgumentOutOfRangeException>(() => builder.GenerateTable());
            }
        }
    }
}
