/*
 * Collects DXF items read from files into an indexed list, assigns them roles in a report model
 * (base frame, table or free layout), and then renders and saves the report through a generator.
 * Callers add items with AddReportItem and keep the returned id. They pass that id to the Set/Add
 * methods, call a Generate method, and finally call SaveReport. File streams opened by path are
 * cached and shared, and disposing the builder disposes them. The generator is created from Model
 * on the first Generate call and kept until ResetGeneratedReport. Because it holds the Model
 * instance it was given, assigning or resetting Model afterwards does not reach it.
 */
using VeltaVex.Reporting.Dxf.Models;
using netDxf;
using netDxf.Entities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;


namespace VeltaVex.Reporting.Dxf
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class DxfReportBuilder : IDisposable , IDxfReportBuilder
    {
        [ComVisible(false)]
        public DxfReportModel Model { get; set; }
        private IDxfReportGenerator dxfReportGenerator;
        /// <summary>
        /// Keyed by file path with the default case-sensitive comparison. Items added from the same
        /// path share one stream object and its position, while "A.dxf" and "a.dxf" would open two
        /// streams.
        /// </summary>
        private readonly Dictionary<string, Stream> streams = new Dictionary<string, Stream>();
        /// <summary>
        /// An item's id is its index here. Items are never removed, so ids stay valid for the
        /// builder's lifetime.
        /// </summary>
        private readonly List<DxfItemModel> dxfItems = new List<DxfItemModel>();

        private bool disposed = false;

        public DxfReportBuilder() : this(new DxfReportModel())
        {
        }

        public DxfReportBuilder(DxfReportModel model)
        {
            Model = model;
        }

        ~DxfReportBuilder()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposed flag makes repeated calls do nothing. Only streams opened by
        /// CreateFileStream are in the dictionary, so streams passed to the three-argument
        /// AddReportItem are left to the caller.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                foreach (var stream in streams)
                {
                    stream.Value?.Dispose();
                }
                streams.Clear();

                disposed = true;
            }
        }

        [ComVisible(false)]
        public Stream CreateFileStream(string filePath)
        {
            // A cached stream is returned as is, without checking the file again or rewinding it.
            if(streams.ContainsKey(filePath))
                return streams[filePath];

            if (!File.Exists(filePath))
                throw new FileNotFoundException($"File '{filePath}' do not exist");

            // FileShare.Read lets other readers open the file but blocks writers for as long as
            // the stream stays in the cache.
            FileStream fileStream = new FileStream(filePath, FileMode.Open, 
                                                              FileAccess.Read, FileShare.Read);
            streams.Add(filePath, fileStream);
            return fileStream;
        }

        public int AddReportItem(string dxfFileName, string dxfBlockName)
        {
            // Opens the file, or reuses an already cached stream, before validating the names. As
            // a result, a missing file raises FileNotFoundException before an empty block name is
            // reported.
            return AddReportItem(dxfFileName, dxfBlockName, CreateFileStream(dxfFileName));
        }

        [ComVisible(false)]
        public int AddReportItem(string dxfFileName, string dxfBlockName, Stream dxfFileStream)
        {
            if (String.IsNullOrEmpty(dxfFileName))
                throw new ArgumentException(nameof(dxfFileName));

            if (String.IsNullOrEmpty(dxfBlockName))
                throw new ArgumentException(nameof(dxfBlockName));

            if (dxfFileStream == null)
                throw new ArgumentNullException();

            DxfItemModel dxfItemModel = new DxfItemModel(dxfFileName, dxfBlockName, dxfFileStream);
            dxfItems.Add(dxfItemModel);

            // The id is the new item's position. For example, the third item added returns 2.
            return dxfItems.Count-1;
        }

        [ComVisible(false)]
        public DxfItemModel GetReportItem(int reportItemId)
        {
            // ElementAt on the list throws ArgumentOutOfRangeException for any id below 0 or at
            // least Count.
            DxfItemModel dxfItemModel = dxfItems.ElementAt(reportItemId);

            if (dxfItemModel == null)
                throw new ArgumentOutOfRangeException(nameof(reportItemId));

            return dxfItemModel;
        }


        public void SetReportItemText(int reportItemId, string textTag, string textValue)
        {
            var dxfItemModel = GetReportItem(reportItemId);
            dxfItemModel.SetText(textTag, textValue);
        }

        public void SetBaseFrameText(string textTag, string textValue)
        {
            if (Model.BaseFrame == null)
                Model.BaseFrame = new BaseFrameModel();
            // Writes onto whichever item SetBaseFrame assigned as the frame item.
            Model.BaseFrame.BaseFrameDxfItem.SetText(textTag, textValue);
        }

        public void SetSectionName(string sectionName)
        {
            // The section is reset on the current generator before the name is written, so the
            // name applies to a new section. If no report has been generated yet, only the text is
            // set.
            ResetSection();
            SetBaseFrameText(Model.BaseFrame.SectionNameTag, sectionName);
        }

        public void SetBordersLayerName(string bordersLayerName)
        {
            Model.BordersLayerName = bordersLayerName;
        }
        
        public void SetBaseFrame(int reportItemId)
        {
            if (Model.BaseFrame == null)
                Model.BaseFrame = new BaseFrameModel();

            // The frame holds the same item object as the list. Later SetReportItemText calls with
            // this id therefore change the frame's text too.
            Model.BaseFrame.BaseFrameDxfItem = GetReportItem(reportItemId);
        }

        public void SetBaseFrameCurrentPageNumberTag(string currentPageNumberTag)
        {
            if (Model.BaseFrame == null)
                Model.BaseFrame = new BaseFrameModel();

            Model.BaseFrame.CurrentPageNumberTag = currentPageNumberTag;
        }

        public void SetBaseFrameTotalPageNumberTag(string totalPageNumberTag)
        {
            if (Model.BaseFrame == null)
                Model.BaseFrame = new BaseFrameModel();

            Model.BaseFrame.TotalPagesNumberTag = totalPageNumberTag;
        }

        public void SetBaseFrameSectionNameTag(string sectionNameTag)
        {
            if (Model.BaseFrame == null)
                Model.BaseFrame = new BaseFrameModel();

            Model.BaseFrame.SectionNameTag = sectionNameTag;
        }

        public void SetTablePageFirstItem(int reportItemId)
        {
            if (Model.Table == null)
                Model.Table = new TableModel();

            Model.Table.PageFirstItem = GetReportItem(reportItemId);
        }

        public void SetTablePageLastItem(int reportItemId)
        {
            if (Model.Table == null)
                Model.Table = new TableModel();

            Model.Table.PageLastItem = GetReportItem(reportItemId);
        }

        public void SetTableColumnFirstItem(int reportItemId)
        {
            if (Model.Table == null)
                Model.Table = new TableModel();

            Model.Table.ColumnFirstItem = GetReportItem(reportItemId);
        }

        public void AddTableItem(int reportItemId)
        {
            if (Model.Table == null)
                Model.Table = new TableModel();
            if(Model.Table.Items == null)
                Model.Table.Items = new List<DxfItemModel>();

            Model.Table.Items.Add(GetReportItem(reportItemId));
        }

        public void SetTableNumberOfColumns(int numberOfColumns)
        {
            // Rejects zero and all negative values.
            if(!(numberOfColumns>0))
                throw new ArgumentOutOfRangeException(nameof(numberOfColumns), "The number of columns must be more than zero.");

            if (Model.Table == null)
                Model.Table = new TableModel();

            Model.Table.NumberOfColumns = numberOfColumns;
        }

        public void SetEnablePolyline(bool enablePolyline)
        {
            if (Model.Table == null)
                Model.Table = new TableModel();
            Model.Table.EnablePolyline = enablePolyline;
        }

        public void ResetModel()
        {
            // Leaves Model null. Every Set/Add/Reset method except SetSectionName's generator step
            // dereferences Model, so the property must be assigned again before they are used.
            Model = null;
        }



        public void ResetTable()
        {
            Model.Table = null;
        }

        public void ResetSection()
        {
            if (dxfReportGenerator != null)
                dxfReportGenerator.ResetSection();
        }

        public void ResetGeneratedReport()
        {
            // Clears the generator, so the next Generate call builds a fresh one from the current
            // Model. SaveReport throws until that happens.
            dxfReportGenerator = null;
        }

        public void GenerateTableWithSingleRow()
        {
            // Every Generate method creates the generator lazily in this way and then reuses it on
            // later calls.
            if (dxfReportGenerator == null)
                dxfReportGenerator = new DxfReportGenerator(Model);
            dxfReportGenerator.GenerateTableWithSingleRow();
        }

        public void GenerateTable()
        {
            if (dxfReportGenerator == null)
                dxfReportGenerator = new DxfReportGenerator(Model);
            dxfReportGenerator.GenerateTable();
        }

        public void GenerateMtextTable()
        {
            if (dxfReportGenerator == null)
                dxfReportGenerator = new DxfReportGenerator(Model);
            dxfReportGenerator.GenerateMtextTable();
        }

        public int AddFreeLayoutItem(int reportItemId, double x, double y, double rotation, double scale)
        {
            if (Model.FreeLayout == null)
                Model.FreeLayout = new FreeLayoutModel();
            if (Model.FreeLayout.Items == null)
                Model.FreeLayout.Items = new List<FreeLayoutItemModel>();


            Model.FreeLayout.Items.Add(new FreeLayoutTransformItemModel()
            {
                Item = GetReportItem(reportItemId),
                X = x,
                Y = y,
                Rotation = rotation,
                Scale = scale,
            });

            // The returned id is a free-layout index and is separate from report item ids. Pass it
            // as boundariesFreeLayoutItemId to AddFreeLayoutItemAutoFit.
            return Model.FreeLayout.Items.Count - 1;
        }

        public int AddFreeLayoutItemAutoFit(int reportItemId, int boundariesFreeLayoutItemId)
        {
            if (Model.FreeLayout == null)
                Model.FreeLayout = new FreeLayoutModel();
            if (Model.FreeLayout.Items == null)
                Model.FreeLayout.Items = new List<FreeLayoutItemModel>();

            // Only the upper bound is checked here. A negative id is still rejected, because
            // ElementAt throws for it.
            if(boundariesFreeLayoutItemId > Model.FreeLayout.Items.Count-1)
                throw new ArgumentOutOfRangeException(nameof(boundariesFreeLayoutItemId));

            // The as cast yields null for items added by AddFreeLayoutItemAutoFit. Only items
            // placed with AddFreeLayoutItem can serve as boundaries.
            var boundariesItem = Model.FreeLayout.Items.ElementAt(boundariesFreeLayoutItemId) as FreeLayoutTransformItemModel;
            if (boundariesItem == null)
                throw new ArgumentException("The boundaries item is not positioned");
            // Uses a tolerance of 0.0001. For example, a scale of 1.00005 is accepted, while 1.001
            // is rejected.
            if(Math.Abs(boundariesItem.Scale-1.0) > 0.0001 )
                throw new ArgumentException("The boundaries item should not be scaled");
            if (Math.Abs(boundariesItem.Rotation) > 0.0001)
                throw new ArgumentException("The boundaries item should not be rotated");

            Model.FreeLayout.Items.Add(new FreeLayoutFitItemModel()
            {
                Item = GetReportItem(reportItemId),
                BoundariesItem = boundariesItem,
            });

            return Model.FreeLayout.Items.Count - 1;
        }

        public void ResetFreeLayout()
        {
            Model.FreeLayout = null;
        }

        public void GenerateFreeLayout()
        {
            if (dxfReportGenerator == null)
                dxfReportGenerator = new DxfReportGenerator(Model);
            dxfReportGenerator.GenerateFreeLayout();
        }

        [ComVisible(false)]
        public Stream SaveReport()
        {
            if (dxfReportGenerator == null)
                throw new Exception("The report is not generated");

            // The caller owns the returned stream. Its position is wherever the generator left it,
            // so callers must rewind it before reading, as the file overload does.
            MemoryStream reportStream = new MemoryStream();
            dxfReportGenerator.SaveReport(reportStream);

            return reportStream;
        }

        public void SaveReport(string filePath)
        {
            using (Stream reportStream = SaveReport())
            {
                // Rewinds the stream, because after writing it may be positioned at its end and
                // CopyTo would then copy nothing.
                reportStream.Seek(0, SeekOrigin.Begin);
                // FileMode.Create overwrites any existing file at the path.
                using (FileStream fileStream =
                       new FileStream(filePath, FileMode.Create, FileAccess.Write))
                {
                    reportStream.CopyTo(fileStream);
                }
                    
            }
        }
    }
}
