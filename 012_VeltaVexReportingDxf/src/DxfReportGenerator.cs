/*
 * Builds a DXF report with netDxf. Blocks are read by name from each item's DXF stream, inserted
 * with attribute texts, and laid out on pages, each page being one base frame insert. AddBaseFrame
 * counts pages, moves the current page origin to the next slot and then advances that slot by the
 * frame width plus a fixed gap, so pages run left to right along X at Y zero. The generate methods
 * fill pages as a horizontal row, as stacked columns, as a measured MText grid or as a free
 * layout, and they measure blocks by their extents, often counting only the entities on the
 * borders layer. The MText grid stores where it stopped, so a following grid with the same column
 * count continues on that page until ResetSection clears this state and the page count; SaveReport
 * is called last.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using VeltaVex.Reporting.Dxf.Models;
using netDxf;
using netDxf.Blocks;
using netDxf.Collections;
using netDxf.Entities;
using netDxf.Tables;

namespace VeltaVex.Reporting.Dxf
{
    /// <summary>
    /// Holds one output document for its whole life; every generate call adds entities to it, so
    /// successive calls accumulate into a single report.
    /// </summary>
    internal class DxfReportGenerator : IDxfReportGenerator
    {
        private readonly DxfReportModel model;
        private readonly DxfDocument dxf;
        /// <summary>
        /// Page number within the current section. AddBaseFrame increments it before writing it
        /// into the frame, so the first frame after ResetSection shows 1.
        /// </summary>
        private int pageNumber;
        /// <summary>
        /// Origin of the page being filled; item positions are added to it. Only its X ever
        /// changes, since nextPagePosition starts at zero and only gains X.
        /// </summary>
        private Vector3 pagePosition;
        /// <summary>
        /// Where the next frame goes. Example: a frame 420 wide placed at X 0 moves this to X 440,
        /// with PageSpacing 20.
        /// </summary>
        private Vector3 nextPagePosition;
        private const double PageSpacing = 20;
        /// <summary>
        /// Position below the last row of the previous MText table; a following table with the same
        /// column count continues from here.
        /// </summary>
        private Vector3 lastTableItemPosition;
        /// <summary>
        /// Column count of the last MText table, or 0 after ResetSection; a match makes the next
        /// table continue on the same page instead of opening one.
        /// </summary>
        private int lastTablePageColumns;
        /// <summary>
        /// Table columns already used on that page, restored as the column counter when continuing.
        /// </summary>
        private int lastColumnCount;
        /// <summary>
        /// Frame insert of that page, carried over as lastFrame when continuing.
        /// </summary>
        private Insert lastBaseFrame;

        public DxfReportGenerator(DxfReportModel model)
        {
            this.model = model;
            this.dxf = new DxfDocument();
            this.pageNumber = default;
            this.pagePosition = default;
            this.nextPagePosition = default;
        }

        public void SaveReport(Stream stream)
        {
            // UseOnlyDxfBlockBorders measures page and item sizes by the entities on this layer;
            // the layer is made invisible, when present, before the document is written to the
            // stream.
            if (dxf.Layers.Any(l => l.Name.Equals(model.BordersLayerName)))
                dxf.Layers[model.BordersLayerName].IsVisible = false;
            dxf.Save(stream);
        }

        /// <summary>
        /// Clears the MText-table continuation state and restarts page numbering for a new section.
        /// Page positions are kept, so the next section's frames still go to the right of earlier
        /// pages.
        /// </summary>
        public void ResetSection()
        {
            this.lastTableItemPosition = default;
            this.lastTablePageColumns = 0;
            this.lastColumnCount = 0;
            this.lastBaseFrame = null;
            this.pageNumber = 0;
        }

        private Vector3 GetPagePosition()
        {
            return this.pagePosition;
        }

        /// <summary>
        /// Lays items side by side across each page, top-aligned to the frame's inner border, and
        /// opens a new page when the next item would pass the inner right edge. Inner bounds come
        /// from the first frame's borders-layer extents and serve every page. Null or empty items
        /// add nothing, not even a frame.
        /// </summary>
        public void GenerateTableWithSingleRow()
        {
            if (model.Table?.Items == null) return;
            if (!model.Table.Items.Any()) return;
            var isFirstPage = true;
            // NaN until the first frame is measured in StartNewPage, which runs for the first item
            // before these are read.
            var baseFrameInnerExtends = (new Vector3(double.NaN, double.NaN, double.NaN), new Vector3(double.NaN, double.NaN, double.NaN));
            // Left edge for the next item. Its Y is set anew before each insert.
            var offset = new Vector3();

            // On pages after the first, closes the current page with PageLastItem at the running
            // offset. It then adds a frame, moves the offset to the new page's inner top-left and
            // places PageFirstItem there, leaving the offset just after it.
            void StartNewPage()
            {
                if (model.Table.PageLastItem != null && !isFirstPage)
                {
                    var lastItemBlock = LoadDxfBlock(model.Table.PageLastItem);
                    var lastItemDimenstions = GetBlockExtends(lastItemBlock, UseOnlyDxfBlockBorders);
                    offset.Y = baseFrameInnerExtends.Item2.Y - lastItemDimenstions.Item2.Y;
                    offset.X += Math.Abs(lastItemDimenstions.Item1.X);
                    InsertBlock(lastItemBlock, offset, model.Table.PageLastItem.Texts);
                }
                var frame = AddBaseFrame(model.BaseFrame);

                // Measured once from the first frame; later frames are taken to share these inner
                // bounds.
                if (isFirstPage) baseFrameInnerExtends = GetBlockExtends(frame.Block, UseOnlyDxfBlockBorders);
                offset = GetPagePosition() + new Vector3(baseFrameInnerExtends.Item1.X, baseFrameInnerExtends.Item2.Y, 0);

                if (model.Table.PageFirstItem != null && !isFirstPage)
                {
                    var firstItemBlock = LoadDxfBlock(model.Table.PageFirstItem);
                    var firstItemDimenstions = GetBlockExtends(firstItemBlock, UseOnlyDxfBlockBorders);
                    offset.Y = baseFrameInnerExtends.Item2.Y - firstItemDimenstions.Item2.Y;
                    offset.X += Math.Abs(firstItemDimenstions.Item1.X);
                    InsertBlock(firstItemBlock, offset, model.Table.PageFirstItem.Texts);
                    offset.X += Math.Abs(firstItemDimenstions.Item2.X);
                }
                if (isFirstPage) isFirstPage = false;
            }

            foreach (var item in model.Table.Items)
            {
                var block = LoadDxfBlock(item);
                var blockExtends = GetBlockExtends(block, UseOnlyDxfBlockBorders);
                var dimensions = GetDimensions(blockExtends);
                // Compares the item's right edge, the offset plus its full width, with the page's
                // inner right border. The first item always opens the first page.
                if (isFirstPage || (offset.X + dimensions.X) > (GetPagePosition().X + baseFrameInnerExtends.Item2.X))
                    StartNewPage(); //Start a new page if current one is being full
                // Aligns the block's top with the inner top border. The page's Y is not added,
                // which holds because every page sits at Y zero.
                offset.Y = baseFrameInnerExtends.Item2.Y - blockExtends.Item2.Y;
                // The offset is the item's left edge. Adding |min X| reaches its insertion point,
                // and adding |max X| after the insert reaches the next left edge. Example: extents
                // X from -5 to 15 insert 5 past the edge and advance 20 in all.
                offset.X += Math.Abs(blockExtends.Item1.X);
                InsertBlock(block, offset, item.Texts);
                offset.X += Math.Abs(blockExtends.Item2.X);
            }
        }

        /// <summary>
        /// Stacks items downward in columns, measuring each item by its full extents. An item that
        /// would cross the inner bottom border moves to the next column slot, and a new page opens
        /// once NumberOfColumns slots are used. A null item list adds nothing, and an empty one
        /// adds no frame.
        /// </summary>
        public void GenerateTable()
        {
            if (model.Table?.Items == null) return;

            bool isFirstPage = true;
            var baseFrameInnerExtends = (new Vector3(double.NaN, double.NaN, double.NaN), new Vector3(double.NaN, double.NaN, double.NaN));
            // Top of the space for the next item; each item is placed one item height below it.
            var lastPosition = default(Vector3);
            // Counts the column slots used on the current page and gives the slot index of the
            // next column.
            var tinyPageColumnCounter = 0;

            foreach (var itemModel in model.Table.Items)
            {
                var block = LoadDxfBlock(itemModel);
                var blockExtends = GetBlockExtends(block);
                var dimensions = GetDimensions(blockExtends);

                // True when the item's bottom, lastPosition.Y minus its height, would fall below
                // the inner bottom border. The first item always enters here to create the first
                // frame.
                if (isFirstPage || lastPosition.Y < dimensions.Y + baseFrameInnerExtends.Item1.Y)
                {
                    tinyPageColumnCounter++;
                    // Example with NumberOfColumns 2: the first item makes a frame and resets the
                    // count to 0; the first overflow counts 1 and moves to the second slot; the
                    // next overflow counts 2 and opens a new page.
                    if (isFirstPage || tinyPageColumnCounter == model.Table.NumberOfColumns)
                    {
                        var frameInsert = AddBaseFrame(model.BaseFrame);
                        if (isFirstPage)
                        {
                            // Inner bounds of the first frame serve every later page.
                            baseFrameInnerExtends = GetBlockExtends(frameInsert.Block, UseOnlyDxfBlockBorders);
                        }

                        lastPosition = GetPagePosition() + new Vector3(baseFrameInnerExtends.Item1.X, baseFrameInnerExtends.Item2.Y, 0);
                        tinyPageColumnCounter = 0;
                        isFirstPage = false;
                    }
                    else
                    {
                        // Later columns start at an equal fraction of the inner width. The Y
                        // position starts at the top of the inner border, as on a new page, because
                        // it is lowered by the item's height just below before the insert.
                        lastPosition = GetPagePosition() + new Vector3(
                                baseFrameInnerExtends.Item1.X + tinyPageColumnCounter *
                                ((baseFrameInnerExtends.Item2.X - baseFrameInnerExtends.Item1.X) / model.Table.NumberOfColumns),
                                baseFrameInnerExtends.Item2.Y,
                                0);
                    }
                }

                // Drops by the item's height and inserts there, so the insertion point, not the
                // block's extents minimum, sits at the new height.
                lastPosition -= new Vector3(0, dimensions.Y, 0);
                InsertBlock(block, lastPosition, itemModel.Texts);
            }
        }


        /// <summary>
        /// Draws a table of MText cells, optionally with a grid polyline and hatch per cell, cloned
        /// from templates in each item's block. Column widths are estimated from measured text and
        /// shared by every row. Rows run down the page, then into further table columns across it
        /// and onto new pages, and ColumnFirstItem is repeated at the top of each later column.
        /// </summary>
        public void GenerateMtextTable()
        {
            //create pseudo-array for items and texts start with columnFirstItem if not null
            var items = new List<DxfItemModel> { };
            // Row texts in each item's Texts dictionary order; row i pairs with items[i].
            var texts = new List<List<string>>();
            if (model.Table.ColumnFirstItem != null)
            {
                items.Add(model.Table.ColumnFirstItem);
                texts.Add(model.Table.ColumnFirstItem.Texts.Values.ToList());
            }
            foreach (var item in model.Table.Items)
            {
                items.Add(item);
                texts.Add(item.Texts.Values.ToList());
            }

            // creating page, calculating dimensions
            var pageInfo = GetBlockExtends(LoadDxfBlock(model.BaseFrame.BaseFrameDxfItem), UseOnlyDxfBlockBorders);  //getting base frame border dimensions
            var delimeter = model.Table.NumberOfColumns == 1 ? 0 : 5;                                                   //separator width between table columns, 0 if table only column
            var padding = 2;                                                                                          //enough padding to show border on one side
            var maximumNumberOfColumns = texts.Max(r => r.Count);                                                       //count the maximum number of columns
            var totalPaddings = padding * 2 * maximumNumberOfColumns;                                                     //count the total padding
            // Example: an inner width of 400 with 2 table columns and 3 text columns gives 400/2 -
            // 5 - 12 = 183, and a cap of 61 per text column.
            var tableWidth = ((pageInfo.Item2.X - pageInfo.Item1.X) / model.Table.NumberOfColumns) - delimeter - totalPaddings; //calculate available table width
            var maximumColumnWidth = tableWidth / maximumNumberOfColumns;                                               //calculate maximum column width' that'll have every column equal width' if they are equal length
            var columnWidth = new double[maximumNumberOfColumns];                                                    //setup column width array
            //set column width based on prefered column width' that will take text length as prefered column width
            for (int column = 0; column < maximumNumberOfColumns; column++)
            {
                // The preferred width is the widest line in that column over all rows, capped at
                // the equal share. Each row must hold a text at this index.
                columnWidth[column] = EstimateColumnWidth(items, texts.Select(r => r[column]).ToList());
                if (columnWidth[column] > maximumColumnWidth) columnWidth[column] = maximumColumnWidth;
            }
            //select columns that reached the width limit, so we can redistribute additional space that left between them
            List<int> SelectWideColumns(double max) =>
                columnWidth.Select((value, index) => new { value, index }).Where(x => x.value >= max).Select(x => x.index).ToList();
            // Despite the name, these are the capped columns: those at or above the limit.
            var smallColumns = SelectWideColumns(maximumColumnWidth);
            // The loop runs while some columns are capped at the current limit and width is still
            // left over. Each pass shares the width not used by narrow columns equally among the
            // capped columns, then caps again against that new share. A sum short of the width by
            // rounding alone, once every capped column took its full share, is no width left over.
            while (smallColumns.Count() > 0 && columnWidth.Sum() < tableWidth - 1e-9)          //redistribution for columns that reached the width limit
            {
                var total = tableWidth;                                                 //localize tableWidth and make it an updatable value 'total'
                // Every column that is no longer capped counts as used here. Capped columns are
                // recomputed from their preferred width in this pass.
                for (int column = 0; column < columnWidth.Length; column++) if (!smallColumns.Contains(column)) total -= columnWidth[column]; //substract already used width
                // Example with preferred widths 20, 100 and 70 in 183: the first cap gives 20, 61,
                // 61. This pass shares 163 into 81.5, leaving 20, 81.5, 70 with only column 1
                // capped. The next pass shares 93, giving 20, 93, 70, which sums to 183 and ends
                // the loop.
                var changeColumnWidth = total / smallColumns.Count();                   //get a value that small columns could go thorugh
                for (int weight = 0; weight < smallColumns.Count; weight++)             //go to all small columns
                {
                    var column = smallColumns[weight];                                  //get column number
                    columnWidth[column] = EstimateColumnWidth(items, texts.Select(r => r[column]).ToList());  //update column width with it's preferec value
                    if (columnWidth[column] > changeColumnWidth) columnWidth[column] = changeColumnWidth;    //stretch it if it follows the constraints
                }
                smallColumns = SelectWideColumns(changeColumnWidth);                    //update the columns that reached the stretched width' so we are going next stage if needed
            }
            //calculate total width used "Sum()" and "remainedWidth" amount that wasn't used
            var columnsWidth = columnWidth.Sum();
            // Width still free, as when every column's text is narrower than its share, is spread
            // in proportion to width. Example: widths 20, 30, 40 in 183 leave 93, so the first
            // column grows by 20/90 of it to about 40.7; all columns scale by 183/90.
            var remainedWidth = tableWidth - columnsWidth;
            if (remainedWidth > 0)                                                      //if there are width space
                for (int column = 0; column < columnWidth.Length; column++)             //go to all columns again
                {
                    var value = columnWidth[column];                                    //get column width
                    var weight = value / columnsWidth;                                  //calculate weight of it in table that'll tell how to distribute the space to columns
                    columnWidth[column] += weight * remainedWidth;                      //redistribute column widths so they fit table width
                }
            //end of the bulk calculation function

            var isFirstPage = true;
            Insert lastFrame = null;
            int tinyPageColumnCounter = 0;
            // Continues the previous MText table on its page when that table had the same number
            // of table columns; after ResetSection the stored count is 0.
            if (lastTablePageColumns == model.Table.NumberOfColumns) isFirstPage = false;
            var isFirstRenderedRow = true;
            lastFrame = (isFirstPage) ? null : lastBaseFrame;
            tinyPageColumnCounter = (isFirstPage) ? tinyPageColumnCounter : lastColumnCount;
            // When continuing, firstPosition is the current page's inner top-left and the first
            // row starts one delimiter below where the last table ended. Otherwise both values are
            // replaced when the first row opens a frame.
            var firstPosition = (!isFirstPage) ? GetPagePosition() + new Vector3(pageInfo.Item1.X, pageInfo.Item2.Y, 0) : new Vector3();
            var position = (isFirstPage) ? firstPosition : lastTableItemPosition - new Vector3(0, delimeter, 0);
            // rowIndex can step back when a header row is inserted, and texts and items grow with
            // it, so the bound is read again on each pass.
            for (int rowIndex = 0; rowIndex < texts.Count; rowIndex++)
            {
                var row = texts[rowIndex];
                var block = LoadDxfBlock(items[rowIndex]);
                                                                        //getting attached objects
                MText mText;
                Polyline2D polyline;
                Hatch hatch;
                // Takes the first MText, Polyline2D and Hatch of the row's block as templates. The
                // MText is dereferenced below, so each row's block needs one.
                FillBlockObjects(block, out mText, out polyline, out hatch);
                if (!model.Table.EnablePolyline)
                {
                    polyline = null; hatch = null;
                }
                //end of getting objects
                var font = (string.IsNullOrEmpty(mText.Style.FontFamilyName)) ? mText.Style.FontFile : mText.Style.FontFamilyName;
                var lineHeight = mText.Height * mText.LineSpacingFactor * 1.6666666666666667; // 5/3 = 100% / 60% from default linespacing of autocad mtext
                // The row height in lines is the line count of the most wrapped cell.
                var lineCount = EstimateRowLineCount(columnWidth, row, font, mText.Height);
                var totalLineHeight = lineCount * lineHeight;

                // A row needs its line height plus two paddings above the inner bottom border.
                // When that space is missing, the row moves to the top of the next table column.
                if (isFirstPage || (position.Y - (totalLineHeight + (2 * padding))) < pageInfo.Item1.Y) // when row doesn't fit the page
                {
                    // Each table column is tableWidth + delimiter + paddings wide, which equals
                    // the inner width divided by NumberOfColumns; the counter picks the slot.
                    position = firstPosition + new Vector3(tinyPageColumnCounter * ((tableWidth + delimeter + totalPaddings)), 0, 0);
                    // Once every slot on the page is used, a new frame is added and its inner
                    // bounds are measured again. The counter restarts so that the first slot is
                    // used.
                    if (isFirstPage || tinyPageColumnCounter >= model.Table.NumberOfColumns)
                    {
                        lastFrame = AddBaseFrame(model.BaseFrame);
                        pageInfo = GetBlockExtends(lastFrame.Block, UseOnlyDxfBlockBorders);
                        firstPosition = GetPagePosition() + new Vector3(pageInfo.Item1.X, pageInfo.Item2.Y, 0);
                        position = firstPosition;
                        tinyPageColumnCounter = 0;
                        isFirstPage = false;
                    }
                    // From here the counter holds the number of slots in use on this page.
                    tinyPageColumnCounter++;
                    // On every break except the one before the first rendered row, a copy of the
                    // header goes in at this index and the loop steps back. The header then
                    // renders at the new column top, and the displaced row follows it on the next
                    // pass.
                    if (model.Table.ColumnFirstItem != null && !isFirstRenderedRow)
                    {
                        //add header column first item if it's a second+ page
                        items.Insert(rowIndex, model.Table.ColumnFirstItem);
                        texts.Insert(rowIndex, model.Table.ColumnFirstItem.Texts.Values.ToList());
                        rowIndex--;
                        //go back one row to fit page specified header line
                        continue;
                    }
                    isFirstRenderedRow = false;
                }
                GenerateMtextRow(rowIndex, texts[rowIndex], new Vector2(position.X, position.Y), totalLineHeight, columnWidth, padding, mText, polyline, hatch);
                // Rows advance by their lines plus one padding, the same height GenerateMtextRow
                // gives the grid cells, so cells meet edge to edge.
                position.Y -= totalLineHeight + padding; //placing new line down to new height' added padding between lines, change to delimeter for more space
            }

            // Stores where this table ended, so a following table can continue from there.
            lastTableItemPosition = position;
            lastTablePageColumns = model.Table.NumberOfColumns;
            lastColumnCount = tinyPageColumnCounter;
            lastBaseFrame = lastFrame;
        }

        /// <summary>
        /// Returns the drawing width of the widest line in one text column. Each cell is split at
        /// MText paragraph codes (\P) and measured with its own row's MText font and height. Each
        /// row's block is also added to the document. items and column are indexed in step, and
        /// each block needs an MText.
        /// </summary>
        private double EstimateColumnWidth(IList<DxfItemModel> items, List<string> column)
        {
            double maxWidth = 0;

            for (int rowIndex = 0; rowIndex < column.Count; rowIndex++)
            {
                var block = LoadDxfBlock(items[rowIndex]);
                AddDxfBlock(block);
                var mtext = (MText)block.Entities.FirstOrDefault(e => e is MText);
                var font = (string.IsNullOrEmpty(mtext.Style.FontFamilyName)) ? mtext.Style.FontFile : mtext.Style.FontFamilyName;
                var lines = column[rowIndex].Split(new[] { "\\P" }, System.StringSplitOptions.None);
                foreach (var line in lines)
                {
                    // RelativeTextWidth is scaled to text height, so multiplying by the height
                    // gives drawing units.
                    var lineWidth = RelativeTextWidth(line, font) * mtext.Height;
                    if (maxWidth < lineWidth) maxWidth = lineWidth;
                }
            }

            return maxWidth;
        }

        /// <summary>
        /// Estimates how many lines a row needs by word-wrapping each cell to its column width and
        /// taking the largest count. A cell starts at one line per paragraph and gains a line each
        /// time the running width passes the column width, restarting from the word that
        /// overflowed.
        /// </summary>
        private static int EstimateRowLineCount(double[] columnWidth, List<string> row, string font, double textHeight)
        {
            int maxRowLines = 0;
            for (int columnIndex = 0; columnIndex < row.Count; columnIndex++)
            {
                var item = row[columnIndex];
                var itemLines = item.Split(new[] { "\\P" }, System.StringSplitOptions.None);
                var itemLineCounter = itemLines.Count();
                var maxLineWidth = columnWidth[columnIndex];
                foreach (var line in itemLines)
                {
                    var curLineWidth = 0.0;
                    var words = line.Split(' ');
                    for (int wordIndex = 0; wordIndex < words.Length; wordIndex++)
                    {
                        var word = words[wordIndex];
                        var wordWidth = RelativeTextWidth(word, font) * textHeight;
                        curLineWidth += wordWidth;
                        // A space is counted after every word but the last of a paragraph, before
                        // the overflow test. Example: width 30, words 12 wide and spaces 1 wide
                        // give 13, then 26, then 38, which passes 30, so three words take two
                        // lines.
                        if (words.Length > 1 && wordIndex < words.Length - 1)
                            curLineWidth += (SpaceWidth(font) * textHeight);
                        if (curLineWidth > maxLineWidth)
                        {
                            itemLineCounter++;
                            // A word wider than the column by itself still adds a line.
                            curLineWidth = wordWidth;
                        }
                    }
                }
                if (itemLineCounter > maxRowLines) maxRowLines = itemLineCounter;
            }

            return maxRowLines;
        }

        /// <summary>
        /// Adds one table row with origin at the row's top-left: a clone of the template MText for
        /// each cell. With a polyline template, each cell also gets a clone reshaped to the cell
        /// rectangle, and with a hatch template as well, a hatch bounded by that rectangle. Without
        /// an MText template nothing is added.
        /// </summary>
        public void GenerateMtextRow(int rowIndex, List<string> row, Vector2 origin, double totalLineHeight, double[] columnWidth,
            double padding, MText templateMText, Polyline2D templatePolyLine = null, Hatch templateHatch = null)
        {
            if (templateMText == null) return;
            var font = (string.IsNullOrEmpty(templateMText.Style.FontFamilyName))
                ? templateMText.Style.FontFile
                : templateMText.Style.FontFamilyName;
            // Text is inset by padding from the cell's top-left corner; cells advance by their
            // width plus padding on both sides.
            var cellPosition = new Vector2(origin.X + padding, origin.Y - padding);       //in cell positions localized
            var colorPosition = new Vector2(origin.X, origin.Y);                          //in color positions localized
            for (int columnIndex = 0; columnIndex < row.Count; columnIndex++)
            {
                var item = row[columnIndex];
                var mText = (MText)(templateMText.Clone());
                var width = columnWidth[columnIndex];
                mText.Value = item;
                mText.RectangleWidth = width;
                mText.Position = new Vector3(cellPosition.X, cellPosition.Y, 0);
                mText.LineSpacingStyle = MTextLineSpacingStyle.Exact;
                cellPosition.X += width + (padding * 2);  //increas cell width for next column and apply padding to have the width between two columns
                if (templatePolyLine != null)
                {
                    var polyline = (Polyline2D)(templatePolyLine.Clone());
                    var gridWidth = width + (2 * padding);
                    var gridHeight = (-(totalLineHeight + padding));
                    // The template polyline needs at least four vertexes. The first four become
                    // the cell corners, clockwise from top-left, and the cell reaches down by the
                    // row's lines plus one padding.
                    polyline.Vertexes[0].Position = new Vector2(0, 0) + colorPosition;
                    polyline.Vertexes[1].Position = new Vector2(gridWidth, 0) + colorPosition;
                    polyline.Vertexes[2].Position = new Vector2(gridWidth, gridHeight) + colorPosition;
                    polyline.Vertexes[3].Position = new Vector2(0, gridHeight) + colorPosition;
                    colorPosition.X += width + (padding * 2);
                    if (templateHatch != null)
                    {
                        Hatch hatch = (Hatch)(templateHatch.Clone());
                        // The clone's own boundary is replaced, so the fill covers just this cell.
                        hatch.BoundaryPaths.Clear();
                        hatch.BoundaryPaths.Add(new HatchBoundaryPath(
                            new List<EntityObject>() { polyline }));
                        hatch.CreateBoundary(true);
                        dxf.Entities.Add(hatch);
                    }
                    dxf.Entities.Add(polyline);
                }
                dxf.Entities.Add(mText);
            }
        }

        /// <summary>
        /// Returns a text's width as a count of 'N' widths: its character count times the ratio of
        /// its GDI width to that of as many 'N's; callers multiply by the text height. Example:
        /// 'iii' at 18 px against 'NNN' at 54 px gives 3 × 18/54 = 1.
        /// </summary>
        public static double RelativeTextWidth(string value, string fontName = "Arial")
        {
            var multiplyer = 1.0;
            // An SHX font name is measured with the installed font of the same name, scaled by
            // 1.065, or with Arial scaled by 1.25 when no such font is installed. Other names are
            // used as given.
            if (System.IO.Path.GetExtension(fontName) == ".shx")
            {
                var shxName = Path.GetFileNameWithoutExtension(fontName);
                if (FontExists(shxName))
                {
                    multiplyer = 1.065;
                    fontName = shxName;
                }
                else
                {
                    multiplyer = 1.25;
                    fontName = "Arial";
                }
            }
            // Both measurements use this 24-point font, so only their ratio matters and the size
            // cancels out apart from rounding.
            var font = new Font(fontName, 24);
            var standardWidth = TextRenderer.MeasureText(value, font).Width;
            var lengthWidth = StandardWidth(value, font);
            var relativeWidth = value.Length * ((multiplyer * standardWidth) / lengthWidth);
            return relativeWidth;
        }
        // The installed font families, read once: FontExists is asked for every word of an SHX text.
        private static readonly Lazy<FontFamily[]> InstalledFamilies = new Lazy<FontFamily[]>(() => new System.Drawing.Text.InstalledFontCollection().Families);
        private static bool FontExists(string fontName)
        {
            return InstalledFamilies.Value.Any(ff => ff.Name.Equals(fontName, StringComparison.OrdinalIgnoreCase) && ff.IsStyleAvailable(System.Drawing.FontStyle.Regular));
        }
        /// <summary>
        /// Width of a string of 'N's as long as value, the reference that RelativeTextWidth divides
        /// by.
        /// </summary>
        private static double StandardWidth(string value, Font font)
        {
            return TextRenderer.MeasureText(new String('N', value.Length), font).Width;
        }

        /// <summary>
        /// Returns the width of a space as a fraction of a 'W' at 12 points; SHX fonts get a fixed
        /// 1.25 without measuring.
        /// </summary>
        public static double SpaceWidth(string fontName = "Arial")
        {
            if (Path.GetExtension(fontName) == ".shx")
                return 1.25;
            var font = new Font(fontName, 12);
            double space = TextRenderer.MeasureText(" ", font).Width;
            var width = TextRenderer.MeasureText("W", font).Width;
            return space / width;
        }

        /// <summary>
        /// Adds one frame and places each free layout item on it. Transform items go at the page
        /// origin plus their X and Y, with rotation and optional scale; fit items are scaled and
        /// centred into an earlier item's border extents. Without a free layout the frame is still
        /// added.
        /// </summary>
        public void GenerateFreeLayout()
        {
            AddBaseFrame(model.BaseFrame);
            if (model.FreeLayout == null) return;

            // Only transform items are recorded, so a fit item's boundaries item must be a
            // transform item listed before it, or the lookup throws.
            var freeLayoutItems = new Dictionary<FreeLayoutItemModel, Insert>();
            foreach (var freeLayoutItem in model.FreeLayout.Items)
            {
                var block = LoadDxfBlock(freeLayoutItem.Item);

                switch (freeLayoutItem)
                {
                    case FreeLayoutTransformItemModel transformItem:
                        var itemInsert = InsertBlock(block, GetPagePosition() + new Vector3(transformItem.X, transformItem.Y, 0), freeLayoutItem.Item.Texts);
                        itemInsert.Rotation = transformItem.Rotation;
                        // A scale of zero or below keeps the insert's default scale.
                        if (transformItem.Scale > 0) itemInsert.Scale = new Vector3(transformItem.Scale, transformItem.Scale, transformItem.Scale);
                        freeLayoutItems[freeLayoutItem] = itemInsert;
                        break;
                    case FreeLayoutFitItemModel fitItem:
                        var boundariesInsert = freeLayoutItems[fitItem.BoundariesItem];

                        var boundariesExtends = GetBlockExtends(boundariesInsert.Block, UseOnlyDxfBlockBorders);
                        var boundariesDimenstions = GetDimensions(boundariesExtends);

                        var blockExtends = GetBlockExtends(block);
                        var blockDimenstions = GetDimensions(blockExtends);

                        // Taking the smaller ratio keeps the aspect and fits both directions.
                        // Example: boundaries 100 by 50 and a block 20 by 20 give min(5, 2.5) =
                        // 2.5.
                        var multiplier = Math.Min(boundariesDimenstions.X / blockDimenstions.X,
                            boundariesDimenstions.Y / blockDimenstions.Y);

                        // Puts the scaled block's centre on the boundary's centre: the boundary
                        // insert's position plus its extents centre, minus the block's extents
                        // centre times the scale.
                        var itemLocation = new Vector3(
                            boundariesInsert.Position.X + boundariesExtends.Item1.X + (boundariesExtends.Item2.X - boundariesExtends.Item1.X) / 2 - (blockExtends.Item1.X + (blockExtends.Item2.X - blockExtends.Item1.X) / 2) * multiplier,
                            boundariesInsert.Position.Y + boundariesExtends.Item1.Y + (boundariesExtends.Item2.Y - boundariesExtends.Item1.Y) / 2 - (blockExtends.Item1.Y + (blockExtends.Item2.Y - blockExtends.Item1.Y) / 2) * multiplier,
                            0);

                        var itemInsert2 = InsertBlock(block, itemLocation, freeLayoutItem.Item.Texts);
                        itemInsert2.Scale = new Vector3(multiplier, multiplier, multiplier);

                        break;
                    default:
                        throw new NotImplementedException($"The free layout item generation for {freeLayoutItem.GetType()} is not implemented");
                }
            }
        }

        /// <summary>
        /// Opens a page: counts it and moves the page origin to the next slot. When a frame model
        /// is given, it inserts the frame there and advances the next slot by the frame width plus
        /// PageSpacing. With no frame model it returns null and the next page reuses the same
        /// origin.
        /// </summary>
        private Insert AddBaseFrame(BaseFrameModel baseFrameModel)
        {
            pageNumber++;
            this.pagePosition = nextPagePosition;

            if (baseFrameModel == null)
                return null;

            var block = LoadDxfBlock(baseFrameModel.BaseFrameDxfItem);
            var insert = InsertBlock(block, GetPagePosition(), baseFrameModel.BaseFrameDxfItem.Texts
            );

            if (!string.IsNullOrEmpty(baseFrameModel.CurrentPageNumberTag))
            {
                SetInsertAttribute(insert, baseFrameModel.CurrentPageNumberTag, pageNumber.ToString());
            }

            if (!string.IsNullOrEmpty(baseFrameModel.TotalPagesNumberTag))
            {
                // Totals are counted per section across all frame inserts in the document, grouped
                // by the value of their section name attribute, and written into every one of
                // them, so earlier frames of a section update each time a page is added. Example:
                // after the third frame of section A, all three show 3. Each frame insert needs
                // that attribute, or First throws.
                var docFrameInserts =
                    dxf.Entities.Inserts.Where(i => i.Block.Name.Equals(baseFrameModel.BaseFrameDxfItem.BlockName));
                var sectionPageNumbers = new Dictionary<string, int>();
                string GetSectionName(Insert dxfInsert)
                {
                    return dxfInsert.Attributes.First(a => a.Tag == this.model.BaseFrame.SectionNameTag).Value;
                }

                foreach (var dxfInsert in docFrameInserts)
                {
                    var sectionName = GetSectionName(dxfInsert);
                    if (!sectionPageNumbers.ContainsKey(sectionName)) sectionPageNumbers[sectionName] = 0;
                    sectionPageNumbers[sectionName]++;
                }

                foreach (var dxfInsert in docFrameInserts)
                {
                    SetInsertAttribute(dxfInsert, baseFrameModel.TotalPagesNumberTag, sectionPageNumbers[GetSectionName(dxfInsert)].ToString());
                }
            }

            // The advance uses the frame block's full extents, not only its borders.
            var dimensions = block != null ? GetDimensions(GetBlockExtends(block)) : new Vector3();
            nextPagePosition += new Vector3(dimensions.X + PageSpacing, 0, 0);

            return insert;
        }

        /// <summary>
        /// Returns a block with the item's block name, preferring one already in the output
        /// document. Otherwise the item's stream is rewound, as an earlier load may have read it,
        /// and the whole DXF file is parsed again to find the block; a missing name throws.
        /// </summary>
        private Block LoadDxfBlock(DxfItemModel dxfItem)
        {
            var block = dxf.Blocks.FirstOrDefault(b => b.Name.Equals(dxfItem.BlockName));

            if (block == null)
            {
                dxfItem.DxfFileStream.Seek(0, SeekOrigin.Begin);
                var itemDxfFile = DxfDocument.Load(dxfItem.DxfFileStream);
                block = itemDxfFile.Blocks.FirstOrDefault(b => b.Name.Equals(dxfItem.BlockName));

                if (block == null) throw new ArgumentOutOfRangeException($"Can't find a block with the name '{dxfItem.BlockName}' in file '{dxfItem.DxfFileName}'");
            }

            return block;
        }

        private void AddDxfBlock(Block block)
        {
            if (!dxf.Blocks.Any(b => b.Name == block.Name))
                dxf.Blocks.Add(block);
        }

        /// <summary>
        /// Creates an insert at position, syncs it with its block, sets each given text by tag and
        /// adds the insert to the document. Every key must match an attribute tag, or
        /// SetInsertAttribute throws.
        /// </summary>
        private Insert InsertBlock(Block block, Vector3 position, IDictionary<string, string> attributes)
        {
            var blockInsert = new Insert(block) { Position = position };
            blockInsert.Sync();
            if (attributes != null)
            {
                foreach (var blockAttribute in attributes)
                {
                    SetInsertAttribute(blockInsert, blockAttribute.Key, blockAttribute.Value);
                }
            }

            dxf.Entities.Add(blockInsert);

            return blockInsert;
        }

        private void SetInsertAttribute(Insert insert, string attributeTag, string attributeValue)
        {
            // Tags match exactly, case included.
            var attribute = insert.Attributes.FirstOrDefault(a => a.Tag.Equals(attributeTag));
            if (attribute == null) throw new ArgumentException($"Can't find attribute '{attributeTag}' in a block '{insert.Block.Name}'");
            attribute.Value = attributeValue;
        }

        private Vector3 GetDimensions((Vector3, Vector3) minMax)
        {
            return minMax.Item2 - minMax.Item1;
        }

        /// <summary>
        /// Filter for GetBlockExtends that keeps only entities on the borders layer; an object that
        /// is not an EntityObject is rejected.
        /// </summary>
        private bool UseOnlyDxfBlockBorders(DxfObject dxfObject)
        {
            return dxfObject is EntityObject entity && entity.Layer.Name.Equals(model.BordersLayerName);
        }

        /// <summary>
        /// Returns the min and max corners of a block's contents in block coordinates. Vertex-based
        /// entities add their vertexes, while circles, arcs, texts and MTexts add only their centre
        /// or position. Attribute definitions add a span from the origin up to their height. Nested
        /// inserts are measured recursively with the same filter, and with a filter the insert
        /// itself must pass it first.
        /// </summary>
        private (Vector3, Vector3) GetBlockExtends(Block block, Func<DxfObject, bool> filter = null)
        {
            var min = new Vector3(double.PositiveInfinity, double.PositiveInfinity, double.PositiveInfinity);
            var max = new Vector3(double.NegativeInfinity, double.NegativeInfinity, double.NegativeInfinity);

            void AddExtremumValues(double x, double y, double z)
            {
                if (min.X > x) min.X = x;
                if (min.Y > y) min.Y = y;
                if (min.Z > z) min.Z = z;
                if (max.X < x) max.X = x;
                if (max.Y < y) max.Y = y;
                if (max.Z < z) max.Z = z;
            }

            void AddMinMax((Vector3, Vector3) localMinMax)
            {
                AddExtremumValues(localMinMax.Item1.X, localMinMax.Item1.Y, localMinMax.Item1.Z);
                AddExtremumValues(localMinMax.Item2.X, localMinMax.Item2.Y, localMinMax.Item2.Z);
            }

            // A point of a nested block as its insert places it: scaled, turned by the rotation
            // (degrees) and moved to the insert's position.
            Vector3 Place(Insert insert, Vector3 point)
            {
                double x = point.X * insert.Scale.X, y = point.Y * insert.Scale.Y, angle = insert.Rotation * Math.PI / 180;
                return new Vector3(insert.Position.X + x * Math.Cos(angle) - y * Math.Sin(angle),
                    insert.Position.Y + x * Math.Sin(angle) + y * Math.Cos(angle), insert.Position.Z + point.Z * insert.Scale.Z);
            }

            foreach (var dxfAttributeDefinition in block.AttributeDefinitions)
            {
                if (filter != null && !filter(dxfAttributeDefinition.Value)) continue;
                AddExtremumValues(0, 0, 0);
                AddExtremumValues(0, dxfAttributeDefinition.Value?.Height ?? 0, 0);
            }

            foreach (var blockEntity in block.Entities)
            {
                if (filter != null && !filter(blockEntity)) continue;
                switch (blockEntity)
                {
                    case Face3D face3D:
                        AddExtremumValues(face3D.FirstVertex.X, face3D.FirstVertex.Y, face3D.FirstVertex.Z);
                        AddExtremumValues(face3D.SecondVertex.X, face3D.SecondVertex.Y, face3D.SecondVertex.Z);
                        AddExtremumValues(face3D.ThirdVertex.X, face3D.ThirdVertex.Y, face3D.ThirdVertex.Z);
                        AddExtremumValues(face3D.FourthVertex.X, face3D.FourthVertex.Y, face3D.FourthVertex.Z);
                        break;
                    case Solid solid:
                        AddExtremumValues(solid.FirstVertex.X, solid.FirstVertex.Y, 0);
                        AddExtremumValues(solid.SecondVertex.X, solid.SecondVertex.Y, 0);
                        AddExtremumValues(solid.ThirdVertex.X, solid.ThirdVertex.Y, 0);
                        AddExtremumValues(solid.FourthVertex.X, solid.FourthVertex.Y, 0);
                        break;
                    case Line line:
                        AddExtremumValues(line.StartPoint.X, line.StartPoint.Y, line.StartPoint.Z);
                        AddExtremumValues(line.EndPoint.X, line.EndPoint.Y, line.EndPoint.Z);
                        break;
                    case Polyline3D polyline3D:
                        foreach (var vector in polyline3D.Vertexes)
                            AddExtremumValues(vector.X, vector.Y, vector.Z);
                        break;
                    case Polyline2D polyline2D:
                        foreach (var vertex in polyline2D.Vertexes)
                            AddExtremumValues(vertex.Position.X, vertex.Position.Y, 0);

                        break;
                    case PolyfaceMesh polyfaceMesh:
                        foreach (var vertex in polyfaceMesh.Vertexes)
                            AddExtremumValues(vertex.X, vertex.Y, vertex.Z);
                        break;
                    case Mesh mesh:
                        foreach (var vertex in mesh.Vertexes)
                            AddExtremumValues(vertex.X, vertex.Y, vertex.Z);
                        break;
                    case Circle circle:
                        AddExtremumValues(circle.Center.X, circle.Center.Y, circle.Center.Z);
                        break;
                    case Arc arc:
                        AddExtremumValues(arc.Center.X, arc.Center.Y, arc.Center.Z);
                        break;
                    case Text text:
                        AddExtremumValues(text.Position.X, text.Position.Y, text.Position.Z);
                        break;
                    case MText mText:
                        AddExtremumValues(mText.Position.X, mText.Position.Y, mText.Position.Z);
                        break;
                    case Insert insert:
                        // All four corners of the nested extents are placed, so that a turned
                        // block keeps its bounds.
                        var nested = GetBlockExtends(insert.Block, filter);
                        // Example: nested extents 0..10 by 0..4, turned 90°, place to X -4..0 and
                        // Y 0..10 around the insert position.
                        AddMinMax((Place(insert, nested.Item1), Place(insert, nested.Item2)));
                        AddMinMax((Place(insert, new Vector3(nested.Item1.X, nested.Item2.Y, nested.Item1.Z)),
                            Place(insert, new Vector3(nested.Item2.X, nested.Item1.Y, nested.Item2.Z))));
                        break;
                }
            }
            // Infinite bounds remain when no entity added a point, for example when the filter
            // rejects every entity.
            if (min.ToArray().Any(double.IsInfinity) || max.ToArray().Any(double.IsInfinity))
                throw new ArgumentException($"Can't get extends for the block '{block.Name}'");
            return (min, max);
        }

        /// <summary>
        /// Gives the first MText, Polyline2D and Hatch among the block's entities, each null when
        /// absent.
        /// </summary>
        internal static void FillBlockObjects(Block block, out MText mText, out Polyline2D polyline, out Hatch hatch)
        {
            mText = (MText)block.Entities.FirstOrDefault(e => e is MText);
            polyline = (Polyline2D)block.Entities.FirstOrDefault(e => e is Polyline2D);
            hatch = (Hatch)block.Entities.FirstOrDefault(h => h is Hatch);
        }
    }
}
