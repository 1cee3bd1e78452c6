// Stand-in for the netDxf library's DxfDocument (outside code, not in the repository, served by no registry
// here). Load(Stream) reads an ASCII DXF file: its LAYER, STYLE and LTYPE tables, its blocks with their entities
// and attribute definitions, and its entities. Save(Stream) writes an AutoCAD 2000 (AC1015) DXF file holding the
// tables, the blocks that the drawing and its inserts use, and the entities (INSERT with ATTRIB, MTEXT,
// LWPOLYLINE, HATCH, and any entity read from a file as it came).
using System;
using System.Collections.Generic;
using System.IO;
using netDxf.Collections;
using netDxf.Tables;

namespace netDxf
{
    public class DxfDocument
    {
        public DxfDocument()
        {
            Layers = new Layers();
            Blocks = new BlockRecords(this);
            Entities = new DrawingEntities(this);
            Layers.Add(new Layer("0"));
        }

        public Layers Layers { get; }
        public BlockRecords Blocks { get; }
        public DrawingEntities Entities { get; }

        /// <summary>Text styles read from the file, by name.</summary>
        internal Dictionary<string, TextStyle> TextStyles { get; } = new Dictionary<string, TextStyle>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Line type records read from the file, by name, as read (less handles).</summary>
        internal Dictionary<string, List<Group>> LineTypes { get; } = new Dictionary<string, List<Group>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Reads from the stream's current position; the stream is left open.</summary>
        public static DxfDocument Load(Stream stream)
        {
            return DxfReader.Read(stream);
        }

        /// <summary>Writes at the stream's current position; the stream is left open.</summary>
        public bool Save(Stream stream)
        {
            new DxfWriter(this).Write(stream);
            return true;
        }
    }
}
