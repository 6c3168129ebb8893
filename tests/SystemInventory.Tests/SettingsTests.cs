using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using App;
using SystemInventory;
using Xunit;
using EntryKind = SystemInventory.AesCipher.EntryKind;

namespace SystemInventory.Tests
{
	public class SettingsTests
	{
		private const string Text = "; top comment\n[first] ; note one\nkey = value ; note two\nquoted = \"  spaced  \"\n\n[second]\nother=2\n";

		private static AesCipher.KeyValueReader Reader(string text)
		{
			return new AesCipher.KeyValueReader(new StringReader(text));
		}

		private static void Next(AesCipher.KeyValueReader reader, EntryKind kind, string key, string value, string comment)
		{
			Assert.True(reader.ReadNext());
			Assert.Equal(kind, reader.GetReadMode());
			Assert.Equal(key, reader.GetKeyText());
			Assert.Equal(value, reader.GetValueText());
			Assert.Equal(comment, reader.GetCommentText());
		}

		[Fact]
		public void ReadNextGivesKindsKeysValuesAndComments()
		{
			AesCipher.KeyValueReader reader = Reader(Text);
			Next(reader, EntryKind.Empty, "", "", "top comment");
			Next(reader, EntryKind.Section, "first", "", null);
			Next(reader, EntryKind.Key, "key", "value", "note two");
			Next(reader, EntryKind.Key, "quoted", "  spaced  ", null);
			Next(reader, EntryKind.Empty, "", "", null);
			Next(reader, EntryKind.Section, "second", "", null);
			Next(reader, EntryKind.Key, "other", "2", null);
			Assert.False(reader.ReadNext());
			Assert.False(reader.ReadNext());
		}

		[Fact]
		public void ReadPairAndTryReadValueWalkSections()
		{
			AesCipher.KeyValueReader reader = Reader(Text);
			Assert.True(reader.ReadNextSection());
			Assert.Equal("first", reader.GetKeyText());
			Assert.True(reader.ReadNextKey());
			Assert.Equal("key", reader.GetKeyText());
			Assert.True(reader.ReadNextKey());
			Assert.Equal("quoted", reader.GetKeyText());
			Assert.False(reader.ReadNextKey());
			Assert.Equal("second", reader.GetKeyText());
			Assert.False(reader.ReadNextSection());
		}

		[Fact]
		public void OptionsChangeHowLinesAreRead()
		{
			AesCipher.KeyValueReader reader = Reader("a = one \\\n two\nb = x;y\nc: z\n");
			reader.SetLineContinuation(true);
			Next(reader, EntryKind.Key, "a", "one  two", null);
			reader.SetStripComments(false);
			Next(reader, EntryKind.Key, "b", "x;y", null);
			reader.SetKeySeparators(new[] { ':' });
			Next(reader, EntryKind.Key, "c", "z", null);
			Assert.Throws<ArgumentException>(() => reader.SetKeySeparators(new char[0]));
			reader = Reader("a = 1 ; dropped\n");
			reader.SetDiscardComments(true);
			Next(reader, EntryKind.Key, "a", "1", null);
			reader.Close();
			Assert.False(reader.ReadNext());
		}

		[Fact]
		public void MalformedLinesThrowWithTheirPosition()
		{
			Assert.Throws<AesCipher.JsonParseException>(() => Reader("[open\n").ReadNext());
			Assert.Throws<AesCipher.JsonParseException>(() => Reader("a = \"open\n").ReadNext());
			AesCipher.KeyValueReader reader = Reader("a = 1\nbad\n");
			reader.ReadNext();
			AesCipher.JsonParseException error = Assert.Throws<AesCipher.JsonParseException>(() => reader.ReadNext());
			SerializationInfo info = new SerializationInfo(typeof(AesCipher.JsonParseException), new FormatterConverter());
			error.GetObjectData(info, new StreamingContext());
			Assert.Equal(2, info.GetInt32(ResourceStrings.ZZjUuhaX4(7476)));
			Assert.Equal(4, info.GetInt32(ResourceStrings.ZZjUuhaX4(7500)));
		}

