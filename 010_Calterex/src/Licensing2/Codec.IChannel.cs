/*
 * Reads entries either from a file path opened as a StreamReader or from a supplied TextReader.
 * The latest results sit in three StringBuilder buffers, a state and position counters, and the
 * accessor methods return them. ReadValue is the stepping method: it sets the mode to Reading and
 * hands off to ReadDocument. SkipToken and ReadField repeat it until the state reaches EndOfEntry
 * or Field. ReadFields and Dispose end the session.
 */
namespace Licensing2
{
	using global::System;
	using global::System.IO;
	using global::System.Runtime.CompilerServices;
	using global::System.Text;

	internal sealed partial class Codec
	{
		internal partial class IChannel : IDisposable
		{
			private int columnNumber;

			private int endIndex;

			private EntryKind currentState;

			private object reader;

			private bool atEnd;

			private object nameBuffer;

			private object stringBuffer;

			private object fieldBuffer;

			private ParseMode mode;

			private bool hasPending;

			private bool disposed;

			private bool inArray;

			private bool allowsSign;

			private object terminatorChars;

			private object separators;

			[MethodImpl(MethodImplOptions.NoInlining)]
			[SpecialName]
			public string ValueText()
			{
				return nameBuffer.ToString();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[SpecialName]
			public string TokenText()
			{
				return stringBuffer.ToString();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[SpecialName]
			public EntryKind GetState()
			{
				return currentState;
			}

			[SpecialName]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public string GetFieldText()
			{
				// Field text is reported only while hasPending is set, and FlushBuffers clears
				// that flag, so after ReadFields this returns null rather than an empty string.
				if (!hasPending)
				{
					return null;
				}
				return fieldBuffer.ToString();
			}

			[SpecialName]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public int GetStartIndex()
			{
				return columnNumber;
			}

			[SpecialName]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public int GetEndIndex()
			{
				return endIndex;
			}

			[SpecialName]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public bool IsAtEnd()
			{
				return atEnd;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[SpecialName]
			public void SetAtEnd(bool value)
			{
				atEnd = value;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[SpecialName]
			public ParseMode GetMode()
			{
				return mode;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[SpecialName]
			public bool IsTrimmed()
			{
				return inArray;
			}

			[SpecialName]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public void SetTrimmed(bool value)
			{
				inArray = value;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[SpecialName]
			public bool HasPending()
			{
				// This returns the allowsSign field, not hasPending, and that field starts true in
				// both constructors.
				return allowsSign;
			}

			[SpecialName]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public void SetHasPending(bool value)
			{
				allowsSign = value;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public IChannel(string path)
			{
				Bootstrap();
				// Positions start at 1 rather than 0, and the separator defaults to '=' with ';'
				// as the terminator; the TextReader constructor repeats the same setup.
				columnNumber = 1;
				endIndex = 1;
				currentState = EntryKind.Initial;
				nameBuffer = new StringBuilder();
				stringBuffer = new StringBuilder();
				fieldBuffer = new StringBuilder();
				mode = ParseMode.Ready;
				allowsSign = true;
				terminatorChars = new char[1] { ';' };
				separators = new char[1] { '=' };
				// The file is opened at once, so a missing or unreadable path makes the
				// constructor throw after the other fields are already set.
				reader = new StreamReader(path);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public IChannel(TextReader textReader)
			{
				Bootstrap();
				columnNumber = 1;
				endIndex = 1;
				currentState = EntryKind.Initial;
				nameBuffer = new StringBuilder();
				stringBuffer = new StringBuilder();
				fieldBuffer = new StringBuilder();
				mode = ParseMode.Ready;
				allowsSign = true;
				terminatorChars = new char[1] { ';' };
				separators = new char[1] { '=' };
				reader = textReader;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public bool ReadValue()
			{
				mode = ParseMode.Reading;
				return ReadDocument();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public bool SkipToken()
			{
				bool result;
				// The loop stops at the first step that either leaves the state at EndOfEntry or
				// returns false; if the second ReadValue reaches EndOfEntry, that call's result is
				// returned.
				do
				{
					result = ReadValue();
				}
				while (currentState != EntryKind.EndOfEntry && result);
				return result;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public bool ReadField()
			{
				bool result;
				do
				{
					result = ReadValue();
					// Reaching EndOfEntry ends the search with false even when the read itself
					// succeeded, so the return value alone does not separate end of entry from end
					// of input.
					if (currentState == EntryKind.EndOfEntry)
					{
						return false;
					}
				}
				while (currentState != EntryKind.Field && result);
				return result;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void ReadFields()
			{
				// The buffers are emptied before the mode switches to Closed, and the null check
				// covers a null TextReader given to the second constructor.
				FlushBuffers();
				mode = ParseMode.Closed;
				if (reader != null)
				{
					CloseReader(reader);
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Dispose()
			{
				DisposeInstance(this, true);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public char[] GetDelimiters()
			{
				return new char[0];
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void SetDelimiters(char[] delimiters)
			{
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public char[] CopySeparators()
			{
				// The caller gets a new array of the same length, filled through CopyArray, not
				// the stored separators object.
				char[] copy = new char[((Array)separators).Length];
				CopyArray(separators, 0, copy, 0, ((Array)separators).Length);
				return copy;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void SetSeparators(char[] newSeparators)
			{
				// An empty array is rejected, and a null one throws when its Length is read;
				// otherwise the caller's array is kept by reference, so later edits to it reach
				// the channel.
				if (newSeparators.Length < 1)
				{
					throw new ArgumentException(global::ResourceLoader.ModuleLoader.DecryptConfigString(33794));
				}
				separators = newSeparators;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			protected virtual void Dispose(bool disposing)
			{
				// The disposed flag turns repeated calls into no-ops, so this path reaches
				// CloseReader at most once, though ReadFields can still close the reader on its
				// own.
				if (disposed)
				{
					return;
				}
				CloseReader(reader);
				disposed = true;
				if (disposing)
				{
					SuppressFinalization(this);
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private void FlushBuffers()
			{
				RemoveFromBuilder(nameBuffer, 0, GetBuilderLength(nameBuffer));
				RemoveFromBuilder(stringBuffer, 0, GetBuilderLength(stringBuffer));
				RemoveFromBuilder(fieldBuffer, 0, GetBuilderLength(fieldBuffer));
				currentState = EntryKind.Initial;
				hasPending = false;
			}
		}
	}
}
