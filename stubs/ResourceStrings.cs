// Stand-in for the program's hidden string table. The real table is decrypted from a resource of
// the protected build; no string is recovered here and no decoder is written. Texts used as
// separators and number formats are empty, texts used as messages and names are the id's number,
// and the guards in front of Encoder.LoadFromFile and Encoder.ParseEncodedKey let both bodies run.
namespace App
{
	internal static class ResourceStrings
	{
		internal static void aa()
		{
		}

		internal static string GetString(int id)
		{
			return "";
		}

		internal static string ZZjUuhaX4(int id)
		{
			return id.ToString();
		}

		internal static bool IsEnabled(int id)
		{
			return true;
		}

		internal static bool rwhH6rIYb(int id)
		{
			return id == 200;
		}
	}
}
