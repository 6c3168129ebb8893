using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using App;
using SystemInventory;
using Xunit;

namespace SystemInventory.Tests
{
	public class CryptoTests
	{
		private static readonly byte[] Data = Encoding.UTF8.GetBytes("licence data");

		private static AesCipher.KeyDeriver Import(RSA rsa, bool includePrivate)
		{
			AesCipher.KeyDeriver deriver = new AesCipher.KeyDeriver();
			deriver.FromXmlString(rsa.ToXmlString(includePrivate));
			return deriver;
		}

		[Fact]
		public void AesRoundTripsWithTheCallersKeysAndIvs()
		{
			AesCipher cipher = new AesCipher { primaryIv = new string('p', 16), secondaryIv = new string('s', 16), keyText = new string('k', 32), auxText = new string('x', 16) };
			byte[] key = Encoding.ASCII.GetBytes(new string('k', 32));
			byte[] secondaryIv = Encoding.ASCII.GetBytes(new string('s', 16));
			Assert.Equal(Data, cipher.DecryptToBytes(new MemoryStream(cipher.EncryptBytes(Data, key)), key));
			Assert.Equal(Data, cipher.TransformStream(new MemoryStream(cipher.EncryptBytes(Data, key)), false).ToArray());
			using (Aes aes = Aes.Create())
			{
				aes.Key = key;
				Assert.Equal(Data, cipher.DecryptToBytes(new MemoryStream(aes.EncryptCbc(Data, secondaryIv)), key, true));
				aes.Key = Encoding.ASCII.GetBytes(new string('x', 16));
				Assert.Equal(Data, cipher.TransformStream(new MemoryStream(aes.EncryptCbc(Data, secondaryIv)), true).ToArray());
			}
			byte[] wrongKey = new byte[5];
			Assert.Null(cipher.EncryptBytes(Data, wrongKey));
			Assert.Null(cipher.DecryptToBytes(new MemoryStream(new byte[16]), wrongKey));
			Assert.Null(cipher.DecryptToBytes(new MemoryStream(new byte[16]), wrongKey, false));
			cipher.keyText = "short";
			Assert.Null(cipher.TransformStream(new MemoryStream(new byte[16]), false));
		}

		[Fact]
		public void RsaSignsVerifiesAndPadsAsDotNetDoes()
		{
			using (RSA rsa = RSA.Create(1024))
			{
				AesCipher.KeyDeriver deriver = Import(rsa, true);
				byte[] sha1 = deriver.SignHash(Data, SHA1.Create());
				Assert.Equal(rsa.SignData(Data, HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1), sha1);
				byte[] md5 = deriver.SignHash(Data, MD5.Create());
				Assert.Equal(rsa.SignData(Data, HashAlgorithmName.MD5, RSASignaturePadding.Pkcs1), md5);
				Assert.True(deriver.VerifyHashed(Data, SHA1.Create(), sha1));
				Assert.True(deriver.VerifyHashed(Data, MD5.Create(), md5));
				Assert.False(deriver.VerifyHashed(new byte[] { 1 }, SHA1.Create(), sha1));
				Assert.False(deriver.VerifyHashed(Data, SHA1.Create(), md5));
				byte[] block = deriver.Pad(Data, false);
				Assert.Equal(Data, rsa.Decrypt(block, RSAEncryptionPadding.Pkcs1));
				Assert.Equal(Data, deriver.Unpad(block, false));
				Assert.Equal(rsa.ToXmlString(false), deriver.ToXmlString(false));
				Assert.True(deriver.IsPaddingValid());
				RSAParameters parameters = rsa.ExportParameters(true);
				parameters.P[parameters.P.Length - 1] ^= 2;
				AesCipher.KeyDeriver changed = new AesCipher.KeyDeriver();
				changed.ImportParameters(parameters);
				Assert.False(changed.IsPaddingValid());
			}
		}

