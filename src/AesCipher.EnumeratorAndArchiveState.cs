using App;
using Interop;
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.CompilerServices;
namespace SystemInventory
{
    internal sealed partial class AesCipher
    {
        internal sealed partial class EntryTable : System.Collections.IDictionary, System.Collections.ICollection, System.Collections.IEnumerable
        {
            /// <summary>
            /// Throws ArgumentOutOfRangeException when the index is negative or not less than the
            /// count, and shifts later items down by one.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void RemoveItemAt(object items, int index)
            {
                ((ArrayList)items).RemoveAt(index);
            }
        }
        /// <summary>
        /// Walks an ArrayList of DictionaryEntry values by index. The count is read on every step,
        /// so adding or removing items during enumeration shifts what is visited instead of
        /// failing.
        /// </summary>
        internal sealed class ArrayListDictionaryEnumerator : System.Collections.IDictionaryEnumerator, System.Collections.IEnumerator
        {
            private int currentIndex;
            private object list;
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal ArrayListDictionaryEnumerator(ArrayList items)
            {
                // Starting at -1 follows the IEnumerator contract: the caller must call MoveNext
                // once before the first entry is readable.
                currentIndex = -1;
                list = items;
            }
            object System.Collections.IEnumerator.Current
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    // Before the first MoveNext the index is -1, and after MoveNext returns false
                    // it equals Count or more, so both states throw rather than read the list.
                    if (currentIndex < 0 || currentIndex >= GetCount(list))
                    {
                        throw new System.InvalidOperationException();
                    }
                    return GetItem(list, currentIndex);
                }
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            public System.Collections.DictionaryEntry GetEntry()
            {
                if (currentIndex < 0 || currentIndex >= GetCount(list))
                {
                    throw new System.InvalidOperationException();
                }
                // The cast assumes every element of the list is a DictionaryEntry; any other
                // element type throws InvalidCastException here, while IEnumerator.Current returns
                // it uncast.
                return (System.Collections.DictionaryEntry)GetItem(list, currentIndex);
            }
            public System.Collections.DictionaryEntry Entry
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return GetEntry();
                }
            }
            public object Key
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    // Key and Value each go through Entry, so each call repeats the bounds check
                    // and cast.
                    return Entry.Key;
                }
            }
            public object Value
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return Entry.Value;
                }
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            public bool MoveNext()
            {
                currentIndex++;
                // Advancing before the bounds check means a second MoveNext past the end keeps
                // incrementing; Current and Entry still throw because any index at or beyond Count
                // fails their check.
                if (currentIndex >= GetCount(list))
                {
                    return false;
                }
                return true;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Reset()
            {
                // Reset returns to the before-first state; the list is not copied, so a rerun
                // reflects its current contents.
                currentIndex = -1;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int GetCount(object items)
            {
                return ((ArrayList)items).Count;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetItem(object items, int index)
            {
                return ((ArrayList)items)[index];
            }
        }
        internal sealed partial class ArchiveState
        {
            public bool IsOpen;
            public bool IsInitialized = true;
            public bool IsCompressed = true;
            public bool IsLoaded;
            public object ExcludedPaths = "";
            public object DataValue = "";
            public object ExcludePatterns = "";
            public object SubtitleText = "";
            public object Caption = "";
            public object Description = "";
            public bool IsVisible = true;
            public object Tooltip = "";
            public bool IsReadOnly;
            public bool IsSelected;
            public bool IsHovered;
            public bool IsFocused = true;
            public bool IsEnabled;
            public bool IsChecked;
            public bool IsExpanded = true;
            public bool IsPinned;
            public bool IsLocked2;
            public bool IsCollapsed;
            public bool IsHidden;
            public bool IsSorted;
            public bool IsGrouped;
            public bool IsSearchable = true;
            public bool IsEditable = true;
            public bool IsWrapped;
            public bool IsBordered;
            public bool IsFramed;
            public int RowHeight = 9;
            public bool IsAutoSized;
            public bool IsTransparent = true;
            public object BaseDirectory = "";
            public object CurrentPath = ResourceStrings.GetString(8184);
            public bool IsMarked;
            public bool IsStriped;
            public bool IsRounded;
            public bool IsShadowed;
            public bool IsGlowing = true;
            public bool IsBlinking = true;
            public bool IsAnimated = true;
            internal object Context2 = new AesCipher.Encoder();
            public object AltText = "";
            public object PlaceholderText = "";
            public object HintText = "";
            public object PrefixText = "";
            public object SuffixText = "";
            public object NoteText = "";
            public bool IsRequired = true;
            public bool IsValid = true;
            public bool IsDefault;
            public bool IsRunning = true;
            public bool IsPaused = true;
            public bool IsCancelled = true;
            public bool IsCompleted;
            /// <summary>
            /// CreatedAt2 and CreatedAt are each filled by their own GetNow call during
            /// construction, so the two may differ slightly.
            /// </summary>
            public System.DateTime CreatedAt2 = GetNow();
            public object StatusText = "";
            public bool IsOnline;
            public bool IsActive;
            public bool IsLocked = true;
            public bool Active = true;
            public bool IsArchived = true;
            public bool IsDeleted;
            public bool IsNew;
            public int RetryCount = 5;
            /// <summary>
            /// -1 marks that nothing is selected yet.
            /// </summary>
            public int SelectedIndex = -1;
            public bool IsModified;
            public ElementKind Alignment;
            public int FontSize = 14;
            public int Padding = 10;
            public int Level = 10;
            public int Indent = 5;
            public bool IsBold = true;
            public object IconResource = ResourceStrings.GetString(8306);
            public object FormatText = "";
            public bool IsItalic = true;
            public bool IsUnderlined = true;
            public bool IsStrikethrough = true;
            public object TitleResource = ResourceStrings.GetString(8332);
            public object SubtitleResource = ResourceStrings.GetString(8516);
            public object BodyResource = ResourceStrings.GetString(9160);
            public object FooterResource = ResourceStrings.GetString(9430);
            public object ErrorResource = ResourceStrings.GetString(9774);
            public object WarningResource = ResourceStrings.GetString(10168);
            public System.Drawing.Color BackColor = GetDefaultBackColor();
            public System.Drawing.Color ForeColor = ColorFromRgb(157, 211, 252);
            public bool IsAccented;
            public bool Enabled = true;
            /// <summary>
            /// Payload and Buffer start as empty arrays, not null, so length checks work before any
            /// data is assigned.
            /// </summary>
            public object Payload = new byte[0];
            public bool Compressed;
            public bool Hidden;
            public object Context = new AesCipher.ArchiveWriter();
            public object SettingsResource = ResourceStrings.GetString(10342);
            public bool Checked;
            public System.DateTime CreatedAt = GetNow();
            public bool IsPublished;
            public ElementKind Kind;
            public int Count3 = 1;
            public object Container = new System.Collections.Hashtable();
            public bool IsExported;
            internal object Buffer = new byte[0];
            [MethodImpl(MethodImplOptions.NoInlining)]
            public ArchiveState()
            {
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal void ReleaseHandle()
            {
                // Returns with nothing to release when no Context2 is attached.
                if (Context2 == null)
                {
                    return;
                }
                // Checks the handle for null before passing it on, so FreeHandle only receives a
                // non-null handle.
                if (GetHandle(Context2) == null)
                {
                    return;
                }
                // GetHandle is called a second time rather than reusing the value from the check.
                FreeHandle(GetHandle(Context2));
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static DateTime GetNow()
            {
                return DateTime.Now;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static Color GetDefaultBackColor()
            {
                return SystemColors.Control;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static Color ColorFromRgb(int r, int g, int b)
            {
                return Color.FromArgb(r, g, b);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetHandle(object encoder)
            {
                return ((AesCipher.Encoder)encoder).Deriver;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void FreeHandle(object handle)
            {
                ((IDisposable)handle).Dispose();
            }
        }
    }
}
