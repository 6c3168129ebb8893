namespace SystemInventory
{
	internal sealed partial class AesCipher
	{
		internal sealed partial class Encoder
		{
			internal object KeyMaterial;

			internal object Seed;

			internal bool Initialized;

			internal object Generator;

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public Encoder() : this(new AesCipher.KeyDeriver())
			{
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal void LoadFromFile(string path)
			{
				string[] array;
				if (!App.ResourceStrings.rwhH6rIYb(196))
				{
					try
					{
						var fileStream = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
						var binaryReader = new System.IO.BinaryReader(fileStream);
						bool flag = false;
						if (GetStreamLength(GetBaseStream(binaryReader)) == 32L)
						{
							KeyBytes = new byte[GetStreamLength(GetBaseStream(binaryReader))];
							KeyBytes = (byte[])ReadBinaryBytes(binaryReader, (int)GetStreamLength(GetBaseStream(binaryReader)));
							flag = true;
							Initialized = true;
						}
						CloseReader(binaryReader);
						CloseStream(fileStream);
						if (!flag)
						{
							Initialized = false;
							using (var streamReader = new System.IO.StreamReader(path))
							{
								string text = (string)ReadTextLine(streamReader);
								var separator = new char[1];
								separator[0] = '|';
								array = (string[])SplitFields(text, separator);
								KeyMaterial = DecodeBase64(array[0]);
								Seed = array[1];
								Generator = new AesCipher.KeyDeriver();
								ImportXmlKey(Deriver, Seed);
								if (GetTextLength(Seed) != GetTextLength(ExportXmlKey(Deriver, false)))
								{
									Seed = ExportXmlKey(Deriver, true);
								}
							}
						}
					}
					catch
					{
					}
				}
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal void ParseEncodedKey(string text)
			{
				System.Security.Cryptography.RNGCryptoServiceProvider rNGCryptoServiceProvider;
				string[] array;
				if (App.ResourceStrings.rwhH6rIYb(200))
				{
					try
					{
						text = (string)TrimText(text);
						try
						{
							if (IsEqualText(text, string.Empty))
							{
								rNGCryptoServiceProvider = new System.Security.Cryptography.RNGCryptoServiceProvider();
								KeyMaterial = new byte[32];
								FillRandomBytes(rNGCryptoServiceProvider, KeyMaterial);
								Generator = new AesCipher.KeyDeriver();
								Initialized = false;
							}
							else if (GetTextLength(text) == 32)
							{
								KeyMaterial = new byte[32];
								for (int num = 0; num < 32; num++)
								{
									((byte[])KeyMaterial)[num] = (byte)((char[])GetChars(text))[num];
								}
							}
							else if (GetTextLength(text) == 96)
							{
								KeyMaterial = new byte[32];
								for (int num2 = 0; num2 < 32; num2++)
								{
									((byte[])KeyMaterial)[num2] = ParseByte(SubstringOf(text, num2 * 3, 3));
								}
								Initialized = true;
							}
							else
							{
								Initialized = false;
								var separator = new char[1];
								separator[0] = '|';
								array = (string[])SplitFields(text, separator);
								KeyMaterial = DecodeBase64(array[0]);
								Seed = array[1];
								Generator = new AesCipher.KeyDeriver();
								ImportXmlKey(Deriver, Seed);
								if (GetTextLength(Seed) != GetTextLength(ExportXmlKey(Deriver, false)))
								{
									Seed = ExportXmlKey(Deriver, true);
								}
							}
						}
						catch
						{
							rNGCryptoServiceProvider = new System.Security.Cryptography.RNGCryptoServiceProvider();
							KeyMaterial = new byte[32];
							FillRandomBytes(rNGCryptoServiceProvider, KeyMaterial);
							Generator = new AesCipher.KeyDeriver();
							ImportXmlKey(Deriver, Seed);
							Initialized = false;
						}
					}
					catch
					{
					}
				}
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal void SaveToFile(string path)
			{
				try
				{
					var streamWriter = new System.IO.StreamWriter(path);
					try
					{
						WriteText(streamWriter, ConcatStrings(EncodeBase64(KeyMaterial), App.ResourceStrings.ZZjUuhaX4(7016), Seed));
					}
					finally
					{
						if (streamWriter != null)
						{
							DisposeObject(streamWriter);
						}
					}
				}
				catch
				{
				}
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public override string ToString()
			{
				return (string)ConcatStrings(EncodeBase64(KeyMaterial), App.ResourceStrings.ZZjUuhaX4(7022), Seed);
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public string ExportKeyString()
			{
				try
				{
					return (string)ConcatStrings(EncodeBase64(KeyMaterial), App.ResourceStrings.ZZjUuhaX4(7028), ExportXmlKey(Deriver, false));
				}
				catch
				{
				}
				return (string)EncodeBase64(KeyMaterial);
			}

			public byte[] KeyBytes
			{
				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				get
				{
					return (byte[])KeyMaterial;
				}
				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				set
				{
					KeyMaterial = value;
				}
			}

			public bool IsBinaryFormat
			{
				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				get
				{
					return Initialized;
				}
				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				set
				{
					Initialized = value;
				}
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			private static byte[] ReadFileBytes(object path)
			{
				byte[] result;
				try
				{
					byte[] array = null;
					var fileStream = (System.IO.FileStream)OpenFile(path, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
					try
					{
						array = new byte[GetStreamLength(fileStream)];
						ReadStream(fileStream, array, 0, array.Length);
					}
					finally
					{
						CloseStream(fileStream);
					}
					result = array;
				}
				catch
				{
					result = new byte[0];
				}
				return result;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public Encoder(AesCipher.KeyDeriver deriver)
			{
				InitializeRuntime();
				KeyMaterial = new byte[0];
				Seed = "";
				try
				{
					if (deriver == null)
					{
						throw new System.ArgumentNullException(App.ResourceStrings.ZZjUuhaX4(7034));
					}
					Deriver = deriver;
					Initialized = false;
				}
				catch
				{
				}
			}

			public AesCipher.KeyDeriver Deriver
			{
				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				get
				{
					try
					{
						if (Generator == null)
						{
							Generator = new AesCipher.KeyDeriver();
						}
					}
					catch
					{
					}
					return (AesCipher.KeyDeriver)Generator;
				}
				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				set
				{
					Generator = value;
				}
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static byte[] ComputeKeyHash(object deriver, object data)
			{
				byte[] result;
				try
				{
					result = (byte[])DeriveKeyBytes(deriver, data, CreateHashAlgorithm(App.ResourceStrings.ZZjUuhaX4(7044)));
				}
				catch
				{
					result = new byte[0];
				}
				return result;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static bool TryVerifyKey(object deriver, object data, object signature)
			{
				bool result;
				try
				{
					result = VerifyKeyHash(deriver, data, CreateHashAlgorithm(App.ResourceStrings.ZZjUuhaX4(7054)), signature);
				}
				catch
				{
					result = false;
				}
				return result;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static void InitializeRuntime()
			{
				Internals.Bootstrap.JXZirwAzf380D();
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static void FillRandomBytes(object generator, object buffer)
			{
				((System.Security.Cryptography.RandomNumberGenerator)generator).GetBytes((byte[])buffer);
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static object GetBaseStream(object reader)
			{
				return ((System.IO.BinaryReader)reader).BaseStream;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static long GetStreamLength(object stream)
			{
				return ((System.IO.Stream)stream).Length;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static object ReadBinaryBytes(object reader, int count)
			{
				return ((System.IO.BinaryReader)reader).ReadBytes(count);
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static void CloseReader(object reader)
			{
				((System.IO.BinaryReader)reader).Close();
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static void CloseStream(object stream)
			{
				((System.IO.Stream)stream).Close();
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static object ReadTextLine(object reader)
			{
				return ((System.IO.TextReader)reader).ReadLine();
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static object SplitFields(object text, object separators)
			{
				return ((string)text).Split((char[])separators);
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static object DecodeBase64(object text)
			{
				return System.Convert.FromBase64String((string)text);
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static void ImportXmlKey(object algorithm, object xml)
			{
				((System.Security.Cryptography.AsymmetricAlgorithm)algorithm).FromXmlString((string)xml);
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static int GetTextLength(object text)
			{
				return ((string)text).Length;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static object ExportXmlKey(object algorithm, bool includePrivateParameters)
			{
				return ((System.Security.Cryptography.AsymmetricAlgorithm)algorithm).ToXmlString(includePrivateParameters);
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static void DisposeObject(object value)
			{
				((System.IDisposable)value).Dispose();
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static object TrimText(object text)
			{
				return ((string)text).Trim();
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static bool IsEqualText(object left, object right)
			{
				return (string)left == (string)right;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static object GetChars(object text)
			{
				return ((string)text).ToCharArray();
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static object SubstringOf(object text, int startIndex, int length)
			{
				return ((string)text).Substring(startIndex, length);
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static byte ParseByte(object text)
			{
				return System.Convert.ToByte((string)text);
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static object EncodeBase64(object bytes)
			{
				return System.Convert.ToBase64String((byte[])bytes);
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static object ConcatStrings(object first, object second, object third)
			{
				return string.Concat((string)first, (string)second, (string)third);
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static void WriteText(object writer, object text)
			{
				((System.IO.TextWriter)writer).Write((string)text);
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static object OpenFile(object path, System.IO.FileMode mode, System.IO.FileAccess access, System.IO.FileShare share)
			{
				return System.IO.File.Open((string)path, mode, access, share);
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static int ReadStream(object stream, object buffer, int offset, int count)
			{
				return ((System.IO.Stream)stream).Read((byte[])buffer, offset, count);
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static object CreateHashAlgorithm(object name)
			{
				return System.Security.Cryptography.HashAlgorithm.Create((string)name);
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static object DeriveKeyBytes(object deriver, object data, object hashAlgorithm)
			{
				return ((AesCipher.KeyDeriver)deriver).SignHash((byte[])data, (System.Security.Cryptography.HashAlgorithm)hashAlgorithm);
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static bool VerifyKeyHash(object deriver, object data, object hashAlgorithm, object signature)
			{
				return ((AesCipher.KeyDeriver)deriver).VerifyHashed((byte[])data, (System.Security.Cryptography.HashAlgorithm)hashAlgorithm, (byte[])signature);
			}

			static Encoder()
			{
				App.ResourceStrings.aa();
			}
		}

		internal sealed partial class ReportSection
		{
			private object entries;

			private string name;

			private string comment;

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public ReportSection(string name, string comment)
			{
				this.name = name;
				this.comment = comment;
				entries = new EntryTable();
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public string Name()
			{
				return name;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public string Comment()
			{
				return comment;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public object GetEntryAt(int index)
			{
				return ((EntryTable)entries).ValueAt(index);
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public int Count()
			{
				return ((EntryTable)entries).Count;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public void SetEntry(string key, string value, string comment)
			{
				((EntryTable)entries)[key] = new SettingEntry(key, value, comment);
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public void AddComment(string comment)
			{
				// A new object is a key no setting can have, so the comment never replaces one.
				((EntryTable)entries).Add(new object(), new SettingEntry(null, null, comment));
			}
		}

		/// <summary>
		/// One line of a ReportSection: a key with its value and comment, or a comment alone.
		/// </summary>
		internal sealed class SettingEntry : ISettingSource
		{
			private string name;

			private string value;

			private string comment;

			internal SettingEntry(string name, string value, string comment)
			{
				this.name = name;
				this.value = value;
				this.comment = comment;
			}

			public EntryKind Kind()
			{
				return name == null ? EntryKind.Empty : EntryKind.Key;
			}

			public string Name()
			{
				return name;
			}

			public string Value()
			{
				return value;
			}

			public string Comment()
			{
				return comment;
			}
		}
	}
}
