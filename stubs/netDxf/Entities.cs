// Stand-in for the netDxf library's entities (outside code, not in the repository, served by no registry here).
// Insert (with Sync building its attributes from the block's definitions), MText, Polyline2D (LWPOLYLINE) and
// Hatch are read and written from their members; Line, Circle, Arc, Text, Face3D, Solid, Polyline3D,
// PolyfaceMesh and Mesh expose their geometry read-only and, like any entity this stand-in does not know, are
// written back with the groups they were read with.
using System;
using System.Collections.Generic;
using System.Linq;
using netDxf.Blocks;
using netDxf.Tables;

namespace netDxf.Entities
{
    public abstract class EntityObject : DxfObject
    {
        internal EntityObject(string dxfName)
        {
            DxfName = dxfName;
        }

        internal string DxfName { get; }

        public Layer Layer { get; internal set; } = new Layer("0");

        /// <summary>Colour, line type, line weight and the like (AcDbEntity groups) kept as read.</summary>
        internal List<Group> Common { get; set; } = new List<Group>();

        /// <summary>All groups as read, less handles and owners; set for the kinds written back as they came.</summary>
        internal List<Group> Raw { get; set; }

        /// <summary>Objects (here hatches) that this entity is the linked boundary of.</summary>
        internal List<DxfObject> Reactors { get; set; } = new List<DxfObject>();

        /// <summary>The document the entity was read from, for its text styles and line types.</summary>
        internal DxfDocument Source { get; set; }

        public virtual object Clone()
        {
            var copy = (EntityObject)MemberwiseClone();
            copy.Handle = null;
            copy.Common = new List<Group>(Common);
            copy.Reactors = new List<DxfObject>();
            return copy;
        }
    }

    /// <summary>An entity of a kind this stand-in does not know, kept as read.</summary>
    internal class UnknownEntity : EntityObject
    {
        public UnknownEntity(string dxfName) : base(dxfName)
        {
        }
    }

    public class Insert : EntityObject
    {
        public Insert(Block block) : base("INSERT")
        {
            Block = block ?? throw new ArgumentNullException(nameof(block));
        }

        public Block Block { get; internal set; }
        public Vector3 Position { get; set; }
        public Vector3 Scale { get; set; } = new Vector3(1, 1, 1);
        /// <summary>Rotation in degrees.</summary>
        public double Rotation { get; set; }
        public List<Attribute> Attributes { get; } = new List<Attribute>();

        /// <summary>Builds the attributes anew from the block's attribute definitions, with their default values.</summary>
        public void Sync()
        {
            Attributes.Clear();
            foreach (var pair in Block.AttributeDefinitions)
            {
                var definition = pair.Value;
                Attributes.Add(new Attribute(definition.Tag)
                {
                    Definition = definition,
                    Value = definition.Value,
                    Height = definition.Height,
                    Rotation = definition.Rotation,
                    WidthFactor = definition.WidthFactor,
                    Style = definition.Style,
                    Layer = definition.Layer,
                    Flags = definition.Flags,
                    HorizontalAlignment = definition.HorizontalAlignment,
                    VerticalAlignment = definition.VerticalAlignment,
                    Common = new List<Group>(definition.Common),
                });
            }
        }

        /// <summary>A point of the block's space placed by this insert's position, scale and rotation.</summary>
        internal Vector3 ToWorld(Vector3 point)
        {
            var x = (point.X - Block.Origin.X) * Scale.X;
            var y = (point.Y - Block.Origin.Y) * Scale.Y;
            var angle = Rotation * Math.PI / 180;
            return new Vector3(
                Position.X + x * Math.Cos(angle) - y * Math.Sin(angle),
                Position.Y + x * Math.Sin(angle) + y * Math.Cos(angle),
                Position.Z + (point.Z - Block.Origin.Z) * Scale.Z);
        }
    }

    /// <summary>Text of an attribute definition (ATTDEF) or an attribute (ATTRIB).</summary>
    public abstract class AttributeBase : DxfObject
    {
        internal AttributeBase(string tag)
        {
            Tag = tag;
        }

        public string Tag { get; }
        public string Value { get; set; }
        public double Height { get; set; }
        internal Layer Layer { get; set; } = new Layer("0");
        internal TextStyle Style { get; set; }
        internal Vector3 Position { get; set; }
        internal Vector3 AlignmentPoint { get; set; }
        internal double Rotation { get; set; }
        internal double WidthFactor { get; set; } = 1;
        internal short Flags { get; set; }
        internal short HorizontalAlignment { get; set; }
        internal short VerticalAlignment { get; set; }
        internal List<Group> Common { get; set; } = new List<Group>();
    }

    public class AttributeDefinition : AttributeBase
    {
        internal AttributeDefinition(string tag) : base(tag)
        {
        }

        internal string Prompt { get; set; }
    }

    public class Attribute : AttributeBase
    {
        internal Attribute(string tag) : base(tag)
        {
        }

        /// <summary>Set by Sync; its position is then taken from the definition through the insert.</summary>
        internal AttributeDefinition Definition { get; set; }
    }

    public enum MTextLineSpacingStyle
    {
        AtLeast = 1,
        Exact = 2,
    }

    public class MText : EntityObject
    {
        internal MText() : base("MTEXT")
        {
        }

