/*
 * Builds machine-identity strings from hardware readings such as processor, board and BIOS
 * identifiers and a machine GUID. BuildPrimaryKey and BuildSecondaryKey join the selected raw
 * readings with separators. ComputeMd5Hex instead chains MD5 hashes of the readings into a digest
 * string. QueryWmiIdentifier reads one value from the WMI class named by resource 2876 and caches
 * it in static fields, so it runs once per process. The small object-typed helpers at the end wrap
 * each string, hashing and WMI call the other methods make.
 */
using System;
using System.Management;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using App;

namespace SystemInventory
{
  internal sealed partial class AesCipher
  {
    /// <summary>
    /// Joins the selected components with a separator placed only between non-empty parts. When
    /// gate 40 is off, the first and second components are skipped and the third is forced on, so
    /// the result never depends on the flags alone.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static string BuildPrimaryKey(bool useFirst, bool useSecond, bool useThird, bool useFourth)
    {
      string text = null;
      bool appendThird = useThird;
      if (ResourceStrings.IsEnabled(40))
      {
        // With gate 40 enabled and every flag false, nothing is appended, so the method returns
        // this empty string.
        text = "";
        if (useFirst)
          text = (string) ReadProcessorId();
        if (useSecond)
        {
          // A separator is added only when earlier text exists, so useFirst false with useSecond
          // true yields just the board serial with no leading separator.
          if (GetTextLength(text) > 0)
            text = (string) ConcatText(text, ResourceStrings.GetString(2656));
          text = (string) ConcatText(text, ReadBoardSerial());
        }
      }
      else
        appendThird = true;
      if (appendThird)
      {
        if (GetTextLength(text) > 0)
          text = (string) ConcatText(text, ResourceStrings.GetString(2662));
        text = (string) ConcatText(text, ReadBiosSerial());
      }
      if (useFourth)
      {
        if (GetTextLength(text) > 0)
          text = (string) ConcatText(text, ResourceStrings.GetString(2668));
        text = (string) ConcatText(text, ReadMachineGuid());
      }
      // Example with gate 40 on and only useFirst and useFourth set: processor id, then resource
      // 2668, then the machine GUID.
      return text;
    }

