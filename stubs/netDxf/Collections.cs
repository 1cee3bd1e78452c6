// Stand-in for the netDxf library's collections (outside code, not in the repository, served by no registry
// here): the document's layers, blocks and drawing entities, and a block's attribute definitions. Adding an
// entity to a document brings its layer and, for an insert, its block into the document, as the library does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using netDxf.Blocks;
using netDxf.Entities;
using netDxf.Tables;

namespace netDxf.Collections
{
    public class Layers : IEnumerable<Layer>
    {
        private readonly List<Layer> items = new List<Layer>();

        public Layer this[string name] =>
            items.FirstOrDefault(l => string.Equals(l.Name, name, StringComparison.OrdinalIgnoreCase));

        /// <summary>Returns the document's layer of that name, adding the given one when there is none.</summary>
        internal Layer Add(Layer layer)
        {
            var existing = this[layer.Name];
            if (existing != null) return existing;
            items.Add(layer);
            return layer;
        }

        public IEnumerator<Layer> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class BlockRecords : IEnumerable<Block>
    {
        private readonly DxfDocument document;
        private readonly List<Block> items = new List<Block>();

        internal BlockRecords(DxfDocument document)
        {
            this.document = document;
        }

        internal Block this[string name] =>
            items.FirstOrDefault(b => string.Equals(b.Name, name, StringComparison.OrdinalIgnoreCase));

        /// <summary>Adds the block with the layers of its entities and the blocks its own inserts use.</summary>
        public Block Add(Block block)
        {
            var existing = this[block.Name];
            if (existing != null) return existing;
            items.Add(block);
            foreach (var definition in block.AttributeDefinitions)
                definition.Value.Layer = document.Layers.Add(definition.Value.Layer);
            foreach (var entity in block.Entities)
                document.Entities.Register(entity);
            return block;
        }

        public IEnumerator<Block> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class DrawingEntities
    {
        private readonly DxfDocument document;
        private readonly List<EntityObject> items = new List<EntityObject>();

        internal DrawingEntities(DxfDocument document)
        {
            this.document = document;
        }

        internal IList<EntityObject> All => items;

        public IEnumerable<Insert> Inserts => items.OfType<Insert>();

        public void Add(EntityObject entity)
        {
            Register(entity);
            items.Add(entity);
        }

        internal void Register(EntityObject entity)
        {
            entity.Layer = document.Layers.Add(entity.Layer);
            if (entity is Insert insert)
            {
                insert.Block = document.Blocks.Add(insert.Block);
                foreach (var attribute in insert.Attributes)
                    attribute.Layer = document.Layers.Add(attribute.Layer);
            }
        }
    }

    public class AttributeDefinitionDictionary : IEnumerable<KeyValuePair<string, AttributeDefinition>>
    {
        private readonly List<KeyValuePair<string, AttributeDefinition>> items = new List<KeyValuePair<string, AttributeDefinition>>();

        internal void Add(AttributeDefinition definition)
        {
            items.RemoveAll(p => p.Key == definition.Tag);
            items.Add(new KeyValuePair<string, AttributeDefinition>(definition.Tag, definition));
        }

        internal int Count => items.Count;

        public IEnumerator<KeyValuePair<string, AttributeDefinition>> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
