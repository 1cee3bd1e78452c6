using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using VeltaVex.Reporting.Dxf;

namespace Scientific.Tests.Dxf
{
    /// <summary>A saved report read back group by group: its layer colours and its model space entities.</summary>
    internal class SavedDxf
    {
        public readonly Dictionary<string, int> LayerColors = new Dictionary<string, int>();
        public readonly List<Entity> Entities = new List<Entity>();

        public class Entity
        {
            public string Type;
            public List<KeyValuePair<int, string>> Groups = new List<KeyValuePair<int, string>>();
            public Dictionary<string, string> Attributes = new Dictionary<string, string>();
            /// <summary>
            /// First throws when the code is absent, so a missing group fails the test instead of
            /// giving null.
            /// </summary>
            public string Str(int code) => Groups.First(g => g.Key == code).Value;
            public double Num(int code) => double.Parse(Str(code), CultureInfo.InvariantCulture);
            public double[] Nums(int code) => Groups.Where(g => g.Key == code).Select(g => double.Parse(g.Value, CultureInfo.InvariantCulture)).ToArray();
        }

        public IEnumerable<Entity> OfType(string type) => Entities.Where(e => e.Type == type);
        public IEnumerable<Entity> Inserts(string block) => OfType("INSERT").Where(e => e.Str(2) == block);

        public static string Templates
        {
            get
            {
                // Walks up from the test binaries until the repository's test data folder is
                // found.
                for (var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
                {
                    var path = Path.Combine(dir.FullName, "tests", "data", "012_VeltaVexReportingDxf", "templates.dxf");
                    if (File.Exists(path)) return path;
                }
                throw new FileNotFoundException("templates.dxf");
            }
        }

        /// <summary>A builder on the test templates with the frame, its tags and the borders layer set.</summary>
        public static DxfReportBuilder NewBuilder()
        {
            var builder = new DxfReportBuilder();
            builder.SetBaseFrame(builder.AddReportItem(Templates, "FRAME"));
            builder.SetBordersLayerName("BORDERS");
            builder.SetBaseFrameCurrentPageNumberTag("PAGE");
            builder.SetBaseFrameTotalPageNumberTag("PAGES");
            builder.SetBaseFrameSectionNameTag("SECTION");
            builder.SetSectionName("S1");
            return builder;
        }

        public static SavedDxf Save(DxfReportBuilder builder)
        {
            // The report is expected as a MemoryStream, whose bytes are read back in full.
            using (var stream = builder.SaveReport())
                return Read(((MemoryStream)stream).ToArray());
        }

        public static SavedDxf Read(byte[] bytes)
        {
            var lines = System.Text.Encoding.ASCII.GetString(bytes).Split('\n');
            var dxf = new SavedDxf();
            string section = null;
            Entity current = null, insert = null;
            // Lines pair up as a group code then its value, so a trailing unpaired line is
            // dropped.
            for (int i = 0; i + 1 < lines.Length; i += 2)
            {
                int code = int.Parse(lines[i].Trim());
                // The split on '\n' leaves a '\r' on CRLF output; trimming it keeps value
                // comparisons working either way.
                string value = lines[i + 1].TrimEnd('\r');
                // A section's name is the group 2 that follows its SECTION record.
                if (code == 2 && current?.Type == "SECTION") section = value;
                if (code == 0)
                {
                    // A record is complete only when the next group 0 starts, so LAYER colours and
                    // ATTRIB values are taken at that point.
                    if (current?.Type == "LAYER") dxf.LayerColors[current.Str(2)] = (int)current.Num(62);
                    // Attributes go to the most recent INSERT in ENTITIES, since the ATTRIB
                    // records that follow an INSERT belong to it.
                    if (current?.Type == "ATTRIB") insert.Attributes[current.Str(2)] = current.Str(1);
                    current = new Entity { Type = value };
                    // ATTRIB, SEQEND and ENDSEC still become current to collect their groups, but
                    // they are not listed as entities.
                    if (section == "ENTITIES" && value != "ATTRIB" && value != "SEQEND" && value != "ENDSEC")
                    {
                        dxf.Entities.Add(current);
                        if (value == "INSERT") insert = current;
                    }
                    continue;
                }
                current.Groups.Add(new KeyValuePair<int, string>(code, value));
            }
            return dxf;
        }
    }
}