    /// <summary>
    /// Same layout as BuildPrimaryKey but uses its own gate and separators, and QueryWmiIdentifier
    /// as the fourth part, so the two keys differ even with identical flags.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static string BuildSecondaryKey(bool useFirst, bool useSecond, bool useThird, bool useFourth)
    {
      string text = null;
      bool appendThird = useThird;
      if (ResourceStrings.IsEnabled(44))
      {
        text = "";
        if (useFirst)
          text = (string) ReadProcessorId();
        if (useSecond)
        {
          if (GetTextLength(text) > 0)
            text = (string) ConcatText(text, ResourceStrings.GetString(2674));
          text = (string) ConcatText(text, ReadBoardSerial());
        }
      }
      else
        appendThird = true;
      if (appendThird)
      {
        if (GetTextLength(text) > 0)
          text = (string) ConcatText(text, ResourceStrings.GetString(2680));
        text = (string) ConcatText(text, ReadBiosSerial());
      }
      if (useFourth)
      {
        if (GetTextLength(text) > 0)
          text = (string) ConcatText(text, ResourceStrings.GetString(2686));
        // QueryWmiIdentifier caches its result, so building this key again does not query WMI a
        // second time.
        text = (string) ConcatText(text, QueryWmiIdentifier());
      }
      return text;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static string ComputeMd5Hex(bool useFirst, bool useSecond, bool useThird, bool useFourth)
    {
      // The gate is checked before any hardware is read, so a disabled gate costs nothing beyond
      // the exception.
      if (!ResourceStrings.IsEnabled(48))
        throw new InvalidOperationException();
      string text = "";
      // The same MD5 instance serves every HashOf call below, and each ComputeHash call digests
      // its whole buffer on its own.
      MD5 md5 = new MD5CryptoServiceProvider();
      byte[] hash;
      // When useFirst is false, no hash is taken and text starts from resource 2714, which the
      // fallback branches below then hash.
      if (useFirst)
      {
        hash = HashOf(md5, ReadProcessorId());
        text = (string) ConcatText(text, hash[3].ToString(ResourceStrings.GetString(2692)));
        text = (string) ConcatThree(text, hash[11].ToString(ResourceStrings.GetString(2700)), ResourceStrings.GetString(2708));
      }
      else
        text = ResourceStrings.GetString(2714);
      if (useSecond)
      {
        hash = HashOf(md5, ReadBoardSerial());
        text = (string) ConcatText(text, hash[3].ToString(ResourceStrings.GetString(2728)));
        text = (string) ConcatThree(text, hash[11].ToString(ResourceStrings.GetString(2736)), ResourceStrings.GetString(2744));
      }
      else
      {
        // Without this component, the text built so far is hashed, so the appended bytes still
        // depend on every earlier part. It takes bytes 15 and 7 rather than 3 and 11.
        hash = HashOf(md5, text);
        text = (string) ConcatText(text, hash[15].ToString(ResourceStrings.GetString(2750)));
        text = (string) ConcatThree(text, hash[7].ToString(ResourceStrings.GetString(2758)), ResourceStrings.GetString(2766));
      }
      if (useThird)
      {
        hash = HashOf(md5, ReadBiosSerial());
        text = (string) ConcatText(text, hash[3].ToString(ResourceStrings.GetString(2772)));
        text = (string) ConcatThree(text, hash[11].ToString(ResourceStrings.GetString(2780)), ResourceStrings.GetString(2788));
      }
      else
      {
        // This fallback takes bytes 2 and 14 of the hash of the accumulated text.
        hash = HashOf(md5, text);
        text = (string) ConcatText(text, hash[2].ToString(ResourceStrings.GetString(2794)));
        text = (string) ConcatThree(text, hash[14].ToString(ResourceStrings.GetString(2802)), ResourceStrings.GetString(2810));
      }
      if (useFourth)
      {
        hash = HashOf(md5, BuildFingerprint());
        text = (string) ConcatText(text, hash[3].ToString(ResourceStrings.GetString(2816)));
        text = (string) ConcatThree(text, hash[11].ToString(ResourceStrings.GetString(2824)), ResourceStrings.GetString(2832));
      }
      else
      {
        // This fallback takes bytes 1 and 9, the same positions the closing step uses.
        hash = HashOf(md5, text);
        text = (string) ConcatText(text, hash[1].ToString(ResourceStrings.GetString(2838)));
        text = (string) ConcatThree(text, hash[9].ToString(ResourceStrings.GetString(2846)), ResourceStrings.GetString(2854));
      }
      // The closing hash covers the whole accumulated string and appends two formatted bytes with
      // no trailing resource string.
      hash = HashOf(md5, text);
      text = (string) ConcatText(text, hash[1].ToString(ResourceStrings.GetString(2860)));
      text = (string) ConcatText(text, hash[9].ToString(ResourceStrings.GetString(2868)));
      return text;
    }

    /// <summary>
    /// Encodes the value as UTF-16 little-endian before hashing. MD5 returns 16 bytes, so every
    /// index used above (1 to 15) is in range.
    /// </summary>
    private static byte[] HashOf(MD5 md5, object value)
    {
      return (byte[]) ComputeHashBytes(md5, GetEncodedBytes(GetUnicodeEncoding(), value));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static string QueryWmiIdentifier()
    {
      // The flag is set before the query runs, so a failed query leaves the empty string cached,
      // and later calls return it without retrying.
      if (pwI73vyor)
        return (string) cachedIdentifier;
      pwI73vyor = true;
      try
      {
        string text = string.Empty;
        ManagementClass managementClass = new ManagementClass(ResourceStrings.GetString(2876));
        ManagementObjectCollection instances = (ManagementObjectCollection) GetManagementInstances(managementClass);
        ManagementObjectCollection.ManagementObjectEnumerator enumerator = (ManagementObjectCollection.ManagementObjectEnumerator) GetCollectionEnumerator(instances);
        try
        {
          // Stops at the first instance that yields a non-empty candidate. An exception while
          // reading one instance is swallowed, and the loop moves on to the next.
          while (MoveNextItem(enumerator))
          {
            ManagementObject current = (ManagementObject) GetCurrentObject(enumerator);
            try
            {
              if (TextEquals(text, string.Empty))
              {
                object properties = GetObjectProperties(current);
                if (GetPropertyByName(properties, ResourceStrings.GetString(2910)) == null)
                  continue;
                if (GetPropertyValue(GetPropertyByName(properties, ResourceStrings.GetString(2936))) == null)
                  continue;
                text = GetPropertyValue(GetPropertyByName(properties, ResourceStrings.GetString(2962))).ToString();
                // The candidate is dropped when it compares equal to or after resource 2988 under
                // the culture-sensitive comparison in CompareText.
                if (GetTextLength(text) > 0 && CompareText(text, ResourceStrings.GetString(2988)) >= 0)
                  text = "";
                // This check trims the property value before comparing, so surrounding whitespace
                // does not change the outcome.
                if (GetPropertyByName(properties, ResourceStrings.GetString(3006)) != null
                    && GetPropertyValue(GetPropertyByName(properties, ResourceStrings.GetString(3028))) != null
                    && CompareText(PrepareText(GetPropertyValue(GetPropertyByName(properties, ResourceStrings.GetString(3050))).ToString()), ResourceStrings.GetString(3072)) >= 0)
                  text = "";
                if (GetPropertyByName(properties, ResourceStrings.GetString(3094)) != null
                    && GetPropertyValue(GetPropertyByName(properties, ResourceStrings.GetString(3124))) != null)
                {
                  // Exact matches on either property clear the candidate, so this instance is
                  // skipped.
                  if (TextEquals(GetPropertyValue(GetPropertyByName(properties, ResourceStrings.GetString(3154))).ToString(), ResourceStrings.GetString(3184)))
                    text = "";
                  if (TextEquals(GetPropertyValue(GetPropertyByName(properties, ResourceStrings.GetString(3194))).ToString(), ResourceStrings.GetString(3224)))
                    text = "";
                }
                if (GetTextLength(text) != 0)
                  break;
                // Resets the candidate so the next instance starts clean.
                text = string.Empty;
              }
            }
            catch
            {
            }
          }
        }
        finally
        {
          // Runs even if the loop throws, so the enumerator is released on every path.
          if (enumerator != null)
            DisposeObject(enumerator);
        }
        if (TextEquals(text, string.Empty))
          text = "";
        cachedIdentifier = text;
        if (GetTextLength(cachedIdentifier) > 0)
        {
          // Keeps only the segment after the last backslash: "A\B\C" becomes "C", and a value
          // ending in a backslash becomes "".
          string[] parts = (string[]) SplitText(cachedIdentifier, new char[] { '\\' });
          cachedIdentifier = parts[parts.Length - 1];
        }
      }
      catch
      {
        cachedIdentifier = "";
      }
      return (string) cachedIdentifier;
    }

    /// <summary>
    /// Set by QueryWmiIdentifier on its first call and never cleared in this class. Once true,
    /// cachedIdentifier is returned directly.
    /// </summary>
    private static bool pwI73vyor;

    /// <summary>
    /// Holds the last result of QueryWmiIdentifier, stored as object and cast back to string when
    /// returned.
    /// </summary>
    private static object cachedIdentifier = "";

    /// <summary>
    /// Like the other helpers below, this casts its object arguments to the concrete types. A wrong
    /// type throws InvalidCastException, and a null string here throws when Length is read.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static int GetTextLength(object A_0)
    {
      return ((string) A_0).Length;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object ConcatText(object A_0, object A_1)
    {
      return string.Concat((string) A_0, (string) A_1);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object ConcatThree(object A_0, object A_1, object A_2)
    {
      return string.Concat((string) A_0, (string) A_1, (string) A_2);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object ComputeHashBytes(object A_0, object A_1)
    {
      return ((HashAlgorithm) A_0).ComputeHash((byte[]) A_1);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object GetEncodedBytes(object A_0, object A_1)
    {
      return ((Encoding) A_0).GetBytes((string) A_1);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object GetUnicodeEncoding()
    {
      return Encoding.Unicode;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object GetManagementInstances(object A_0)
    {
      return ((ManagementClass) A_0).GetInstances();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object GetCollectionEnumerator(object A_0)
    {
      return ((ManagementObjectCollection) A_0).GetEnumerator();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static bool MoveNextItem(object A_0)
    {
      return ((ManagementObjectCollection.ManagementObjectEnumerator) A_0).MoveNext();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object GetCurrentObject(object A_0)
    {
      return ((ManagementObjectCollection.ManagementObjectEnumerator) A_0).Current;
    }

    /// <summary>
    /// String == compares values ordinally and treats two nulls as equal, so it does not throw on
    /// null.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static bool TextEquals(object A_0, object A_1)
    {
      return (string) A_0 == (string) A_1;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object GetObjectProperties(object A_0)
    {
      return ((ManagementBaseObject) A_0).Properties;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object GetPropertyByName(object A_0, object A_1)
    {
      return ((PropertyDataCollection) A_0)[(string) A_1];
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object GetPropertyValue(object A_0)
    {
      return ((PropertyData) A_0).Value;
    }

    /// <summary>
    /// Uses the current culture. A result of zero or more means the first string is equal to or
    /// sorts after the second.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static int CompareText(object A_0, object A_1)
    {
      return string.Compare((string) A_0, (string) A_1);
    }

    /// <summary>
    /// Trim removes leading and trailing whitespace only.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object PrepareText(object A_0)
    {
      return ((string) A_0).Trim();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void DisposeObject(object A_0)
    {
      ((IDisposable) A_0).Dispose();
    }

    /// <summary>
    /// Split keeps empty entries, so consecutive or trailing separators produce empty strings in
    /// the array.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static object SplitText(object A_0, object A_1)
    {
      return ((string) A_0).Split((char[]) A_1);
    }
  }
}
