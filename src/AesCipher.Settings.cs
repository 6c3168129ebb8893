/*
 * SettingCollection stores ReportSection entries in an EntryTable keyed by each entry's Name(),
 * and each of its public members except the constructor forwards through a static helper that
 * casts the untyped table field back to a concrete type. ArchiveWriter holds only static helpers
 * that cast their object arguments to ReportSection, ISettingSource, ISettingWriter,
 * KeyValueReader, SettingCollection, ArrayList or TextWriter and then make one call, so a wrong
 * argument type fails with InvalidCastException at the cast. KeyValueReader holds the state of a
 * settings-text reader: its TextReader, builders for the current key, value and comment, one-based
 * counters, and switches that callers set before reading. The two enums name the entry kinds a
 * source or reader reports and the stages a reader passes through.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using App;

namespace SystemInventory
{
	internal sealed partial class AesCipher
	{
		/// <summary>
		/// Wraps one EntryTable that the constructor creates, so the table is present for any
		/// constructed instance; entries can be looked up by position or by their Name() key, and
		/// AddEntry refuses a second entry under a name already stored.
		/// </summary>
		internal class SettingCollection : ICollection, IEnumerable
		{
			/// <summary>
			/// Typed as object and cast back in each static helper; only the constructor assigns
			/// it.
			/// </summary>
			private object table;

			/// <summary>
			/// Returns the entry at a position in the table's order, cast to ReportSection.
			/// </summary>
			public ReportSection this[int index]
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return (ReportSection)GetEntryAt(table, index);
				}
			}
			/// <summary>
			/// Looks up by the Name() key; the result is cast to ReportSection.
			/// </summary>
			public ReportSection this[string key]
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return (ReportSection)GetEntryByKey(table, key);
				}
			}
			public int Count
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return GetCount(table);
				}
			}
			public object SyncRoot
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return GetSyncRoot(table);
				}
			}
			public bool IsSynchronized
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return GetIsSynchronized(table);
				}
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			public void AddEntry(ReportSection entry)
			{
				// The duplicate check runs before the insert, so when it throws, the table is left
				// exactly as it was.
				if (ContainsEntry(table, GetEntryKey(entry)))
				{
					throw new ArgumentException(ResourceStrings.ZZjUuhaX4(7800));
				}
				// The key stored for an entry is its Name(), so RemoveEntry and the string
				// indexer must be given that same name to find it again.
				AddPair(table, GetEntryKey(entry), entry);
			}
			/// <summary>
			/// Takes the Name() key that AddEntry stored, not the section object itself.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public void RemoveEntry(string key)
			{
				RemovePair(table, key);
			}
			/// <summary>
			/// CopyTo and CopyEntriesTo reach the same table; this one calls EntryTable.CopyTo
			/// directly, while CopyEntriesTo goes through the ICollection interface with its typed
			/// array passed as an Array.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public void CopyTo(Array array, int index)
			{
				CopyPairsTo(table, array, index);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			public void CopyEntriesTo(ReportSection[] array, int index)
			{
				CopyCollectionTo(table, array, index);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			public IEnumerator GetEnumerator()
			{
				// The table's enumerator is cast to IEnumerator before it is returned.
				return (IEnumerator)GetPairEnumerator(table);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			public SettingCollection()
			{
				table = new EntryTable();
			}
			/// <summary>
			/// All of these helpers except CopyCollectionTo cast the source to EntryTable, so
			/// passing any other object throws InvalidCastException.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetEntryAt(object source, int index)
			{
				return ((EntryTable)source).ValueAt(index);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetEntryByKey(object source, object key)
			{
				return ((EntryTable)source)[key];
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static int GetCount(object source)
			{
				return ((EntryTable)source).Count;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetSyncRoot(object source)
			{
				return ((EntryTable)source).SyncRoot;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static bool GetIsSynchronized(object source)
			{
				return ((EntryTable)source).IsSynchronized;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static bool ContainsEntry(object source, object key)
			{
				return ((EntryTable)source).Contains(key);
			}
			/// <summary>
			/// Defines the key rule for the whole collection; AddEntry calls it twice, once for the
			/// duplicate check and once for the insert, so both use the same Name() text.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetEntryKey(object entry)
			{
				return ((ReportSection)entry).Name();
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void AddPair(object source, object key, object value)
			{
				((EntryTable)source).Add(key, value);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void RemovePair(object source, object key)
			{
				((EntryTable)source).Remove(key);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void CopyPairsTo(object source, object array, int index)
			{
				((EntryTable)source).CopyTo((Array)array, index);
			}
			/// <summary>
			/// Casts to ICollection rather than EntryTable, so this path depends only on the table
			/// implementing that interface.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void CopyCollectionTo(object source, object array, int index)
			{
				((ICollection)source).CopyTo((Array)array, index);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetPairEnumerator(object source)
			{
				return ((EntryTable)source).GetEnumerator();
			}
		}
		internal sealed partial class ArchiveWriter
		{
			/// <summary>
			/// Uses the same Name() key rule as SettingCollection.GetEntryKey, so names written out
			/// match the keys used for lookup.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetEntryKey(object entry)
			{
				return ((ReportSection)entry).Name();
			}
			/// <summary>
			/// The value paired with a section's key here is its Comment() text.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetEntryValue(object entry)
			{
				return ((ReportSection)entry).Comment();
			}
			/// <summary>
			/// Both arguments are cast to string, so a non-string throws InvalidCastException,
			/// while a null is passed on as null.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void WriteSetting(object writer, object key, object value)
			{
				((ISettingWriter)writer).WriteSetting((string)key, (string)value);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetEntryByIndex(object entry, int index)
			{
				return ((ReportSection)entry).GetEntryAt(index);
			}
			/// <summary>
			/// These four helpers read an ISettingSource through Kind, Name, Value and Comment
			/// respectively.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static EntryKind GetSourceMode(object source)
			{
				return ((ISettingSource)source).Kind();
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetSourceItem(object source)
			{
				return ((ISettingSource)source).Name();
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetSourceEntries(object source)
			{
				return ((ISettingSource)source).Value();
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetSourceName(object source)
			{
				return ((ISettingSource)source).Comment();
			}
			/// <summary>
			/// The three strings go to WriteRow in the interface's key, value, comment order.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void WriteRow(object writer, object first, object second, object third)
			{
				((ISettingWriter)writer).WriteRow((string)first, (string)second, (string)third);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static int GetEntryCount(object entry)
			{
				return ((ReportSection)entry).Count();
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static int GetCollectionCount(object collection)
			{
				return ((SettingCollection)collection).Count;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void FlushWriter(object writer)
			{
				((ISettingWriter)writer).Flush();
			}
			/// <summary>
			/// Casts to TextWriter rather than ISettingWriter, so the writer passed here must
			/// derive from TextWriter.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void CloseWriter(object writer)
			{
				((TextWriter)writer).Close();
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void ApplyQuoted(object reader, bool value)
			{
				((KeyValueReader)reader).SetDiscardComments(value);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static EntryKind ReadModeOf(object reader)
			{
				return ((KeyValueReader)reader).GetReadMode();
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetPendingValue(object reader)
			{
				return ((KeyValueReader)reader).GetCommentText();
			}
			/// <summary>
			/// Returns the index that ArrayList.Add assigned to the new item.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static int AddToList(object list, object item)
			{
				return ((ArrayList)list).Add(item);
			}
			/// <summary>
			/// Passes the text to the section's AddComment.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void SetEntryKey(object entry, object value)
			{
				((ReportSection)entry).AddComment((string)value);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetKeyText(object reader)
			{
				return ((KeyValueReader)reader).GetKeyText();
			}
			/// <summary>
			/// A non-string name throws at the cast before the lookup runs.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetEntryByName(object collection, object name)
			{
				// Lookup goes through the string indexer, so the name must match the Name()
				// key the entry was added under.
				return ((SettingCollection)collection)[(string)name];
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void RemoveEntry(object collection, object name)
			{
				((SettingCollection)collection).RemoveEntry((string)name);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void AddEntry(object collection, object entry)
			{
				((SettingCollection)collection).AddEntry((ReportSection)entry);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetValueText(object reader)
			{
				return ((KeyValueReader)reader).GetValueText();
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void SetEntryValues(object entry, object first, object second, object third)
			{
				((ReportSection)entry).SetEntry((string)first, (string)second, (string)third);
			}
			/// <summary>
			/// Returns whatever ReadNext reports, so callers can loop on it.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static bool HasMoreLines(object reader)
			{
				return ((KeyValueReader)reader).ReadNext();
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void ReadNextLine(object reader)
			{
				((KeyValueReader)reader).Close();
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void SetStripComments(object reader, bool value)
			{
				((KeyValueReader)reader).SetStripComments(value);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void SetSeparators(object reader, object separators)
			{
				((KeyValueReader)reader).SetKeySeparators((char[])separators);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void SetIgnoreBlank(object reader, bool value)
			{
				((KeyValueReader)reader).SetLineContinuation(value);
			}
		}
		/// <summary>
		/// Returned by ISettingSource.Kind and by KeyValueReader.GetReadMode; None is the reader's
		/// value before anything is read.
		/// </summary>
		internal enum EntryKind
		{
			None,
			Empty,
			Key,
			Section
		}
		/// <summary>
		/// Stored in KeyValueReader.parseMode, which starts at Default and is exposed through
		/// GetStage.
		/// </summary>
		internal enum ParseMode
		{
			Default,
			Interactive,
			EndOfFile,
			Closed
		}
		/// <summary>
		/// ArchiveWriter reads each of these four members through its GetSource helpers.
		/// </summary>
		internal interface ISettingSource
		{
			EntryKind Kind();
			string Name();
			string Value();
			string Comment();
		}
		/// <summary>
		/// Closing is not part of this interface; ArchiveWriter.CloseWriter needs the object to
		/// also be a TextWriter.
		/// </summary>
		internal interface ISettingWriter
		{
			void WriteSetting(string key, string value);
			void WriteRow(string key, string value, string comment);
			void Flush();
		}
		internal partial class KeyValueReader : IDisposable
		{
			/// <summary>
			/// Starts at 1, so the first line is numbered 1, not 0.
			/// </summary>
			private int lineIndex = 1;
			/// <summary>
			/// Also one-based, like lineIndex.
			/// </summary>
			private int fieldIndex = 1;
			/// <summary>
			/// Starts at None and is reported unchanged by GetReadMode.
			/// </summary>
			private EntryKind readMode = EntryKind.None;
			private TextReader reader;
			/// <summary>
			/// Set through SetDiscardComments, which ArchiveWriter.ApplyQuoted calls.
			/// </summary>
			private bool discardComments;
			/// <summary>
			/// Each builder is read through ToString, so every getter call returns a new string
			/// built from the current contents.
			/// </summary>
			private StringBuilder keyBuilder = new StringBuilder();
			private StringBuilder valueBuilder = new StringBuilder();
			private StringBuilder commentBuilder = new StringBuilder();
			private ParseMode parseMode = ParseMode.Default;
			/// <summary>
			/// Decides whether GetCommentText returns null or the comment builder's text, even when
			/// that builder is empty.
			/// </summary>
			private bool hasComment;
			private bool disposed;
			private bool lineContinuation;
			/// <summary>
			/// True by default, unlike the other switches, which start false.
			/// </summary>
			private bool stripComments = true;
			/// <summary>
			/// ';' starts a comment, on a line of its own or after a value.
			/// </summary>
			private char[] commentMarkers = new char[1] { ';' };
			/// <summary>
			/// '=' splits a key from its value; SetKeySeparators replaces this array, so a caller
			/// can change the splitter without touching the comment marker.
			/// </summary>
			private char[] keySeparators = new char[1] { '=' };

			[MethodImpl(MethodImplOptions.NoInlining)]
			public string GetKeyText()
			{
				return keyBuilder.ToString();
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			public string GetValueText()
			{
				return valueBuilder.ToString();
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			public EntryKind GetReadMode()
			{
				return readMode;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			public string GetCommentText()
			{
				// Returns null rather than empty text when no comment was seen, so callers
				// can tell "absent" from "present but blank".
				if (!hasComment)
				{
					return null;
				}
				return commentBuilder.ToString();
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			public int GetLineIndex()
			{
				return lineIndex;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			public int GetFieldIndex()
			{
				return fieldIndex;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			public bool GetDiscardComments()
			{
				return discardComments;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			public void SetDiscardComments(bool value)
			{
				discardComments = value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			public ParseMode GetStage()
			{
				return parseMode;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			public bool GetLineContinuation()
			{
				return lineContinuation;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			public void SetLineContinuation(bool value)
			{
				lineContinuation = value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			public bool GetStripComments()
			{
				return stripComments;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			public void SetStripComments(bool value)
			{
				stripComments = value;
			}
			/// <summary>
			/// Opens the file itself with StreamReader, so errors such as a missing file or a bad
			/// path are thrown from this constructor.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public KeyValueReader(string path)
			{
				reader = new StreamReader(path);
			}
			/// <summary>
			/// Stores the given reader as is, with no null check.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public KeyValueReader(TextReader textReader)
			{
				reader = textReader;
			}
		}
	}
}
