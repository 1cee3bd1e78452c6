/*
 * Writes line-based key/value text and keeps a positionally indexed dictionary. BufferedSink
 * tracks a WriterState field that moves from Start to Preamble on Commit or WriteMessage, and to
 * Section on WriteKeyValue. WriteEntry and WriteEntryWithValue throw unless that field is Section.
 * Every output line goes through WriteLine and WriteRaw, which add a fixed prefix and terminator
 * from instance fields. EntryCollection keeps an ordered entry list beside a key table and updates
 * both when a value is set by index.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Collections;
using System.Collections.Generic;
using System.Resources;
using ResourceLoader;

namespace Licensing2
{
    internal sealed partial class Codec
    {
        internal partial class BufferedSink : IDisposable
        {
            /// <summary>
            /// Moves the state to Section from any state except Closed, so entries can follow; when
            /// k is null, FormatComment adds nothing to the line.
            /// </summary>
            public void WriteKeyValue(string e, string k)
            {
                EnsureNotClosed();
                NFHNLPBLCIGBEDEJIDIBJDFMNMJMMNGCHBLJ = WriterState.Section;
                WriteLine(string.Concat(ModuleLoader.DecryptConfigString(34198), e, ModuleLoader.DecryptConfigString(34204), FormatComment(k)));
            }

            /// <summary>
            /// Throws unless a prior WriteKeyValue has put the writer in Section state; the value
            /// goes through QuoteValue, so it may be quoted and is always sanitized.
            /// </summary>
            public void WriteEntry(string e, string k)
            {
                EnsureInSection();
                WriteLine(string.Concat(new object[]
                {
                    e,
                    ModuleLoader.DecryptConfigString(34210),
                    FCEGBDLHLEIGFPIDIPAIAHHGCGCFIHHADFHN,
                    ModuleLoader.DecryptConfigString(34216),
                    QuoteValue(k)
                }));
            }

            /// <summary>
            /// Same line as WriteEntry with a formatted trailing part; a null o leaves the line
            /// identical to WriteEntry's.
            /// </summary>
            public void WriteEntryWithValue(string e, string k, string o)
            {
                EnsureInSection();
                WriteLine(string.Concat(new object[]
                {
                    e,
                    ModuleLoader.DecryptConfigString(34222),
                    FCEGBDLHLEIGFPIDIPAIAHHGCGCFIHHADFHN,
                    ModuleLoader.DecryptConfigString(34228),
                    QuoteValue(k),
                    FormatComment(o)
                }));
            }

            /// <summary>
            /// Only Start becomes Preamble; Section stays Section. The empty line still gets the
            /// prefix and terminator from WriteLine.
            /// </summary>
            public void Commit()
            {
                EnsureNotClosed();
                if (NFHNLPBLCIGBEDEJIDIBJDFMNMJMMNGCHBLJ == WriterState.Start)
                    NFHNLPBLCIGBEDEJIDIBJDFMNMJMMNGCHBLJ = WriterState.Preamble;
                WriteLine("");
            }

            /// <summary>
            /// A null message writes a blank line; any other text is prefixed with the same field
            /// FormatComment uses.
            /// </summary>
            public void WriteMessage(string e)
            {
                EnsureNotClosed();
                if (NFHNLPBLCIGBEDEJIDIBJDFMNMJMMNGCHBLJ == WriterState.Start)
                    NFHNLPBLCIGBEDEJIDIBJDFMNMJMMNGCHBLJ = WriterState.Preamble;
                switch (e)
                {
                    default:
                        WriteLine(string.Concat(CBNKCKPFINBKLCAAGANDGHPBGDMCHPPGFKHJ, ModuleLoader.DecryptConfigString(34234), e));
                        break;
                    case null:
                        WriteLine("");
                        break;
                }
            }

            public void Dispose()
            {
                Dispose(true);
            }

            /// <summary>
            /// The flag makes repeat calls do nothing. It is set only after both Close calls
            /// succeed, so if one throws, a later Dispose closes again.
            /// </summary>
            protected virtual void Dispose(bool e)
            {
                if (DIJDNEGJAEPNBDCBAFAAMLHNNLDOJEELNLPI)
                    return;
                ((TextWriter)JJBNGOKNABDLBFBJLJKHGOOHBNMFCEKKNNIK).Close();
                ((Stream)OJDFJKJCEJKGOAHBHNLKABHFKHLCJKOBOIAE).Close();
                DIJDNEGJAEPNBDCBAFAAMLHNNLDOJEELNLPI = true;
                if (e)
                    GC.SuppressFinalize(this);
            }

            /// <summary>
            /// Quotes are added before sanitizing, so the value ab becomes "ab" and the removal in
            /// SanitizeValue also applies to the quotes.
            /// </summary>
            private string QuoteValue(string e)
            {
                string space;
                switch (NMAGCPGHEECAHIDDJFALDPGCKELPIKCLHFAJ)
                {
                    case true:
                        space = SanitizeValue("\"" + e + "\"");
                        break;
                    default:
                        space = SanitizeValue(e);
                        break;
                }
                return space;
            }

            /// <summary>
            /// Start and Preamble both throw with one message. The Closed case is already caught by
            /// EnsureNotClosed, which runs first.
            /// </summary>
            private void EnsureInSection()
            {
                EnsureNotClosed();
                switch (NFHNLPBLCIGBEDEJIDIBJDFMNMJMMNGCHBLJ)
                {
                    case WriterState.Start:
                    case WriterState.Preamble:
                        throw new InvalidOperationException(ModuleLoader.DecryptConfigString(34240));
                    case WriterState.Closed:
                        throw new InvalidOperationException(ModuleLoader.DecryptConfigString(34302));
                    case WriterState.Section:
                        return;
                }
            }

            private void EnsureNotClosed()
            {
                if (NFHNLPBLCIGBEDEJIDIBJDFMNMJMMNGCHBLJ == WriterState.Closed)
                    throw new InvalidOperationException(ModuleLoader.DecryptConfigString(34346));
            }

            /// <summary>
            /// Null yields an empty string so callers can concatenate the result unconditionally;
            /// otherwise e is preceded by two fragments around an instance field.
            /// </summary>
            private string FormatComment(string e)
            {
                string k;
                switch (e)
                {
                    default:
                        k = string.Concat(new object[]
                        {
                            ModuleLoader.DecryptConfigString(34390),
                            CBNKCKPFINBKLCAAGANDGHPBGDMCHPPGFKHJ,
                            ModuleLoader.DecryptConfigString(34396),
                            e
                        });
                        break;
                    case null:
                        k = "";
                        break;
                }
                return k;
            }

            /// <summary>
            /// Every write, blank lines included, starts with the string form of this field.
            /// </summary>
            private void WriteRaw(string e)
            {
                ((TextWriter)JJBNGOKNABDLBFBJLJKHGOOHBNMFCEKKNNIK).Write(PHKKOEIJBNLCLHNNGFOLFMBMNBLEBMPJHMDD.ToString() + e);
            }

            /// <summary>
            /// Appends the terminator held in the field, so callers never add it themselves.
            /// </summary>
            private void WriteLine(string e)
            {
                WriteRaw(e + DHALJDBFENNBCFKPELBPPEIMOBFOMEEBLPPN);
            }

            /// <summary>
            /// Removes every occurrence of the fragment, not only the first.
            /// </summary>
            private string SanitizeValue(string e)
            {
                return e.Replace(ModuleLoader.DecryptConfigString(34402), "");
            }
        }

        internal sealed partial class EntryCollection : IDictionary, ICollection, IEnumerable
        {
            /// <summary>
            /// Keyed store that the indexer setter updates together with entryList.
            /// </summary>
            private object keyTable;

            /// <summary>
            /// Ordered DictionaryEntry list; position-based access and Count both read it.
            /// </summary>
            private object entryList;

            public int Count => ListCount(entryList);

            public bool IsFixedSize => false;

            public bool IsReadOnly => false;

            public bool IsSynchronized
            {
                get
                {
                    return false;
                }
            }

            /// <summary>
            /// The getter leaves range checking to ListGet. The setter checks the range itself, so
            /// with Count 3 index 3 throws. It keeps the existing key and writes the new value to
            /// both the list and the key table so they agree.
            /// </summary>
            public object this[int e]
            {
                get
                {
                    return ((DictionaryEntry)ListGet(entryList, e)).Value;
                }
                set
                {
                    if (e < 0 || e >= Count)
                        throw new ArgumentOutOfRangeException(ModuleLoader.DecryptConfigString(34408));
                    object o = ((DictionaryEntry)ListGet(entryList, e)).Key;
                    ListSet(entryList, e, new DictionaryEntry(o, value));
                    TableSet(keyTable, o, value);
                }
            }
        }
    }
}
