// Part of the stand-in for the netDxf library (outside code, not in the repository, served by no registry
// here): reads an ASCII DXF file into a DxfDocument.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using netDxf.Blocks;
using netDxf.Entities;
using netDxf.Tables;
using Attribute = netDxf.Entities.Attribute;

namespace netDxf
{
    internal class DxfReader
    {
        private static readonly HashSet<int> CommonCodes = new HashSet<int> { 6, 48, 60, 62, 370, 420, 440 };
        private readonly List<Group> groups;
        private readonly DxfDocument doc = new DxfDocument();
        private readonly List<Tuple<Insert, string>> inserts = new List<Tuple<Insert, string>>();
        private int i;

        private DxfReader(List<Group> groups)
        {
            this.groups = groups;
        }

        public static DxfDocument Read(Stream stream)
        {
            var memory = new MemoryStream();
            stream.CopyTo(memory);
            var bytes = memory.ToArray();
            // Binary DXF files throw here, unlike netDxf, which reads binary DXF as well as ASCII.
            if (Encoding.ASCII.GetString(bytes, 0, Math.Min(bytes.Length, 22)).StartsWith("AutoCAD Binary DXF"))
                throw new NotSupportedException("Binary DXF files are not read by this stand-in.");
            // Files before AutoCAD 2007 (AC1021) are in the Windows code page, later ones in UTF-8.
            var version = Regex.Match(Encoding.ASCII.GetString(bytes), @"\$ACADVER\s*\r?\n\s*1\s*\r?\n\s*(AC\d{4})");
            // Every file before AC1021 is decoded as code page 1252 here, whereas netDxf takes the
            // code page from the $DWGCODEPAGE header variable. No version is refused either,
            // unlike netDxf, which does not load files older than AutoCAD 2000.
            var encoding = version.Success && string.CompareOrdinal(version.Groups[1].Value, "AC1021") >= 0
                ? Encoding.UTF8 : Encoding.GetEncoding(1252);
            var lines = encoding.GetString(bytes).Split('\n');
            var groups = new List<Group>();
            for (int n = 0; n + 1 < lines.Length; n += 2)
                groups.Add(new Group(int.Parse(lines[n].Trim(), CultureInfo.InvariantCulture), Unescape(lines[n + 1].TrimEnd('\r'))));
            return new DxfReader(groups).Read();
        }

        private static string Unescape(string value)
        {
            return value.IndexOf("\\U+", StringComparison.Ordinal) < 0 ? value
                : Regex.Replace(value, @"\\U\+([0-9A-Fa-f]{4})", m => ((char)Convert.ToInt32(m.Groups[1].Value, 16)).ToString());
        }

        private DxfDocument Read()
        {
            while (i < groups.Count && !(groups[i].Code == 0 && groups[i].Value == "EOF"))
            {
                if (groups[i].Code == 0 && groups[i].Value == "SECTION" && i + 1 < groups.Count)
                {
                    var name = groups[i + 1].Value;
                    i += 2;
                    if (name == "TABLES") ReadTables();
                    else if (name == "BLOCKS") ReadBlocks();
                    else if (name == "ENTITIES") ReadEntities(e => { if (e is EntityObject entity) doc.Entities.Add(entity); });
                    while (i < groups.Count && !(groups[i].Code == 0 && groups[i].Value == "ENDSEC")) i++;
                }
                i++;
            }

            foreach (var pair in inserts)
            {
                var block = doc.Blocks[pair.Item2];
                if (block == null) throw new InvalidDataException($"The block '{pair.Item2}' of an insert is not in the file.");
                pair.Item1.Block = block;
            }
            return doc;
        }

        private bool At(string value) => i < groups.Count && groups[i].Code == 0 && groups[i].Value == value;

        /// <summary>The groups of the record starting at i (a group with code 0), leaving i at the next record.</summary>
        private List<Group> Take()
        {
            var record = new List<Group>();
            i++;
            while (i < groups.Count && groups[i].Code != 0) record.Add(groups[i++]);
            return record;
        }

