/*
 * Provides an exception type that can carry a reader position, an attribute that takes a ulong,
 * and EntryTable, a dictionary that keeps entries in the order they were added. EntryTable stores
 * every entry twice: a Hashtable answers key lookups, and an ArrayList of DictionaryEntry records
 * the order. Each method that changes the table updates both collections so they stay in step.
 * Before any other work, every instance constructor shown calls Internals.Bootstrap.JXZirwAzf380D,
 * and each static constructor calls App.ResourceStrings.aa.
 */
namespace SystemInventory
{
    internal sealed partial class AesCipher
    {
        internal sealed partial class JsonParseException : System.SystemException
        {
            /// <summary>
            /// Holds the reader passed to the (reader, message) constructor and stays null
            /// otherwise. GetObjectData casts it to AesCipher.KeyValueReader, so any other non-null
            /// object would throw InvalidCastException there.
            /// </summary>
            private object location;
            /// <summary>
            /// Holds the message text. The default constructor fills it from a numbered resource
            /// string instead.
            /// </summary>
            private string details;
            public JsonParseException() : base()
            {
                Initialize();
                // Runs after Initialize, so the bootstrap call has already happened when the
                // resource string is looked up.
                this.details = App.ResourceStrings.ZZjUuhaX4(7430);
            }
            /// <summary>
            /// Leaves details null and keeps only the base exception's message and inner exception.
            /// </summary>
            public JsonParseException(string message, System.Exception innerException) : base(message, innerException)
            {
                Initialize();
            }
            public JsonParseException(string message) : base(message)
            {
                Initialize();
                this.details = message;
            }
            public JsonParseException(object reader, string message) : base(message)
            {
                Initialize();
                this.location = reader;
                this.details = message;
            }
            /// <summary>
            /// Only the base exception state is restored here, so location and details are null
            /// after deserialization. Any written indexes remain only in the SerializationInfo.
            /// </summary>
            private JsonParseException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
                Initialize();
            }
            public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            {
                // The base data is written first, and the two indexes are then added under
                // resource-string names.
                base.GetObjectData(info, context);
                // The reader's line and field indexes are serialized only when location is set.
                if (this.location != null)
                {
                    AddIntValue(info, App.ResourceStrings.ZZjUuhaX4(7476), GetLineIndex(this.location));
                    AddIntValue(info, App.ResourceStrings.ZZjUuhaX4(7500), GetFieldIndex(this.location));
                }
            }
            /// <summary>
            /// Takes an object and casts it, so callers can pass the stored location without a
            /// typed reference.
            /// </summary>
            internal static int GetFieldIndex(object reader)
            {
                return ((AesCipher.KeyValueReader)reader).GetFieldIndex();
            }

            internal static int GetLineIndex(object reader)
            {
                return ((AesCipher.KeyValueReader)reader).GetLineIndex();
            }
            /// <summary>
            /// Passing a non-Exception object throws InvalidCastException from the cast.
            /// </summary>
            internal static object GetExceptionMessage(object exception)
            {
                return ((System.Exception)exception).Message;
            }

            internal static object GetInvariantCulture()
            {
                return System.Globalization.CultureInfo.InvariantCulture;
            }

            /// <summary>
            /// Casts each argument to its expected type and calls string.Format. A malformed format
            /// string or too few args throws FormatException.
            /// </summary>
            internal static object FormatMessage(object provider, object format, object args)
            {
                return string.Format((System.IFormatProvider)provider, (string)format, (object[])args);
            }
            internal static void Initialize()
            {
                Internals.Bootstrap.JXZirwAzf380D();
            }

            /// <summary>
            /// SerializationInfo.AddValue throws SerializationException if the same name was
            /// already added to this info.
            /// </summary>
            internal static void AddIntValue(object info, object name, int value)
            {
                ((System.Runtime.Serialization.SerializationInfo)info).AddValue((string)name, value);
            }
            static JsonParseException()
            {
                App.ResourceStrings.aa();
            }
        }