		[Fact]
		public void SettingCollectionHoldsSectionsByNameInOrder()
		{
			AesCipher.SettingCollection sections = new AesCipher.SettingCollection();
			AesCipher.ReportSection first = new AesCipher.ReportSection("first", "head");
			AesCipher.ReportSection second = new AesCipher.ReportSection("second", null);
			AesCipher.ArchiveWriter.AddEntry(sections, first);
			sections.AddEntry(second);
			Assert.Same(first, AesCipher.ArchiveWriter.GetEntryByName(sections, "first"));
			Assert.Same(second, sections[1]);
			Assert.Throws<ArgumentException>(() => sections.AddEntry(new AesCipher.ReportSection("first", "other")));
			Assert.Equal(2, sections.Count);
			Assert.Same(first, sections["first"]);
			Assert.Equal(new object[] { "first", "second" }, sections.Cast<DictionaryEntry>().Select(e => e.Key));
			AesCipher.ArchiveWriter.RemoveEntry(sections, "first");
			Assert.Same(second, sections[0]);
			Assert.Equal(1, sections.Count);
		}

		[Fact]
		public void SectionSetsReplacesAndAddsCommentEntries()
		{
			AesCipher.ReportSection section = new AesCipher.ReportSection("s", "head");
			AesCipher.ArchiveWriter.SetEntryValues(section, "k", "v", "c");
			AesCipher.ArchiveWriter.SetEntryKey(section, "note");
			AesCipher.ArchiveWriter.SetEntryValues(section, "k", "v2", null);
			Assert.Equal(2, AesCipher.ArchiveWriter.GetEntryCount(section));
			object entry = AesCipher.ArchiveWriter.GetEntryByIndex(section, 0);
			Assert.Equal(EntryKind.Key, AesCipher.ArchiveWriter.GetSourceMode(entry));
			Assert.Equal("k", AesCipher.ArchiveWriter.GetSourceItem(entry));
			Assert.Equal("v2", AesCipher.ArchiveWriter.GetSourceEntries(entry));
			object note = AesCipher.ArchiveWriter.GetEntryByIndex(section, 1);
			Assert.Equal(EntryKind.Empty, AesCipher.ArchiveWriter.GetSourceMode(note));
			Assert.Equal("note", AesCipher.ArchiveWriter.GetSourceName(note));
		}

		[Fact]
		public void EntryTableKeepsInsertionOrder()
		{
			AesCipher.EntryTable table = new AesCipher.EntryTable();
			table.Add("a", 1);
			table.Add("c", 3);
			table.Insert(1, "b", 2);
			table["d"] = 4;
			table["a"] = 10;
			table.SetValueAt(1, 20);
			Assert.Equal(new object[] { "a", "b", "c", "d" }, table.Keys.Cast<object>());
			Assert.Equal(new object[] { 10, 20, 3, 4 }, table.Values.Cast<object>());
			Assert.Equal(20, table["b"]);
			table.Remove("c");
			table.RemoveAt(0);
			Assert.Equal(new object[] { "b", "d" }, table.Keys.Cast<object>());
			Assert.Equal(4, table.ValueAt(1));
			Assert.Throws<ArgumentOutOfRangeException>(() => table.SetValueAt(2, 0));
			Assert.Throws<ArgumentOutOfRangeException>(() => table.Insert(3, "e", 5));
			Assert.Throws<ArgumentOutOfRangeException>(() => table.RemoveAt(2));
			IEnumerator entries = table.GetEnumerator();
			Assert.Throws<InvalidOperationException>(() => entries.Current);
			Assert.True(entries.MoveNext());
			Assert.Equal("b", ((DictionaryEntry)entries.Current).Key);
			Assert.True(entries.MoveNext());
			Assert.False(entries.MoveNext());
			Assert.Throws<InvalidOperationException>(() => entries.Current);
		}
	}
}
