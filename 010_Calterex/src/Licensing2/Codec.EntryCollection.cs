/*
 * Implements an insertion-ordered dictionary by keeping two stores in step: a Hashtable for key
 * lookup and an ArrayList of DictionaryEntry values that records order. Every mutating member
 * updates both stores, so a key's list position is set when it is first added and kept until it is
 * removed. Reads by key go to the table, while Keys, Values and enumeration walk the list. The
 * enumerator reads the same list object the collection owns, so it sees later changes.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using Bootstrap.ResourceLoading;

namespace Licensing2
{
	internal sealed partial class Codec
	{
		internal sealed partial class EntryCollection : IDictionary, ICollection, System.Collections.IEnumerable
		{
			/// <summary>
			/// The runtime initializer and the new instance's registration are both done before the
			/// instance is usable.
			/// </summary>
			public EntryCollection()
			{
				TriggerStaticInit();
				hashTable = new Hashtable();
				entryList = new ArrayList();
				RegisterInstance(this);
			}

			public object this[object key]
			{
				get
				{
					return TableGet(hashTable, key);
				}
				set
				{
					// A missing key is appended through Add. An existing key is overwritten in
					// place in both stores, so its position in the order does not change.
					if (!HashTableContains(hashTable, key))
					{
						Add(key, value);
						return;
					}
					TableSet(hashTable, key, value);
					// The list holds DictionaryEntry structs, so changing a value means replacing
					// the whole entry at the index found by the linear key scan.
					ListSet(entryList, IndexOfKey(key), new DictionaryEntry(key, value));
				}
			}

			public ICollection Keys
			{
				get
				{
					// Returns a new snapshot in insertion order. Later changes to the collection
					// do not affect the returned list.
					ArrayList list = new ArrayList();
					for (int index = 0; index < ListCount(entryList); index++)
					{
						ListAdd(list, ((DictionaryEntry)ListGet(entryList, index)).Key);
					}
					return list;
				}
			}

			public ICollection Values
			{
				get
				{
					ArrayList arrayList = new ArrayList();
					for (int index = 0; index < ListCount(entryList); index++)
					{
						ListAdd(arrayList, ((DictionaryEntry)ListGet(entryList, index)).Value);
					}
					return arrayList;
				}
			}

			public object SyncRoot
			{
				get
				{
					return this;
				}
			}

			public void Add(object key, object value)
			{
				// Hashtable.Add throws on a duplicate key before the list is touched, so a
				// rejected add leaves both stores unchanged.
				TableAdd(hashTable, key, value);
				ListAdd(entryList, new DictionaryEntry(key, value));
			}

			public void Clear()
			{
				TableClear(hashTable);
				ListClear(entryList);
			}

			public bool Contains(object key)
			{
				return HashTableContains(hashTable, key);
			}

			public void CopyTo(Array array, int index)
			{
				TableCopyTo(hashTable, array, index);
			}

			public void CopyTo2(DictionaryEntry[] array, int index)
			{
				TableCopyTo(hashTable, array, index);
			}

			public void Insert2(int index, object key, object value)
			{
				// An index equal to Count is allowed and appends. For example, with 3 entries,
				// index 3 goes to the end, while index 4 throws.
				if (index > Count)
				{
					throw new ArgumentOutOfRangeException(LocalizedStrings.Messages.GetString(34422));
				}
				TableAdd(hashTable, key, value);
				ListInsert(entryList, index, new DictionaryEntry(key, value));
			}

			public void Remove(object key)
			{
				// Removing a key that is not present has no effect, because Hashtable.Remove
				// ignores it and IndexOfKey returns -1.
				TableRemove(hashTable, key);
				int index = IndexOfKey(key);
				if (index >= 0)
				{
					ListRemoveAt(entryList, index);
				}
			}

			public void RemoveAt(int index)
			{
				// The bound is checked before either store changes, so a bad index leaves both
				// stores as they were.
				if (index >= Count)
				{
					throw new ArgumentOutOfRangeException(LocalizedStrings.Messages.GetString(34436));
				}
				// The key is read from the list entry first, because the table can only be
				// searched by key, not by position.
				TableRemove(hashTable, ((DictionaryEntry)ListGet(entryList, index)).Key);
				ListRemoveAt(entryList, index);
			}

			public IEnumerator GetEnumerator2()
			{
				return new OrderedDictionaryEnumerator((ArrayList)entryList);
			}

			IDictionaryEnumerator IDictionary.GetEnumerator()
			{
				return new OrderedDictionaryEnumerator((ArrayList)entryList);
			}

			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
			{
				return new OrderedDictionaryEnumerator((ArrayList)entryList);
			}

			/// <summary>
			/// Scans the list in order, comparing with the stored key's Equals, and returns the
			/// first match or -1. The cost is linear in the number of entries.
			/// </summary>
			private int IndexOfKey(object key)
			{
				for (int index = 0; index < ListCount(entryList); index++)
				{
					DictionaryEntry dictionaryEntry = (DictionaryEntry)ListGet(entryList, index);
					if (dictionaryEntry.Key.Equals(key))
					{
						return index;
					}
				}
				return -1;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			static EntryCollection()
			{
				InitializeStatics();
			}

			internal static int ListCount(object list)
			{
				return ((ArrayList)list).Count;
			}

			internal static object ListGet(object list, int index)
			{
				return ((ArrayList)list)[index];
			}

			internal static void ListSet(object list, int index, object value)
			{
				((ArrayList)list)[index] = value;
			}

			internal static void TableSet(object table, object key, object value)
			{
				((Hashtable)table)[key] = value;
			}

			internal static object TableGet(object table, object key)
			{
				return ((Hashtable)table)[key];
			}

			internal static bool HashTableContains(object table, object key)
			{
				return ((Hashtable)table).Contains(key);
			}

			internal static int ListAdd(object list, object value)
			{
				return ((ArrayList)list).Add(value);
			}

			internal static void TableAdd(object table, object key, object value)
			{
				((Hashtable)table).Add(key, value);
			}

			internal static void TableClear(object table)
			{
				((Hashtable)table).Clear();
			}

			internal static void ListClear(object list)
			{
				((ArrayList)list).Clear();
			}

			internal static void TableCopyTo(object table, object array, int index)
			{
				((Hashtable)table).CopyTo((Array)array, index);
			}

			internal static void ListInsert(object list, int index, object value)
			{
				((ArrayList)list).Insert(index, value);
			}

			internal static void TableRemove(object table, object key)
			{
				((Hashtable)table).Remove(key);
			}

			internal static void ListRemoveAt(object list, int index)
			{
				((ArrayList)list).RemoveAt(index);
			}

			internal static void TriggerStaticInit()
			{
				Diagnostics.RuntimeInitializer.Initialize();
			}

			internal static void InitializeStatics()
			{
				ResourceResolver.EnsureInitialized();
			}
		}

		internal sealed partial class OrderedDictionaryEnumerator : IDictionaryEnumerator, System.Collections.IEnumerator
		{
			internal OrderedDictionaryEnumerator(ArrayList list)
			{
				TriggerStaticInit();
				// Starting at -1 means Current is invalid until the first MoveNext call.
				currentIndex = -1;
				RegisterInstance(this);
				entries = list;
			}

			object System.Collections.IEnumerator.Current
			{
				get
				{
					// Current throws both before the first MoveNext and after enumeration has
					// finished.
					if (currentIndex >= 0 && currentIndex < ListCount(entries))
					{
						return ListGet(entries, currentIndex);
					}
					throw new InvalidOperationException();
				}
			}

			public DictionaryEntry CurrentEntry()
			{
				if (currentIndex >= 0 && currentIndex < ListCount(entries))
				{
					return (DictionaryEntry)ListGet(entries, currentIndex);
				}
				throw new InvalidOperationException();
			}

			public DictionaryEntry Entry
			{
				get
				{
					return CurrentEntry();
				}
			}

			public object Key
			{
				get
				{
					return Entry.Key;
				}
			}

			public object Value
			{
				get
				{
					return Entry.Value;
				}
			}

			public bool MoveNext()
			{
				// The index is advanced before the bound check. With 2 entries, successive calls
				// move it to 0, 1 and then 2, returning true, true and then false.
				currentIndex++;
				if (currentIndex >= ListCount(entries))
				{
					return false;
				}
				return true;
			}

			public void Reset()
			{
				// Reset only rewinds the index. The shared list itself is left unchanged.
				currentIndex = -1;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			static OrderedDictionaryEnumerator()
			{
				InitializeStatics();
			}

			internal static void TriggerStaticInit()
			{
				Diagnostics.RuntimeInitializer.Initialize();
			}

			internal static int ListCount(object list)
			{
				return ((ArrayList)list).Count;
			}

			internal static object ListGet(object list, int index)
			{
				return ((ArrayList)list)[index];
			}

			internal static void InitializeStatics()
			{
				ResourceResolver.EnsureInitialized();
			}

			private int currentIndex;

			/// <summary>
			/// This is the same ArrayList instance the owning collection holds, so additions or
			/// removals made during enumeration change what MoveNext and Current see.
			/// </summary>
			private ArrayList entries;
		}
	}
}
