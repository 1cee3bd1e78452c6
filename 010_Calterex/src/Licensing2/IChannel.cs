/*
 * Parses line-oriented text one entry per call. ReadDocument peeks the next character and
 * dispatches to a comment, a bracketed section header, a key/value line, a blank line or end of
 * input, recording the kind in currentState. Names collect in nameBuffer, values in stringBuffer
 * and comment text in fieldBuffer, and FlushBuffer trims each one's end once its part is read. All
 * consuming reads go through ReadChar so the position counters stay in step, while PeekChar looks
 * ahead.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;

namespace Licensing2
{
    internal sealed partial class Codec
    {
        internal partial class IChannel : IDisposable
        {
            /// <summary>
            /// Returns false only at end of input, or when UnlockPayload(604) holds and a key/value
            /// read is tried first. For a leading tab, CR or space the nested call's result is
            /// discarded and true is returned, so end of input reached there shows only in mode.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private bool ReadDocument()
            {
                if (ResourceLoader.ModuleLoader.UnlockPayload(604))
                {
                    this.ReadValue2();
                    return false;
                }

                int next = this.PeekChar();
                this.FlushBuffers();

                if (this.IsWhitespace2(next))
                {
                    this.currentState = EntryKind.Comment;
                    this.ReadChar();
                    this.ReadToken();
                    return true;
                }

                switch (next)
                {
                    case -1:
                        this.mode = ParseMode.EndOfFile;
                        return false;
                    case 9:
                    case 13:
                    case 32:
                        this.SkipLine();
                        this.ReadDocument();
                        return true;
                    case 10:
                        this.ReadChar();
                        return true;
                    case 91:
                        this.ReadArray();
                        return true;
                    default:
                        this.ReadValue2();
                        return true;
                }
            }

            /// <summary>
            /// Captures the rest of the line as comment text and sets hasPending. The character
            /// that ends the loop is appended too, because the test follows the append; FlushBuffer
            /// then rewrites fieldBuffer with its TrimEndChars result.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private void ReadToken()
            {
                this.SkipLine();
                this.hasPending = true;
                int c;
                do
                {
                    c = this.ReadChar();
                    AppendChar(this.fieldBuffer, (char)c);
                }
                while (!this.IsLineEnd(c));
                this.FlushBuffer((StringBuilder)this.fieldBuffer);
            }

            /// <summary>
            /// Replaces the builder's content in place, so the same instance keeps serving as its
            /// buffer. The snapshot has to be taken before the Remove call clears the builder.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private void FlushBuffer(StringBuilder e)
            {
                string text = e.ToString();
                RemoveFromBuilder(e, 0, GetBuilderLength(e));
                AppendString(e, TrimEndChars(text, null));
            }

            /// <summary>
            /// Reads a key up to the first separator, then the value, then the rest of the line.
            /// For "key = value" with '=' as separator, nameBuffer collects "key " before the final
            /// FlushBuffer. A line end before any separator throws BridgeException with
            /// separators[0] in the message.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private void ReadValue2()
            {
                if (ResourceLoader.ModuleLoader.UnlockPayload(608))
                {
                    return;
                }

                this.currentState = EntryKind.KeyValue;
                int c = this.PeekChar();
                while (!this.IsStructural(c))
                {
                    if (this.IsLineEnd(c))
                    {
                        throw new BridgeException(this, (string)FormatText(ResourceLoader.ModuleLoader.DecryptConfigString(33866), ((char[])this.separators)[0]));
                    }
                    AppendChar(this.nameBuffer, (char)this.ReadChar());
                    c = this.PeekChar();
                }

                this.ReadChar();
                this.ReadStringLiteral();
                this.ReadObject();
                this.FlushBuffer((StringBuilder)this.nameBuffer);
            }

            /// <summary>
            /// The body runs only when UnlockPayload(612) is true. A double quote that is the first
            /// non-blank character opens a quoted value, which keeps its spaces; a line end inside
            /// it throws. Unquoted values stop at a line end, a quote, or a terminator character
            /// when allowsSign is set, and are end-trimmed. Line ends and terminators are peeked,
            /// not consumed.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private void ReadStringLiteral()
            {
                if (!ResourceLoader.ModuleLoader.UnlockPayload(612))
                {
                    return;
                }

                bool quoted = false;
                int nonBlankCount = 0;
                this.SkipLine();

                while (true)
                {
                    int c = this.PeekChar();
                    if (!this.IsWhitespace(c))
                    {
                        nonBlankCount++;
                    }

                    // Example: "a b" yields a b without quotes, while an unquoted a"b stops at a,
                    // consuming the quote.
                    if (c == 34)
                    {
                        this.ReadChar();
                        if (!quoted && nonBlankCount == 1)
                        {
                            quoted = true;
                            continue;
                        }
                        break;
                    }

                    if (quoted && this.IsLineEnd(c))
                    {
                        throw new BridgeException(this, ResourceLoader.ModuleLoader.DecryptConfigString(33938));
                    }

                    // With inArray set, a backslash followed only by blanks and an LF joins the
                    // next line, dropping all of them. Otherwise the backslash and its following
                    // blanks, minus CRs, are kept.
                    if (this.inArray && c == 92)
                    {
                        StringBuilder escaped = new StringBuilder();
                        AppendChar(escaped, (char)this.ReadChar());
                        bool continued = false;
                        while (true)
                        {
                            int next = this.PeekChar();
                            if (next == 10)
                            {
                                this.ReadChar();
                                continued = true;
                                break;
                            }
                            if (!this.IsWhitespace(next))
                            {
                                break;
                            }
                            if (next == 13)
                            {
                                this.ReadChar();
                            }
                            else
                            {
                                AppendChar(escaped, (char)this.ReadChar());
                            }
                        }
                        if (continued)
                        {
                            continue;
                        }
                        AppendString(this.stringBuffer, escaped.ToString());
                    }

                    // After a kept backslash, c still holds the backslash, so the character that
                    // ended the blank run is appended below without the quote or terminator
                    // checks.
                    if (!quoted && this.allowsSign && this.IsWhitespace2(c))
                    {
                        break;
                    }
                    if (this.IsLineEnd(c))
                    {
                        break;
                    }
                    AppendChar(this.stringBuffer, (char)this.ReadChar());
                }

                if (!quoted)
                {
                    this.FlushBuffer((StringBuilder)this.stringBuffer);
                }
            }

            /// <summary>
            /// Reads a section name: the '[' is consumed, characters up to ']' go to nameBuffer,
            /// and a line end first throws. ReadNumber then drops the ']' and the rest of the line,
            /// so "[ main ] x" leaves " main " for FlushBuffer to end-trim.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private void ReadArray()
            {
                this.currentState = EntryKind.Section;
                this.ReadChar();
                int c = this.PeekChar();
                while (c != 93)
                {
                    if (this.IsLineEnd(c))
                    {
                        throw new BridgeException(this, ResourceLoader.ModuleLoader.DecryptConfigString(33994));
                    }
                    AppendChar(this.nameBuffer, (char)this.ReadChar());
                    c = this.PeekChar();
                }
                this.ReadNumber();
                this.FlushBuffer((StringBuilder)this.nameBuffer);
            }

            /// <summary>
            /// Its first read consumes whatever stopped the value scan, possibly the line end
            /// itself. At a terminator character the remainder is discarded when atEnd is set, or
            /// kept as comment text by ReadToken otherwise.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private void ReadObject()
            {
                int c = this.ReadChar();
                while (!this.IsLineEnd(c))
                {
                    if (this.IsWhitespace2(c))
                    {
                        if (this.atEnd)
                        {
                            this.ReadNumber();
                        }
                        else
                        {
                            this.ReadToken();
                        }
                        return;
                    }
                    c = this.ReadChar();
                }
            }

            /// <summary>
            /// Consumes characters through the next line end inclusive and keeps none.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private void ReadNumber()
            {
                int c;
                do
                {
                    c = this.ReadChar();
                }
                while (!this.IsLineEnd(c));
            }

            /// <summary>
            /// Each LF adds one to columnNumber and resets endIndex to 1; any other result,
            /// including -1 at end of input, adds one to endIndex.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private int ReadChar()
            {
                int c = ReadChar(this.reader);
                if (c != 10)
                {
                    this.endIndex++;
                }
                else
                {
                    this.columnNumber++;
                    this.endIndex = 1;
                }
                return c;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private int PeekChar()
            {
                return PeekChar(this.reader);
            }

            /// <summary>
            /// Membership in terminatorChars, which start comments at line start and end values in
            /// ReadStringLiteral and ReadObject.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private bool IsWhitespace2(int e)
            {
                return ContainsChar((char[])this.terminatorChars, e);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private bool IsStructural(int e)
            {
                return ContainsChar((char[])this.separators, e);
            }
        }
    }
}
