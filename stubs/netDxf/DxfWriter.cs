// Part of the stand-in for the netDxf library (outside code, not in the repository, served by no registry
// here): writes a DxfDocument as an AutoCAD 2000 (AC1015) ASCII DXF file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using netDxf.Blocks;
using netDxf.Entities;
using netDxf.Tables;
using Attribute = netDxf.Entities.Attribute;

namespace netDxf
{
    internal class DxfWriter
    {
        private readonly DxfDocument doc;
        private readonly StringBuilder text = new StringBuilder();
        private int lastHandle = 0x10;
        private readonly List<Block> blocks = new List<Block>();
        private readonly Dictionary<Block, string> blockRecords = new Dictionary<Block, string>();
        private readonly Dictionary<string, TextStyle> styles = new Dictionary<string, TextStyle>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, List<Group>> lineTypes = new Dictionary<string, List<Group>>(StringComparer.OrdinalIgnoreCase);
        private readonly List<Layer> layers = new List<Layer>();

        public DxfWriter(DxfDocument doc)
        {
            this.doc = doc;
        }

        public void Write(Stream stream)
        {
            Collect();
            var modelSpace = NewHandle();
            var paperSpace = NewHandle();
            foreach (var block in blocks) blockRecords[block] = NewHandle();
            foreach (var entity in doc.Entities.All.Concat(blocks.SelectMany(b => b.Entities))) entity.Handle = NewHandle();

            G(0, "SECTION"); G(2, "CLASSES"); G(0, "ENDSEC");
            WriteTables(modelSpace, paperSpace);

            G(0, "SECTION"); G(2, "BLOCKS");
            WriteBlock("*Model_Space", modelSpace, new Vector3(), null, 0, false);
            WriteBlock("*Paper_Space", paperSpace, new Vector3(), null, 0, true);
            foreach (var block in blocks)
                WriteBlock(block.Name, blockRecords[block], block.Origin, block, block.AttributeDefinitions.Count > 0 ? 2 : 0, false);
            G(0, "ENDSEC");

            G(0, "SECTION"); G(2, "ENTITIES");
            foreach (var entity in doc.Entities.All) WriteEntity(entity, modelSpace);
            G(0, "ENDSEC");

            var root = NewHandle();
            var groupDictionary = NewHandle();
            // The objects section holds only the root dictionary and an empty group dictionary.
            // netDxf itself also writes the layouts and the other objects the document holds.
            G(0, "SECTION"); G(2, "OBJECTS");
            G(0, "DICTIONARY"); G(5, root); G(330, "0"); G(100, "AcDbDictionary"); G(281, "1"); G(3, "ACAD_GROUP"); G(350, groupDictionary);
            G(0, "DICTIONARY"); G(5, groupDictionary); G(330, root); G(100, "AcDbDictionary"); G(281, "1");
            G(0, "ENDSEC");
            G(0, "EOF");

            var body = text.ToString();
            text.Clear();
            // The header holds only the fixed version, code page and handle seed. netDxf itself
            // writes the document's drawing variables and the version the document asks for.
            G(0, "SECTION"); G(2, "HEADER");
            G(9, "$ACADVER"); G(1, "AC1015");
            G(9, "$DWGCODEPAGE"); G(3, "ANSI_1252");
            G(9, "$HANDSEED"); G(5, NewHandle());
            G(0, "ENDSEC");
            var bytes = Encoding.ASCII.GetBytes(text + body);
            stream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>Gathers the blocks the drawing uses (nested ones first), the layers, text styles and line types.</summary>
        private void Collect()
        {
            void AddBlock(Block block)
            {
                if (blocks.Contains(block) || blocks.Any(b => string.Equals(b.Name, block.Name, StringComparison.OrdinalIgnoreCase))) return;
                foreach (var nested in block.Entities.OfType<Insert>()) AddBlock(nested.Block);
                blocks.Add(block);
            }
            foreach (var block in doc.Blocks.Where(b => !b.Name.StartsWith("*Model_Space", StringComparison.OrdinalIgnoreCase)
                                                        && !b.Name.StartsWith("*Paper_Space", StringComparison.OrdinalIgnoreCase)))
                AddBlock(block);
            foreach (var insert in doc.Entities.Inserts) AddBlock(insert.Block);

            void AddLayer(Layer layer)
            {
                if (layers.Any(l => string.Equals(l.Name, layer.Name, StringComparison.OrdinalIgnoreCase))) return;
                layers.Add(layer);
                AddLineType(layer.LineType, layer.Source);
            }
            void AddStyle(TextStyle style)
            {
                if (style != null && !styles.ContainsKey(style.Name)) styles[style.Name] = style;
            }
            void AddLineType(string name, DxfDocument source)
            {
                if (string.IsNullOrEmpty(name) || lineTypes.ContainsKey(name)) return;
                List<Group> record = null;
                source?.LineTypes.TryGetValue(name, out record);
                lineTypes[name] = record;
            }
            void AddEntity(EntityObject entity)
            {
                AddLayer(entity.Layer);
                foreach (var g in entity.Common.Concat(entity.Raw ?? new List<Group>()))
                {
                    if (g.Code == 6) AddLineType(g.Value, entity.Source);
                    if (g.Code == 7 && entity.Raw != null)
                    {
                        TextStyle style = null;
                        entity.Source?.TextStyles.TryGetValue(g.Value, out style);
                        AddStyle(style ?? new TextStyle(g.Value, "txt.shx"));
                    }
                }
                if (entity is MText mText) AddStyle(mText.Style);
                if (entity is Insert insert)
                    foreach (var attribute in insert.Attributes)
                    {
                        AddLayer(attribute.Layer);
                        AddStyle(attribute.Style);
                    }
            }

            AddLineType("ByBlock", null);
            AddLineType("ByLayer", null);
            AddLineType("Continuous", null);
            AddStyle(new TextStyle("Standard", "txt.shx"));
            foreach (var layer in doc.Layers) AddLayer(layer);
            foreach (var entity in doc.Entities.All) AddEntity(entity);
            foreach (var block in blocks)
            {
                foreach (var entity in block.Entities) AddEntity(entity);
                foreach (var definition in block.AttributeDefinitions)
                {
                    AddLayer(definition.Value.Layer);
                    AddStyle(definition.Value.Style);
                }
            }
        }

        private void WriteTables(string modelSpace, string paperSpace)
        {
            G(0, "SECTION"); G(2, "TABLES");

            var table = StartTable("VPORT", 1);
            Record("VPORT", table, "AcDbViewportTableRecord", "*Active");
            G(70, "0"); G(10, "0"); G(20, "0"); G(11, "1"); G(21, "1"); G(12, "0"); G(22, "0"); G(13, "0"); G(23, "0");
            G(14, "10"); G(24, "10"); G(15, "10"); G(25, "10"); G(16, "0"); G(26, "0"); G(36, "1"); G(17, "0"); G(27, "0"); G(37, "0");
            G(40, "1000"); G(41, "1.5"); G(42, "50"); G(43, "0"); G(44, "0"); G(50, "0"); G(51, "0");
            G(71, "0"); G(72, "100"); G(73, "1"); G(74, "3"); G(75, "0"); G(76, "0"); G(77, "0"); G(78, "0");
            G(0, "ENDTAB");

            table = StartTable("LTYPE", lineTypes.Count);
            foreach (var lineType in lineTypes)
            {
                if (lineType.Value != null)
                {
                    G(0, "LTYPE"); G(5, NewHandle()); G(330, table);
                    foreach (var g in lineType.Value) G(g.Code, g.Value);
                    continue;
                }
                Record("LTYPE", table, "AcDbLinetypeTableRecord", lineType.Key);
                G(70, "0"); G(3, lineType.Key == "Continuous" ? "Solid line" : ""); G(72, "65"); G(73, "0"); G(40, "0");
            }
            G(0, "ENDTAB");

            table = StartTable("LAYER", layers.Count);
            foreach (var layer in layers)
            {
                Record("LAYER", table, "AcDbLayerTableRecord", layer.Name);
                G(70, layer.Flags.ToString(CultureInfo.InvariantCulture));
                G(62, (layer.IsVisible ? layer.Color : -layer.Color).ToString(CultureInfo.InvariantCulture));
                G(6, layer.LineType);
                foreach (var g in layer.Extra) G(g.Code, g.Value);
            }
            G(0, "ENDTAB");

            table = StartTable("STYLE", styles.Count);
            foreach (var style in styles.Values)
            {
                Record("STYLE", table, "AcDbTextStyleTableRecord", style.Name);
                G(70, "0"); G(40, F(style.Height)); G(41, F(style.WidthFactor)); G(50, F(style.ObliqueAngle)); G(71, "0");
                G(42, F(style.Height > 0 ? style.Height : 2.5)); G(3, style.FontFile ?? string.Empty); G(4, style.BigFont ?? string.Empty);
                if (!string.IsNullOrEmpty(style.FontFamilyName))
                {
                    G(1001, "ACAD"); G(1000, style.FontFamilyName); G(1071, "0");
                }
            }
            G(0, "ENDTAB");

            // The view and UCS tables are always written empty here, whatever the document holds.
            // netDxf writes the views and UCSs the document has.
            StartTable("VIEW", 0); G(0, "ENDTAB");
            StartTable("UCS", 0); G(0, "ENDTAB");

            table = StartTable("APPID", 1);
            Record("APPID", table, "AcDbRegAppTableRecord", "ACAD");
            G(70, "0");
            G(0, "ENDTAB");

            // Only a bare Standard dimension style is written. netDxf writes every dimension style
            // of the document, with its variables.
            table = StartTable("DIMSTYLE", 1);
            G(100, "AcDbDimStyleTable");
            G(0, "DIMSTYLE"); G(105, NewHandle()); G(330, table); G(100, "AcDbSymbolTableRecord"); G(100, "AcDbDimStyleTableRecord");
            G(2, "Standard"); G(70, "0");
            G(0, "ENDTAB");

            table = StartTable("BLOCK_RECORD", blocks.Count + 2);
            Record("BLOCK_RECORD", table, "AcDbBlockTableRecord", "*Model_Space", modelSpace);
            Record("BLOCK_RECORD", table, "AcDbBlockTableRecord", "*Paper_Space", paperSpace);
            foreach (var block in blocks) Record("BLOCK_RECORD", table, "AcDbBlockTableRecord", block.Name, blockRecords[block]);
            G(0, "ENDTAB");

            G(0, "ENDSEC");
        }

        private string StartTable(string name, int count)
        {
            var handle = NewHandle();
            G(0, "TABLE"); G(2, name); G(5, handle); G(330, "0"); G(100, "AcDbSymbolTable"); G(70, count.ToString(CultureInfo.InvariantCulture));
            return handle;
        }

        private void Record(string type, string table, string subclass, string name, string handle = null)
        {
            G(0, type); G(5, handle ?? NewHandle()); G(330, table); G(100, "AcDbSymbolTableRecord"); G(100, subclass); G(2, name);
        }

        private void WriteBlock(string name, string record, Vector3 origin, Block block, int flags, bool paperSpace)
        {
            G(0, "BLOCK"); G(5, NewHandle()); G(330, record); G(100, "AcDbEntity");
            if (paperSpace) G(67, "1");
            G(8, "0"); G(100, "AcDbBlockBegin"); G(2, name); G(70, flags.ToString(CultureInfo.InvariantCulture));
            Point(10, origin);
            G(3, name); G(1, string.Empty);
            if (!string.IsNullOrEmpty(block?.Description)) G(4, block.Description);
            if (block != null)
            {
                foreach (var entity in block.Entities) WriteEntity(entity, record);
                foreach (var definition in block.AttributeDefinitions) WriteAttribute(definition.Value, record, null);
            }
            G(0, "ENDBLK"); G(5, NewHandle()); G(330, record); G(100, "AcDbEntity");
            if (paperSpace) G(67, "1");
            G(8, "0"); G(100, "AcDbBlockEnd");
        }

        private void Start(EntityObject entity, string owner)
        {
            G(0, entity.DxfName); G(5, entity.Handle);
            var reactors = entity.Reactors.Where(r => r.Handle != null).ToList();
            if (reactors.Count > 0)
            {
                G(102, "{ACAD_REACTORS");
                foreach (var reactor in reactors) G(330, reactor.Handle);
                G(102, "}");
            }
            G(330, owner);
            if (entity.Raw != null) return;
            G(100, "AcDbEntity"); G(8, entity.Layer.Name);
            foreach (var g in entity.Common) G(g.Code, g.Value);
        }

        private void WriteEntity(EntityObject entity, string owner)
        {
            Start(entity, owner);
            switch (entity)
            {
                case Insert insert:
                    G(100, "AcDbBlockReference");
                    if (insert.Attributes.Count > 0) G(66, "1");
                    G(2, insert.Block.Name);
                    Point(10, insert.Position);
                    G(41, F(insert.Scale.X)); G(42, F(insert.Scale.Y)); G(43, F(insert.Scale.Z));
                    G(50, F(insert.Rotation));
                    if (insert.Attributes.Count == 0) break;
                    foreach (var attribute in insert.Attributes) WriteAttribute(attribute, insert.Handle, insert);
                    G(0, "SEQEND"); G(5, NewHandle()); G(330, insert.Handle); G(100, "AcDbEntity"); G(8, insert.Layer.Name);
                    break;
                case MText mText:
                    G(100, "AcDbMText");
                    Point(10, mText.Position);
                    G(40, F(mText.Height)); G(41, F(mText.RectangleWidth));
                    G(71, mText.AttachmentPoint.ToString(CultureInfo.InvariantCulture)); G(72, mText.DrawingDirection.ToString(CultureInfo.InvariantCulture));
                    var value = Escape(mText.Value ?? string.Empty);
                    for (; value.Length > 250; value = value.Substring(250)) G(3, value.Substring(0, 250));
                    G(1, value);
                    G(7, mText.Style.Name);
                    G(50, F(mText.Rotation));
                    G(73, ((int)mText.LineSpacingStyle).ToString(CultureInfo.InvariantCulture)); G(44, F(mText.LineSpacingFactor));
                    break;
                case Polyline2D polyline:
                    G(100, "AcDbPolyline");
                    G(90, polyline.Vertexes.Count.ToString(CultureInfo.InvariantCulture));
                    G(70, ((polyline.Flags & ~1) | (polyline.IsClosed ? 1 : 0)).ToString(CultureInfo.InvariantCulture));
                    G(43, F(polyline.ConstantWidth));
                    if (polyline.Elevation != 0) G(38, F(polyline.Elevation));
                    foreach (var vertex in polyline.Vertexes)
                    {
                        G(10, F(vertex.Position.X)); G(20, F(vertex.Position.Y));
                        if (vertex.StartWidth != 0 || vertex.EndWidth != 0) { G(40, F(vertex.StartWidth)); G(41, F(vertex.EndWidth)); }
                        if (vertex.Bulge != 0) G(42, F(vertex.Bulge));
                    }
                    break;
                case Hatch hatch:
                    WriteHatch(hatch);
                    break;
                default:
                    foreach (var g in entity.Raw)
                    {
                        G(g.Code, g.Code == 8 ? entity.Layer.Name : g.Value);
                        if (g.Code == 0) { G(5, NewHandle()); G(330, entity.Handle); }
                    }
                    break;
            }
        }

        private void WriteHatch(Hatch hatch)
        {
            var links = hatch.BoundaryPaths.Select(p => p.Entities.Where(e => e.Handle != null && e.Reactors.Contains(hatch)).ToList()).ToList();
            var associative = hatch.Associative && links.Any(l => l.Count > 0);
            G(100, "AcDbHatch");
            Point(10, new Vector3(0, 0, hatch.Elevation));
            G(210, "0"); G(220, "0"); G(230, "1");
            G(2, hatch.PatternName); G(70, hatch.IsSolid ? "1" : "0"); G(71, associative ? "1" : "0");
            G(91, hatch.BoundaryPaths.Count.ToString(CultureInfo.InvariantCulture));
            for (int p = 0; p < hatch.BoundaryPaths.Count; p++)
            {
                var path = hatch.BoundaryPaths[p];
                if (path.Raw != null)
                {
                    foreach (var g in path.Raw) G(g.Code, g.Value);
                    continue;
                }
                var vertexes = path.Entities.OfType<Polyline2D>().SelectMany(e => e.Vertexes).ToList();
                var bulges = vertexes.Any(v => v.Bulge != 0);
                G(92, "3"); G(72, bulges ? "1" : "0"); G(73, "1"); G(93, vertexes.Count.ToString(CultureInfo.InvariantCulture));
                foreach (var vertex in vertexes)
                {
                    G(10, F(vertex.Position.X)); G(20, F(vertex.Position.Y));
                    if (bulges) G(42, F(vertex.Bulge));
                }
                G(97, (associative ? links[p].Count : 0).ToString(CultureInfo.InvariantCulture));
                if (associative) foreach (var link in links[p]) G(330, link.Handle);
            }
            if (hatch.Tail.Count == 0)
            {
                G(75, "1"); G(76, "1");
                if (!hatch.IsSolid) { G(52, "0"); G(41, "1"); G(77, "0"); G(78, "0"); }
                G(98, "0");
            }
            foreach (var g in hatch.Tail) G(g.Code, g.Value);
        }

        /// <summary>Writes an attribute definition of a block, or an attribute of an insert placed by the insert.</summary>
        private void WriteAttribute(AttributeBase attribute, string owner, Insert insert)
        {
            var definition = (attribute as Attribute)?.Definition;
            var position = attribute.Position;
            var alignment = attribute.AlignmentPoint;
            var height = attribute.Height;
            var rotation = attribute.Rotation;
            if (insert != null && definition != null)
            {
                position = insert.ToWorld(definition.Position);
                alignment = insert.ToWorld(definition.AlignmentPoint);
                height *= Math.Abs(insert.Scale.Y);
                rotation += insert.Rotation;
            }
            G(0, insert == null ? "ATTDEF" : "ATTRIB"); G(5, NewHandle()); G(330, owner);
            G(100, "AcDbEntity"); G(8, attribute.Layer.Name);
            foreach (var g in attribute.Common) G(g.Code, g.Value);
            G(100, "AcDbText");
            Point(10, position);
            G(40, F(height)); G(1, Escape(attribute.Value ?? string.Empty)); G(50, F(rotation)); G(41, F(attribute.WidthFactor));
            G(7, attribute.Style?.Name ?? "Standard");
            G(72, attribute.HorizontalAlignment.ToString(CultureInfo.InvariantCulture));
            if (attribute.HorizontalAlignment != 0 || attribute.VerticalAlignment != 0) Point(11, alignment);
            if (insert == null) G(100, "AcDbAttributeDefinition");
            else G(100, "AcDbAttribute");
            if (attribute is AttributeDefinition attributeDefinition) G(3, Escape(attributeDefinition.Prompt ?? string.Empty));
            G(2, attribute.Tag); G(70, attribute.Flags.ToString(CultureInfo.InvariantCulture));
            G(74, attribute.VerticalAlignment.ToString(CultureInfo.InvariantCulture));
        }

        private void Point(int code, Vector3 point)
        {
            G(code, F(point.X)); G(code + 10, F(point.Y)); G(code + 20, F(point.Z));
        }

        private string NewHandle() => (++lastHandle).ToString("X");

        private static string F(double value) => value.ToString("0.0###############", CultureInfo.InvariantCulture);

        /// <summary>Characters outside ASCII are written as \U+XXXX, as DXF files of this version hold them.</summary>
        private static string Escape(string value)
        {
            if (value.All(c => c < 128)) return value;
            var escaped = new StringBuilder();
            foreach (var c in value)
                escaped.Append(c < 128 ? c.ToString() : $"\\U+{(int)c:X4}");
            return escaped.ToString();
        }

        private void G(int code, string value)
        {
            text.Append(code.ToString(CultureInfo.InvariantCulture).PadLeft(3)).Append("\r\n").Append(Escape(value)).Append("\r\n");
        }
    }
}