		[Fact]
		public void RsaRejectsMalformedInput()
		{
			using (RSA rsa = RSA.Create(1024))
			{
				AesCipher.KeyDeriver deriver = Import(rsa, true);
				AesCipher.KeyDeriver publicOnly = Import(rsa, false);
				Assert.Throws<ArgumentException>(() => deriver.Decrypt(new byte[5]));
				Assert.Throws<ArgumentException>(() => publicOnly.SignHash(Data, SHA1.Create()));
				Assert.Throws<CryptographicException>(() => publicOnly.ToXmlString(true));
				Assert.Throws<ArgumentException>(() => deriver.Pad(new byte[120], false));
				Assert.Throws<ArgumentException>(() => deriver.SignDigest(new byte[5], AesCipher.KeyDeriver.PaddingMode.Md5));
				Assert.False(deriver.VerifyPadded(new byte[20], new byte[5], AesCipher.KeyDeriver.PaddingMode.Sha1));
			}
		}

		[Fact]
		public void EncoderParsesEveryKeyForm()
		{
			AesCipher.Encoder encoder = new AesCipher.Encoder();
			encoder.ParseEncodedKey("");
			byte[] random = encoder.KeyBytes;
			encoder.ParseEncodedKey("");
			Assert.Equal(32, random.Length);
			Assert.NotEqual(random, encoder.KeyBytes);
			encoder.ParseEncodedKey(new string('A', 32));
			Assert.Equal(Enumerable.Repeat((byte)'A', 32), encoder.KeyBytes);
			encoder.ParseEncodedKey(string.Concat(Enumerable.Repeat("007", 32)));
			Assert.Equal(Enumerable.Repeat((byte)7, 32), encoder.KeyBytes);
			Assert.True(encoder.IsBinaryFormat);
			using (RSA rsa = RSA.Create(1024))
			{
				byte[] key = Enumerable.Range(0, 32).Select(i => (byte)i).ToArray();
				encoder.ParseEncodedKey(Convert.ToBase64String(key) + "|" + rsa.ToXmlString(true));
				Assert.Equal(key, encoder.KeyBytes);
				Assert.Equal(1024, encoder.Deriver.KeySize);
				Assert.False(encoder.IsBinaryFormat);
			}
		}

		[Fact]
		public void EncoderLoadsAndWritesKeyFiles()
		{
			string path = Path.GetTempFileName();
			try
			{
				byte[] key = Enumerable.Range(1, 32).Select(i => (byte)i).ToArray();
				AesCipher.Encoder encoder = new AesCipher.Encoder();
				File.WriteAllBytes(path, key);
				encoder.LoadFromFile(path);
				Assert.Equal(key, encoder.KeyBytes);
				Assert.True(encoder.IsBinaryFormat);
				using (RSA rsa = RSA.Create(1024))
				{
					string xml = rsa.ToXmlString(false);
					File.WriteAllText(path, Convert.ToBase64String(key) + "|" + xml);
					encoder = new AesCipher.Encoder();
					encoder.LoadFromFile(path);
					Assert.Equal(key, encoder.KeyBytes);
					Assert.Equal(xml, encoder.Deriver.ToXmlString(false));
					string base64 = Convert.ToBase64String(key);
					encoder.SaveToFile(path);
					Assert.Equal(base64 + ResourceStrings.ZZjUuhaX4(7016) + xml, File.ReadAllText(path));
					Assert.Equal(base64 + ResourceStrings.ZZjUuhaX4(7022) + xml, encoder.ToString());
					Assert.Equal(base64 + ResourceStrings.ZZjUuhaX4(7028) + xml, encoder.ExportKeyString());
					// The hash is named by a hidden string, so both give their own error values.
					Assert.Empty(AesCipher.Encoder.ComputeKeyHash(encoder.Deriver, key));
					Assert.False(AesCipher.Encoder.TryVerifyKey(encoder.Deriver, key, new byte[128]));
				}
			}
			finally
			{
				File.Delete(path);
			}
		}
	}
}
