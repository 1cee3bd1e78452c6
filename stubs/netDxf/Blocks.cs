// Stand-in for the netDxf library's Block (outside code, not in the repository, served by no registry here): a
// named block of a DXF file with its base point, entities and attribute definitions.
using System.Collections.Generic;
using netDxf.Collections;
using netDxf.Entities;

namespace netDxf.Blocks
{
    public class Block : DxfObject
    {
        internal Block(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public List<EntityObject> Entities { get; } = new List<EntityObject>();

        public AttributeDefinitionDictionary AttributeDefinitions { get; } = new AttributeDefinitionDictionary();

        /// <summary>Base point of the block (BLOCK groups 10, 20, 30).</summary>
        internal Vector3 Origin { get; set; }

        internal string Description { get; set; }
    }
}