        internal class TagAttribute : System.Attribute
        {
            /// <summary>
            /// The value argument is not stored, and construction only runs the bootstrap call.
            /// </summary>
            public TagAttribute(ulong value) : base()
            {
                Prepare();
            }
            internal static void Prepare()
            {
                Internals.Bootstrap.JXZirwAzf380D();
            }
            static TagAttribute()
            {
                App.ResourceStrings.aa();
            }
        }
        internal sealed partial class EntryTable : System.Collections.IDictionary, System.Collections.ICollection, System.Collections.IEnumerable
        {
            /// <summary>
            /// Maps each key to its value for constant-time lookup and is the source for Contains,
            /// the indexer getter and CopyTo.
            /// </summary>
            private System.Collections.Hashtable table;
            /// <summary>
            /// Holds a DictionaryEntry for each key in insertion order. Count, ValueAt, Keys,
            /// Values and the enumerators all read this list.
            /// </summary>
            private System.Collections.ArrayList order;
            public int Count
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                get
                {
                    return this.order.Count;
                }
            }
            public bool IsFixedSize
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                get
                {
                    return false;
                }
            }
            public bool IsReadOnly
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                get
                {
                    return false;
                }
            }
            public bool IsSynchronized
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                get
                {
                    return false;
                }
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public object ValueAt(int index)
            {
                // Uses only ArrayList's own range check, so a bad index throws
                // ArgumentOutOfRangeException from the list.
                return ((System.Collections.DictionaryEntry)this.order[index]).Value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void SetValueAt(int index, object value)
            {
                // Rejects an index outside 0..Count-1 before either collection is touched. With
                // Count 2, index 2 throws here.
                if (index < 0 || index >= this.Count)
                {
                    throw new System.ArgumentOutOfRangeException(
                        App.ResourceStrings.ZZjUuhaX4(8142));
                }
                object key = ((System.Collections.DictionaryEntry)this.order[index]).Key;

                // DictionaryEntry is a struct, so the stored copy must be replaced with a new
                // entry to change its value.
                this.order[index] = new System.Collections.DictionaryEntry(key, value);
                this.table[key] = value;
            }
            public object this[object key]
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                get
                {
                    // Hashtable returns null for a missing key instead of throwing, so null can
                    // mean either absent or stored null.
                    return this.table[key];
                }
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                set
                {
                    // For an existing key, the entry keeps its position and the IndexOfKey linear
                    // search finds which slot to replace. A new key goes through Add and is
                    // appended at the end.
                    if (this.Contains(key))
                    {
                        this.table[key] = value;
                        this.order[this.IndexOfKey(key)] = new System.Collections.DictionaryEntry(key, value);
                    }
                    else
                    {
                        Add(key, value);
                    }
                }
            }
            public System.Collections.ICollection Keys
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                get
                {
                    // Builds a new list each time, so the result is a snapshot in insertion order
                    // that later changes do not affect.
                    System.Collections.ArrayList array = new System.Collections.ArrayList();
                    System.Collections.DictionaryEntry entry = default(System.Collections.DictionaryEntry);
                    for (int i = 0; i < this.order.Count; i++)
                    {
                        entry = (System.Collections.DictionaryEntry)this.order[i];
                        array.Add(entry.Key);
                    }
                    return array;
                }
            }
            public System.Collections.ICollection Values
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                get
                {
                    System.Collections.ArrayList array = new System.Collections.ArrayList();
                    for (int i = 0; i < this.order.Count; i++)
                    {
                        System.Collections.DictionaryEntry entry = (System.Collections.DictionaryEntry)this.order[i];
                        array.Add(entry.Value);
                    }
                    return array;
                }
            }
            public object SyncRoot
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                get
                {
                    return this;
                }
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void Add(object key, object value)
            {
                // Hashtable.Add throws on a duplicate or null key before the order list is
                // changed, which keeps the two collections the same size.
                this.table.Add(key, value);
                this.order.Add(new System.Collections.DictionaryEntry(key, value));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void Clear()
            {
                this.table.Clear();
                this.order.Clear();
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public bool Contains(object key)
            {
                return this.table.Contains(key);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void CopyTo(System.Array array, int index)
            {
                // Copies from the Hashtable, so entries come out in the hash table's order, not
                // insertion order.
                this.table.CopyTo(array, index);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void CopyTo(System.Collections.DictionaryEntry[] array, int index)
            {
                this.table.CopyTo(array, index);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void Insert(int index, object key, object value)
            {
                // Allows index equal to Count, which appends. With Count 3, Insert(3, k, v) adds k
                // last and Insert(4, ...) throws.
                if (index > this.Count)
                {
                    throw new System.ArgumentOutOfRangeException(
                        App.ResourceStrings.ZZjUuhaX4(8156));
                }
                // The table is updated first, so a duplicate key throws before the order list
                // changes.
                this.table.Add(key, value);
                this.order.Insert(index, new System.Collections.DictionaryEntry(key, value));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void Remove(object key)
            {
                // Hashtable.Remove does nothing for a missing key, and IndexOfKey then returns -1,
                // so removing an absent key changes nothing.
                this.table.Remove(key);
                int index = this.IndexOfKey(key);
                if (index >= 0)
                {
                    this.order.RemoveAt(index);
                }
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void RemoveAt(int index)
            {
                if (index >= this.Count)
                {
                    throw new System.ArgumentOutOfRangeException(
                        App.ResourceStrings.ZZjUuhaX4(8170));
                }
                // The key is read from the order list before that entry is removed, because it is
                // needed to delete the matching table entry.
                this.table.Remove(((System.Collections.DictionaryEntry)this.order[index]).Key);
                this.order.RemoveAt(index);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public System.Collections.IEnumerator GetEnumerator()
            {
                // Every enumerator is built over the order list rather than the Hashtable.
                return new AesCipher.ArrayListDictionaryEnumerator(this.order);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            System.Collections.IDictionaryEnumerator System.Collections.IDictionary.GetEnumerator()
            {
                return new AesCipher.ArrayListDictionaryEnumerator(this.order);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return new AesCipher.ArrayListDictionaryEnumerator(this.order);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private int IndexOfKey(object key)
            {
                // A linear scan, so indexer updates and Remove cost time proportional to Count.
                // Keys are matched with the stored key's Equals.
                for (int i = 0; i < this.order.Count; ++i)
                {
                    System.Collections.DictionaryEntry entry = (System.Collections.DictionaryEntry)this.order[i];
                    if (entry.Key.Equals(key))
                    {
                        return i;
                    }
                }
                return -1;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public EntryTable()
            {
                // The bootstrap call runs before the collections exist, matching the other
                // constructors in this file.
                RunTrace();
                this.table = new System.Collections.Hashtable();
                this.order = new System.Collections.ArrayList();
            }
            internal static void RunTrace()
            {
                Internals.Bootstrap.JXZirwAzf380D();
            }
        }
    }
}