        private void ReadTables()
        {
            while (i < groups.Count && !At("ENDSEC"))
            {
                if (!At("LAYER") && !At("STYLE") && !At("LTYPE"))
                {
                    Take();
                    continue;
                }
                var type = groups[i].Value;
                var record = Take();
                var name = Str(record, 2, null);
                if (name == null) continue; // the TABLE header of these tables
                if (type == "LAYER")
                {
                    var color = (short)Num(record, 62, 7);
                    var layer = doc.Layers.Add(new Layer(name));
                    layer.Source = doc;
                    layer.IsVisible = color >= 0;
                    layer.Color = Math.Abs(color);
                    layer.LineType = Str(record, 6, "Continuous");
                    layer.Flags = (short)Num(record, 70, 0);
                    layer.Extra.AddRange(record.Where(g => g.Code == 290 || g.Code == 370 || g.Code == 420));
                }
                else if (type == "STYLE")
                {
                    var xdata = record.FindIndex(g => g.Code == 1001 && g.Value == "ACAD");
                    doc.TextStyles[name] = new TextStyle(name, Str(record, 3, string.Empty))
                    {
                        BigFont = Str(record, 4, null),
                        Height = Num(record, 40, 0),
                        WidthFactor = Num(record, 41, 1),
                        ObliqueAngle = Num(record, 50, 0),
                        FontFamilyName = xdata >= 0 && xdata + 1 < record.Count && record[xdata + 1].Code == 1000 ? record[xdata + 1].Value : null,
                    };
                }
                else
                {
                    doc.LineTypes[name] = Clean(record);
                }
            }
        }

        private void ReadBlocks()
        {
            while (i < groups.Count && !At("ENDSEC"))
            {
                if (!At("BLOCK"))
                {
                    Take();
                    continue;
                }
                var header = Take();
                var block = new Block(Str(header, 2, string.Empty))
                {
                    Origin = Point(header, 10),
                    Description = Str(header, 4, null),
                };
                ReadEntities(e =>
                {
                    if (e is AttributeDefinition definition) block.AttributeDefinitions.Add(definition);
                    else block.Entities.Add((EntityObject)e);
                });
                if (At("ENDBLK")) Take();
                doc.Blocks.Add(block);
            }
        }

        private void ReadEntities(Action<object> add)
        {
            while (i < groups.Count && !At("ENDSEC") && !At("ENDBLK"))
            {
                var type = groups[i].Value;
                var own = Take();
                var subs = new List<Tuple<string, List<Group>>>();
                if (type == "POLYLINE" || (type == "INSERT" && Num(own, 66, 0) == 1))
                {
                    while (At("VERTEX") || At("ATTRIB")) subs.Add(Tuple.Create(groups[i].Value, Take()));
                    if (At("SEQEND")) subs.Add(Tuple.Create("SEQEND", Take()));
                }
                object entity = Build(type, own, subs);
                if (entity != null) add(entity);
            }
        }

