/*
 * Provides character tests for a text reader and a keyed store that holds setting entries and
 * comment entries in one collection. The IChannel helpers classify peeked characters, and SkipLine
 * uses them to consume blanks up to, but not including, a line end. LicenseState keys settings by
 * name and comment entries by a generated prefix plus a running counter.
 */
using System.Collections;
using ResourceLoader;

namespace Licensing2
{
    internal sealed partial class Codec
    {
        internal partial class IChannel : System.IDisposable
        {
            private bool ContainsChar(char[] chars, int ch)
            {
                // Linear scan; an empty array always gives false.
                for (int i = 0; i < chars.Length; i++)
                {
                    if (ch == chars[i])
                        return true;
                }
                return false;
            }

            private bool IsWhitespace(int ch)
            {
                return ch == ' ' || ch == '\t' || ch == '\r' || ch == '\n';
            }

            // Skips blanks on the current line, leaving the line end unread.
            private void SkipLine()
            {
                // '\r' counts as whitespace but not as a line end, so it is consumed, while '\n'
                // or -1 stops the loop.
                while (IsWhitespace(PeekChar()) && !IsLineEnd(PeekChar()))
                    ReadChar();
            }

            private bool IsLineEnd(int ch)
            {
                // Counting -1 as a line end lets loops such as SkipLine stop when PeekChar returns
                // -1 as well as at '\n'.
                return ch == '\n' || ch == -1;
            }
        }

        internal sealed partial class LicenseState
        {
            private EntryCollection entries;
            private string name;
            private string defaultValue;
            /// <summary>
            /// Suffix for generated comment keys; Load bumps it after each use so comment keys do
            /// not collide, and nothing shown resets it.
            /// </summary>
            private int position;

            public LicenseState(string name, string defaultValue)
            {
                entries = new EntryCollection();
                this.name = name;
                this.defaultValue = defaultValue;
            }

            public LicenseState(string name) : this(name, null)
            {
            }

            public string Name
            {
                get { return name; }
            }

            public string DefaultValue
            {
                get { return defaultValue; }
            }

            public int Count3
            {
                get { return entries.Count; }
            }

            public string GetValue(string key)
            {
                string value = null;
                // Yields null both for an absent key and for an entry whose detail is null; the
                // cast assumes the detail is a string.
                if (ContainsKey(key))
                {
                    Entry2 entry = (Entry2)entries[key];
                    value = (string)entry.GetDetail();
                }
                return value;
            }

            public Entry2 GetEntryAt(int index)
            {
                return (Entry2)entries.GetByIndex(index);
            }

            public string[] GetNames()
            {
                ArrayList names = new ArrayList();
                // Keeps only Setting entries, so the comment entries added by Load never appear in
                // the returned names.
                for (int i = 0; i < entries.Count; i++)
                {
                    Entry2 entry = (Entry2)entries.GetByIndex(i);
                    if (entry.GetKind() == EntryKind.Setting)
                        names.Add(entry.GetKey());
                }
                string[] result = new string[names.Count];
                names.CopyTo(result, 0);
                return result;
            }

            public bool ContainsKey(string key)
            {
                // Absence is judged by the indexer returning null for an unknown key.
                return entries[key] != null;
            }

            public void AddEntry(string key, string value, string comment)
            {
                Entry2 entry;
                // For an existing key, the value and comment are overwritten but the kind is kept,
                // so an existing comment entry stays a comment.
                if (!ContainsKey(key))
                {
                    entry = new Entry2(key, value, EntryKind.Setting, comment);
                    entries[key] = entry;
                    return;
                }
                entry = (Entry2)entries[key];
                entry.SetDetail(value);
                entry.SetComment(comment);
            }

            public void SetValue(string key, string value)
            {
                Entry2 entry;
                // Unlike AddEntry, an existing entry keeps its comment; a new entry gets a null
                // comment.
                if (!ContainsKey(key))
                {
                    entry = new Entry2(key, value, EntryKind.Setting, null);
                    entries[key] = entry;
                    return;
                }
                entry = (Entry2)entries[key];
                entry.SetDetail(value);
            }

            // Adds a comment line under a generated key.
            public void Load(string text)
            {
                // The key is a fixed prefix followed by the counter; with position 3, the digit 3
                // is appended.
                string key = string.Concat(ModuleLoader.DecryptConfigString(34046), position);
                Entry2 entry = new Entry2(key, null, EntryKind.Comment, text);
                entries[key] = entry;
                position++;
            }

            public void LoadDefault()
            {
                // Still consumes a counter value even though the comment text is null.
                Load(null);
            }

            public void RemoveKey(string key)
            {
                // Unknown keys are ignored rather than passed to Remove.
                if (ContainsKey(key))
                    entries.Remove(key);
            }
        }
    }
}
