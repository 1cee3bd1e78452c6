// Stand-in for the netDxf library's DxfObject and table objects Layer and TextStyle (outside code, not in the
// repository, served by no registry here). Only what the DXF report builder uses, plus what it takes to read a
// template's LAYER and STYLE tables and to write them back.
using System.Collections.Generic;

namespace netDxf
{
    /// <summary>One DXF group: a group code and its value as written in the file.</summary>
    internal struct Group
    {
        public readonly int Code;
        public readonly string Value;

        public Group(int code, string value)
        {
            Code = code;
            Value = value;
        }
    }

    public abstract class DxfObject
    {
        /// <summary>Handle given while a document is written.</summary>
        internal string Handle { get; set; }
    }
}

namespace netDxf.Tables
{
    public class Layer : DxfObject
    {
        internal Layer(string name)
        {
            Name = name;
        }

        public string Name { get; }

        /// <summary>Written as a negative colour number when false, as DXF marks a layer that is off.</summary>
        public bool IsVisible { get; set; } = true;

        internal short Color { get; set; } = 7;
        internal string LineType { get; set; } = "Continuous";
        internal short Flags { get; set; }
        /// <summary>Other groups of the LAYER record (true colour, line weight, plot flag) kept as read.</summary>
        internal List<Group> Extra { get; } = new List<Group>();
        internal DxfDocument Source { get; set; }
    }

    public class TextStyle : DxfObject
    {
        internal TextStyle(string name, string fontFile)
        {
            Name = name;
            FontFile = fontFile;
        }

        public string Name { get; }
        public string FontFile { get; internal set; }
        /// <summary>TrueType family name, kept in the record's ACAD extended data.</summary>
        public string FontFamilyName { get; internal set; }
        internal string BigFont { get; set; }
        internal double Height { get; set; }
        internal double WidthFactor { get; set; } = 1;
        internal double ObliqueAngle { get; set; }
    }
}