        private object Build(string type, List<Group> own, List<Tuple<string, List<Group>>> subs)
        {
            switch (type)
            {
                case "ATTDEF":
                    var definition = new AttributeDefinition(Str(own, 2, string.Empty)) { Prompt = Str(own, 3, string.Empty) };
                    FillAttribute(definition, own);
                    return definition;
                case "INSERT":
                    var insert = Common(new Insert(new Block(Str(own, 2, string.Empty))), own);
                    insert.Position = Point(own, 10);
                    insert.Scale = new Vector3(Num(own, 41, 1), Num(own, 42, 1), Num(own, 43, 1));
                    insert.Rotation = Num(own, 50, 0);
                    foreach (var sub in subs.Where(s => s.Item1 == "ATTRIB"))
                    {
                        var attribute = new Attribute(Str(sub.Item2, 2, string.Empty));
                        FillAttribute(attribute, sub.Item2);
                        insert.Attributes.Add(attribute);
                    }
                    inserts.Add(Tuple.Create(insert, Str(own, 2, string.Empty)));
                    return insert;
                case "MTEXT":
                    var mText = Common(new MText(), own);
                    mText.Position = Point(own, 10);
                    mText.Height = Num(own, 40, 1);
                    mText.RectangleWidth = Num(own, 41, 0);
                    mText.AttachmentPoint = (short)Num(own, 71, 1);
                    mText.DrawingDirection = (short)Num(own, 72, 1);
                    mText.Value = string.Concat(own.Where(g => g.Code == 3).Select(g => g.Value)) + Str(own, 1, string.Empty);
                    mText.Style = Style(Str(own, 7, "Standard"));
                    mText.Rotation = Num(own, 50, 0);
                    mText.LineSpacingStyle = (MTextLineSpacingStyle)(int)Num(own, 73, 1);
                    mText.LineSpacingFactor = Num(own, 44, 1);
                    return mText;
                case "LWPOLYLINE":
                    var lw = Common(new Polyline2D(), own);
                    lw.Flags = (short)Num(own, 70, 0);
                    lw.IsClosed = (lw.Flags & 1) != 0;
                    lw.Elevation = Num(own, 38, 0);
                    lw.ConstantWidth = Num(own, 43, 0);
                    Polyline2DVertex vertex = null;
                    foreach (var g in own)
                    {
                        if (g.Code == 10) lw.Vertexes.Add(vertex = new Polyline2DVertex(new Vector2(D(g), 0)));
                        else if (vertex == null) continue;
                        else if (g.Code == 20) vertex.Position = new Vector2(vertex.Position.X, D(g));
                        else if (g.Code == 40) vertex.StartWidth = D(g);
                        else if (g.Code == 41) vertex.EndWidth = D(g);
                        else if (g.Code == 42) vertex.Bulge = D(g);
                    }
                    return lw;
                case "HATCH":
                    return ReadHatch(own);
                case "POLYLINE":
                    var flags = (int)Num(own, 70, 0);
                    var vertexes = subs.Where(s => s.Item1 == "VERTEX").Select(s => s.Item2).ToList();
                    if ((flags & (8 | 16 | 64)) == 0)
                    {
                        var polyline = Common(new Polyline2D(), own);
                        polyline.IsClosed = (flags & 1) != 0;
                        polyline.Elevation = Num(own, 30, 0);
                        foreach (var v in vertexes)
                            polyline.Vertexes.Add(new Polyline2DVertex(new Vector2(Num(v, 10, 0), Num(v, 20, 0))) { Bulge = Num(v, 42, 0) });
                        return polyline;
                    }
                    if ((flags & 8) != 0)
                    {
                        var polyline3D = Raw(new Polyline3D(), own, subs);
                        polyline3D.Vertexes.AddRange(vertexes.Select(v => Point(v, 10)));
                        return polyline3D;
                    }
                    if ((flags & 64) != 0)
                    {
                        var polyface = Raw(new PolyfaceMesh(), own, subs);
                        polyface.Vertexes.AddRange(vertexes.Where(v => ((int)Num(v, 70, 0) & 64) != 0).Select(v => Point(v, 10)));
                        return polyface;
                    }
                    return Raw(new UnknownEntity(type), own, subs);
                case "MESH":
                    var mesh = Raw(new Mesh(), own, subs);
                    var start = own.FindIndex(g => g.Code == 92);
                    for (int n = start + 1; start >= 0 && n + 2 < own.Count && own[n].Code == 10; n += 3)
                        mesh.Vertexes.Add(new Vector3(D(own[n]), D(own[n + 1]), D(own[n + 2])));
                    return mesh;
                case "LINE":
                    var line = Raw(new Line(), own, subs);
                    line.StartPoint = Point(own, 10);
                    line.EndPoint = Point(own, 11);
                    return line;
                case "CIRCLE":
                    // Only the centre is read here, unlike netDxf, which also sets the circle's
                    // radius from group 40.
                    var circle = Raw(new Circle(), own, subs);
                    circle.Center = Point(own, 10);
                    return circle;
                case "ARC":
                    // Only the centre is read here, unlike netDxf, which also sets the arc's
                    // radius and its start and end angles.
                    var arc = Raw(new Arc(), own, subs);
                    arc.Center = Point(own, 10);
                    return arc;
                case "TEXT":
                    // Only the position is read here, unlike netDxf, which also sets the text's
                    // value, height and style.
                    var text = Raw(new Text(), own, subs);
                    text.Position = Point(own, 10);
                    return text;
                case "3DFACE":
                    var face = Raw(new Face3D(), own, subs);
                    face.FirstVertex = Point(own, 10);
                    face.SecondVertex = Point(own, 11);
                    face.ThirdVertex = Point(own, 12);
                    face.FourthVertex = Point(own, 13);
                    return face;
                case "SOLID":
                    var solid = Raw(new Solid(), own, subs);
                    solid.FirstVertex = new Vector2(Num(own, 10, 0), Num(own, 20, 0));
                    solid.SecondVertex = new Vector2(Num(own, 11, 0), Num(own, 21, 0));
                    solid.ThirdVertex = new Vector2(Num(own, 12, 0), Num(own, 22, 0));
                    solid.FourthVertex = new Vector2(Num(own, 13, 0), Num(own, 23, 0));
                    return solid;
                default:
                    return Raw(new UnknownEntity(type), own, subs);
            }
        }