        public string Value { get; set; } = string.Empty;
        public Vector3 Position { get; set; }
        public double Height { get; set; } = 1;
        public double RectangleWidth { get; set; }
        public double LineSpacingFactor { get; set; } = 1;
        public MTextLineSpacingStyle LineSpacingStyle { get; set; } = MTextLineSpacingStyle.AtLeast;
        public TextStyle Style { get; set; } = new TextStyle("Standard", "txt.shx");
        /// <summary>Rotation in degrees.</summary>
        internal double Rotation { get; set; }
        internal short AttachmentPoint { get; set; } = 1;
        internal short DrawingDirection { get; set; } = 1;
    }

    public class Polyline2DVertex
    {
        internal Polyline2DVertex(Vector2 position)
        {
            Position = position;
        }

        public Vector2 Position { get; set; }
        internal double Bulge { get; set; }
        internal double StartWidth { get; set; }
        internal double EndWidth { get; set; }
    }

    /// <summary>A light weight polyline (LWPOLYLINE).</summary>
    public class Polyline2D : EntityObject
    {
        internal Polyline2D() : base("LWPOLYLINE")
        {
        }

        public List<Polyline2DVertex> Vertexes { get; private set; } = new List<Polyline2DVertex>();
        internal bool IsClosed { get; set; }
        internal double Elevation { get; set; }
        internal double ConstantWidth { get; set; }
        internal short Flags { get; set; }

        public override object Clone()
        {
            var copy = (Polyline2D)base.Clone();
            copy.Vertexes = Vertexes.Select(v => new Polyline2DVertex(v.Position)
                { Bulge = v.Bulge, StartWidth = v.StartWidth, EndWidth = v.EndWidth }).ToList();
            return copy;
        }
    }

    public class HatchBoundaryPath
    {
        /// <summary>A closed boundary made of the given entities (here: light weight polylines).</summary>
        public HatchBoundaryPath(List<EntityObject> edges)
        {
            if (edges == null) throw new ArgumentNullException(nameof(edges));
            if (edges.Any(e => !(e is Polyline2D)))
                throw new ArgumentException("This stand-in makes hatch boundaries of Polyline2D entities only.");
            Entities = new List<EntityObject>(edges);
        }

        internal HatchBoundaryPath(List<Group> raw)
        {
            Raw = raw;
            Entities = new List<EntityObject>();
        }

        /// <summary>The entities whose outline the path follows.</summary>
        internal List<EntityObject> Entities { get; }

        /// <summary>Path groups as read from a file, written back without their links to boundary objects.</summary>
        internal List<Group> Raw { get; }
    }

    public class Hatch : EntityObject
    {
        internal Hatch() : base("HATCH")
        {
        }

        public List<HatchBoundaryPath> BoundaryPaths { get; private set; } = new List<HatchBoundaryPath>();
        internal string PatternName { get; set; } = "SOLID";
        internal bool IsSolid { get; set; } = true;
        internal bool Associative { get; set; }
        internal double Elevation { get; set; }
        /// <summary>Groups after the boundary paths (style, pattern, seed points) kept as read.</summary>
        internal List<Group> Tail { get; set; } = new List<Group>();

        /// <summary>
        /// Returns the entities that make the boundary. When linkBoundary is true the hatch becomes associative
        /// and refers to them; unlike the library, this stand-in links the paths' own entities instead of making
        /// new copies, so the caller adds them to the drawing itself.
        /// </summary>
        public List<EntityObject> CreateBoundary(bool linkBoundary)
        {
            var entities = BoundaryPaths.SelectMany(p => p.Entities).ToList();
            if (linkBoundary)
            {
                Associative = true;
                foreach (var entity in entities)
                    if (!entity.Reactors.Contains(this)) entity.Reactors.Add(this);
            }
            return entities;
        }

        public override object Clone()
        {
            var copy = (Hatch)base.Clone();
            copy.BoundaryPaths = new List<HatchBoundaryPath>(BoundaryPaths);
            copy.Tail = new List<Group>(Tail);
            return copy;
        }
    }

    public class Line : EntityObject
    {
        internal Line() : base("LINE") { }
        public Vector3 StartPoint { get; internal set; }
        public Vector3 EndPoint { get; internal set; }
    }

    public class Circle : EntityObject
    {
        internal Circle() : base("CIRCLE") { }
        public Vector3 Center { get; internal set; }
    }

    public class Arc : EntityObject
    {
        internal Arc() : base("ARC") { }
        public Vector3 Center { get; internal set; }
    }

    public class Text : EntityObject
    {
        internal Text() : base("TEXT") { }
        public Vector3 Position { get; internal set; }
    }

    public class Face3D : EntityObject
    {
        internal Face3D() : base("3DFACE") { }
        public Vector3 FirstVertex { get; internal set; }
        public Vector3 SecondVertex { get; internal set; }
        public Vector3 ThirdVertex { get; internal set; }
        public Vector3 FourthVertex { get; internal set; }
    }

    public class Solid : EntityObject
    {
        internal Solid() : base("SOLID") { }
        public Vector2 FirstVertex { get; internal set; }
        public Vector2 SecondVertex { get; internal set; }
        public Vector2 ThirdVertex { get; internal set; }
        public Vector2 FourthVertex { get; internal set; }
    }

    public class Polyline3D : EntityObject
    {
        internal Polyline3D() : base("POLYLINE") { }
        public List<Vector3> Vertexes { get; } = new List<Vector3>();
    }

    public class PolyfaceMesh : EntityObject
    {
        internal PolyfaceMesh() : base("POLYLINE") { }
        public List<Vector3> Vertexes { get; } = new List<Vector3>();
    }

    public class Mesh : EntityObject
    {
        internal Mesh() : base("MESH") { }
        public List<Vector3> Vertexes { get; } = new List<Vector3>();
    }
}
