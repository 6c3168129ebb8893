using System;
using System.Collections;
using System.IO;
using System.Runtime.CompilerServices;
using App;
using Internals;
using Interop;
using Licensing;
using SystemInventory;

namespace FileLoader
{
	internal partial class StreamLoader
	{
		private static bool isLoaded;

		private static bool isVisible;

		private static bool isExpanded;

		private static bool isSelected;

		private static bool isActive;

		private static bool isDirty;

		private static int priority;

		private static int offset;

		private static string label;

		private static string description;

		private static int mode;

		private static int index;

		private static int level;

		private static ElementKind kind;

		private static DateTime timestamp;

		private static SortedList entries;

		private static byte[] payload;

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void Start()
		{
			isLoaded = false;
			isVisible = false;
			isExpanded = false;
			isSelected = false;
			isActive = false;
			isDirty = false;
			priority = 0;
			offset = 0;
			// Start resets most state but leaves Label and Timestamp as they are. Description gets
			// a different resource id here than in the static constructor.
			description = ResourceStrings.ZZjUuhaX4(37732);
			mode = 1;
			index = 0;
			level = 1;
			kind = default(ElementKind);
			// Entries and Payload are replaced with new empty instances, never null, so callers
			// can enumerate or measure them right after a reset.
			entries = new SortedList();
			payload = new byte[0];
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetLabel()
		{
			// This returns the machine code from ActivationProvider, not the Label field.
			return (string)QueryMachineCode();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool AreEqual(object A_0, object A_1)
		{
			// This compares through ActivationProvider.MatchesHash, not through object equality.
			return ObjectEquals(A_0, A_1);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Activate(object A_0)
		{
			// The argument must be a byte array, otherwise the cast throws InvalidCastException
			// before activation runs.
			new ActivationProvider().uHUdsvpFB((byte[])A_0);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsValid(object A_0)
		{
			// This returns the result of VerifyAndCleanInstall, so calling it can do more than
			// test a value.
			return IsEmptyObject(A_0);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void LoadFile(object A_0)
		{
			// FileMode.Open throws if the file does not exist, and nothing here catches it.
			FileStream e = new FileStream((string)A_0, FileMode.Open, FileAccess.Read);
			// The buffer is sized to the whole file. An empty file gives a zero-length buffer,
			// which is still passed on to activation.
			byte[] o = new byte[GetStreamLength(e)];
			ReadStream(e, o, 0, o.Length);
			CloseStream(e);
			// The buffer is handed on only after the stream is closed.
			SaveBuffer(o);
		}

		public static bool IsLoaded
		{
			get { return isLoaded; }
			set { isLoaded = value; }
		}

		public static string Label
		{
			get { return label; }
			set { label = value; }
		}

		public static string Description
		{
			get { return description; }
			set { description = value; }
		}

		public static bool IsVisible
		{
			get { return isVisible; }
			set { isVisible = value; }
		}

		public static bool IsExpanded
		{
			get { return isExpanded; }
			set { isExpanded = value; }
		}

		public static bool IsSelected
		{
			get { return isSelected; }
			set { isSelected = value; }
		}

		public static bool IsActive
		{
			get { return isActive; }
			set { isActive = value; }
		}

		public static bool IsDirty
		{
			get { return isDirty; }
			set { isDirty = value; }
		}

		public static int Priority
		{
			get { return priority; }
			set { priority = value; }
		}

		public static int Offset
		{
			get { return offset; }
			set { offset = value; }
		}

		public static int Level
		{
			get { return level; }
			set { level = value; }
		}

		public static int Mode
		{
			get { return mode; }
			set { mode = value; }
		}

		public static int Index
		{
			get { return index; }
			set { index = value; }
		}

		public static ElementKind Kind
		{
			get { return kind; }
			set { kind = value; }
		}

		public static byte[] Payload
		{
			get { return payload; }
			set { payload = value; }
		}

		public static DateTime Timestamp
		{
			get { return timestamp; }
			set { timestamp = value; }
		}

		public static SortedList Entries
		{
			get { return entries; }
			set { entries = value; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string BuildString(bool A_0, bool A_1, bool A_2, bool A_3)
		{
			// The arguments are passed on in a different order (second, fourth, first, third).
			// Keep this mapping if either signature changes.
			return (string)ComputeFlags(A_1, A_3, A_0, A_2);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private StreamLoader()
		{
			// The private constructor keeps other code from creating instances. All state is
			// static.
			Prepare();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static StreamLoader()
		{
			// This call comes before the resource string lookups below, so keep it first.
			ResourceStrings.aa();
			Prepare();
			isLoaded = false;
			isVisible = false;
			isExpanded = false;
			isSelected = false;
			isActive = false;
			isDirty = false;
			priority = 0;
			offset = 0;
			label = ResourceStrings.ZZjUuhaX4(37784);
			description = ResourceStrings.ZZjUuhaX4(37836);
			mode = 1;
			index = 0;
			level = 1;
			kind = default(ElementKind);
			// Timestamp records the local time at the moment the type is first initialized, and
			// Start does not refresh it.
			timestamp = GetCurrentTime();
			entries = new SortedList();
			// Mode and Level start at 1, while the other counters start at 0. Start restores the
			// same values.
			payload = new byte[0];
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static DateTime GetCurrentTime()
		{
			// This is local time, not UTC.
			return DateTime.Now;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object CombineDelegates(object A_0, object A_1)
		{
			return Delegate.Combine((Delegate)A_0, (Delegate)A_1);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object RemoveDelegate(object A_0, object A_1)
		{
			return Delegate.Remove((Delegate)A_0, (Delegate)A_1);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object QueryMachineCode()
		{
			return ActivationProvider.GetMachineCode();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool ObjectEquals(object A_0, object A_1)
		{
			return ActivationProvider.MatchesHash(A_0, A_1);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsEmptyObject(object A_0)
		{
			return ActivationProvider.VerifyAndCleanInstall(A_0);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static long GetStreamLength(object A_0)
		{
			return ((Stream)A_0).Length;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int ReadStream(object A_0, object A_1, int A_2, int A_3)
		{
			return ((Stream)A_0).Read((byte[])A_1, A_2, A_3);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void CloseStream(object A_0)
		{
			((Stream)A_0).Close();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SaveBuffer(object A_0)
		{
			Activate(A_0);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ComputeFlags(bool A_0, bool A_1, bool A_2, bool A_3)
		{
			return AesCipher.ComputeMd5Hex(A_0, A_1, A_2, A_3);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void Prepare()
		{
			Bootstrap.JXZirwAzf380D();
		}
	}
}