        private Hatch ReadHatch(List<Group> own)
        {
            var hatch = Common(new Hatch(), own);
            hatch.PatternName = Str(own, 2, "SOLID");
            hatch.IsSolid = Num(own, 70, 0) == 1;
            hatch.Associative = Num(own, 71, 0) == 1;
            hatch.Elevation = Num(own, 30, 0);
            var start = own.FindIndex(g => g.Code == 91);
            var end = own.FindIndex(g => g.Code == 75);
            if (start < 0 || end < start) throw new InvalidDataException("A HATCH entity without boundary paths.");
            // Boundary paths start at group 92; the links to their boundary objects (97 and 330) are not kept.
            List<Group> path = null;
            for (int n = start + 1; n < end; n++)
            {
                var g = own[n];
                if (g.Code == 92) hatch.BoundaryPaths.Add(new HatchBoundaryPath(path = new List<Group>()));
                if (path == null || g.Code == 330) continue;
                path.Add(g.Code == 97 && n + 1 < end && own[n + 1].Code == 330 ? new Group(97, "0") : g);
            }
            hatch.Tail = own.Skip(end).Where(g => !CommonCodes.Contains(g.Code)).ToList();
            return hatch;
        }

        private void FillAttribute(AttributeBase attribute, List<Group> own)
        {
            attribute.Value = Str(own, 1, string.Empty);
            attribute.Position = Point(own, 10);
            attribute.AlignmentPoint = Point(own, 11);
            attribute.Height = Num(own, 40, 1);
            attribute.Rotation = Num(own, 50, 0);
            attribute.WidthFactor = Num(own, 41, 1);
            attribute.Flags = (short)Num(own, 70, 0);
            attribute.HorizontalAlignment = (short)Num(own, 72, 0);
            attribute.VerticalAlignment = (short)Num(own, 74, 0);
            attribute.Style = Style(Str(own, 7, "Standard"));
            attribute.Layer = LayerOf(own);
            attribute.Common = own.Where(g => CommonCodes.Contains(g.Code)).ToList();
        }

        private T Common<T>(T entity, List<Group> own) where T : EntityObject
        {
            entity.Layer = LayerOf(own);
            entity.Source = doc;
            var subclass = own.FindIndex(g => g.Code == 100 && g.Value != "AcDbEntity");
            entity.Common = own.Take(subclass < 0 ? own.Count : subclass).Where(g => CommonCodes.Contains(g.Code)).ToList();
            return entity;
        }

        private T Raw<T>(T entity, List<Group> own, List<Tuple<string, List<Group>>> subs) where T : EntityObject
        {
            Common(entity, own);
            entity.Raw = Clean(own);
            foreach (var sub in subs)
            {
                entity.Raw.Add(new Group(0, sub.Item1));
                entity.Raw.AddRange(Clean(sub.Item2));
            }
            return entity;
        }

        /// <summary>The groups less the handle, the owner and the reactor and dictionary links.</summary>
        private static List<Group> Clean(List<Group> record)
        {
            var clean = new List<Group>();
            var inBraces = false;
            foreach (var g in record)
            {
                if (g.Code == 102) inBraces = g.Value.StartsWith("{");
                else if (!inBraces && g.Code != 5 && g.Code != 105 && g.Code != 330) clean.Add(g);
            }
            return clean;
        }

        private Layer LayerOf(List<Group> own)
        {
            var layer = doc.Layers.Add(new Layer(Str(own, 8, "0")));
            if (layer.Source == null) layer.Source = doc;
            return layer;
        }

        private TextStyle Style(string name)
        {
            if (!doc.TextStyles.TryGetValue(name, out var style))
                doc.TextStyles[name] = style = new TextStyle(name, name.Equals("Standard", StringComparison.OrdinalIgnoreCase) ? "txt.shx" : string.Empty);
            return style;
        }

        private static double D(Group g) => double.Parse(g.Value.Trim(), CultureInfo.InvariantCulture);

        private static double Num(List<Group> record, int code, double defaultValue)
        {
            var index = record.FindIndex(g => g.Code == code);
            return index < 0 ? defaultValue : D(record[index]);
        }

        private static string Str(List<Group> record, int code, string defaultValue)
        {
            var index = record.FindIndex(g => g.Code == code);
            return index < 0 ? defaultValue : record[index].Value;
        }

        private static Vector3 Point(List<Group> record, int code) =>
            new Vector3(Num(record, code, 0), Num(record, code + 10, 0), Num(record, code + 20, 0));
    }
}
