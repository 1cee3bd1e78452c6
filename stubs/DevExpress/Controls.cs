// Stand-in for DevExpress.XtraEditors.Controls (CheckedListBoxItem, its collection, ResizeMode)
// of the DevExpress WinForms controls (see CheckedComboBoxEdit.cs).
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DevExpress.XtraEditors.Controls
{
    public enum ResizeMode { Default, FrameResize, LiveResize }

    public class CheckedListBoxItem
    {
        private readonly CheckedListBoxItemCollection owner;
        private CheckState checkState;

        /// <summary>
        /// Internal here, so items come only from AddRange, whereas DevExpress's CheckedListBoxItem
        /// has public constructors and its collection an Add method.
        /// </summary>
        internal CheckedListBoxItem(CheckedListBoxItemCollection owner, object value)
        {
            this.owner = owner;
            Value = value;
        }

        public object Value { get; private set; }

        public CheckState CheckState
        {
            get { return checkState; }
            set
            {
                if (checkState == value) return;
                checkState = value;
                owner.Changed();
            }
        }
    }

    public class CheckedListBoxItemCollection
    {
        private readonly List<CheckedListBoxItem> items = new List<CheckedListBoxItem>();
        private readonly CheckedComboBoxEdit owner;
        private int updating;

        internal CheckedListBoxItemCollection(CheckedComboBoxEdit owner)
        {
            this.owner = owner;
        }

        public int Count { get { return items.Count; } }

        public CheckedListBoxItem this[int index] { get { return items[index]; } }

        public void AddRange(object[] values)
        {
            foreach (object value in values) items.Add(new CheckedListBoxItem(this, value));
            Changed();
        }

        public void Clear()
        {
            items.Clear();
            Changed();
        }

        /// <summary>
        /// The values of the checked items, in item order.
        /// </summary>
        public List<object> GetCheckedValues()
        {
            List<object> values = new List<object>();
            foreach (CheckedListBoxItem item in items)
                if (item.CheckState == CheckState.Checked) values.Add(item.Value);
            return values;
        }

        /// <summary>
        /// Runs several check changes and tells the editor once.
        /// </summary>
        internal void Update(Action change)
        {
            updating++;
            try { change(); }
            finally { updating--; }
            Changed();
        }

        internal void Changed()
        {
            if (updating == 0) owner.SyncEditValue();
        }
    }
}
