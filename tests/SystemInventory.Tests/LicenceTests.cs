using System;
using System.IO;
using System.Security.Cryptography;
using FileLoader;
using SystemInventory;
using Xunit;

namespace SystemInventory.Tests
{
	// StreamLoader's state is static: every test that touches it stays in this class.
	public class LicenceTests
	{
		[Fact]
		public void MachineCodeIsStableAndEachComponentChangesIt()
		{
			string code = StreamLoader.GetLabel();
			Assert.False(string.IsNullOrEmpty(code));
			Assert.Equal(code, StreamLoader.GetLabel());
			Assert.Equal(code, StreamLoader.BuildString(true, true, true, true));
			Assert.NotEqual(code, StreamLoader.BuildString(false, true, true, true));
			Assert.NotEqual(code, StreamLoader.BuildString(true, false, true, true));
			Assert.NotEqual(code, StreamLoader.BuildString(true, true, false, true));
			Assert.NotEqual(code, StreamLoader.BuildString(true, true, true, false));
		}

		[Fact]
		public void AreEqualComparesTextIgnoringCase()
		{
			string code = StreamLoader.GetLabel();
			Assert.True(StreamLoader.AreEqual(code, code.ToLowerInvariant()));
			Assert.True(StreamLoader.AreEqual("AB-12", "ab-12"));
			Assert.False(StreamLoader.AreEqual(code, code + "1"));
			Assert.False(StreamLoader.AreEqual(code, 5));
		}

		[Fact]
		public void IsValidAcceptsThisMachineAndResetsStateOtherwise()
		{
			Assert.True(StreamLoader.IsValid(StreamLoader.GetLabel()));
			StreamLoader.IsLoaded = true;
			StreamLoader.Payload = new byte[] { 1 };
			StreamLoader.Entries.Add("k", "v");
			Assert.False(StreamLoader.IsValid("another-code"));
			Assert.False(StreamLoader.IsLoaded);
			Assert.Empty(StreamLoader.Entries);
			Assert.Empty(StreamLoader.Payload);
		}

		[Fact]
		public void LicencesAreRefused()
		{
			string path = Path.GetTempFileName();
			try
			{
				StreamLoader.IsLoaded = true;
				StreamLoader.Activate(new byte[] { 1, 2, 3, 4 });
				Assert.False(StreamLoader.IsLoaded);
				File.WriteAllBytes(path, new byte[300]);
				StreamLoader.IsLoaded = true;
				StreamLoader.LoadFile(path);
				Assert.False(StreamLoader.IsLoaded);
				File.WriteAllBytes(path, new byte[0]);
				StreamLoader.IsLoaded = true;
				StreamLoader.LoadFile(path);
				Assert.False(StreamLoader.IsLoaded);
			}
			finally
			{
				File.Delete(path);
			}
			Assert.Throws<FileNotFoundException>(() => StreamLoader.LoadFile(path));
			Assert.Throws<InvalidCastException>(() => StreamLoader.Activate("licence"));
		}

		[Fact]
		public void HardwareKeysRestOnTheMachineName()
		{
			Assert.Contains(Environment.MachineName, AesCipher.BuildPrimaryKey(false, false, false, true));
			if (!OperatingSystem.IsWindows())
			{
				Assert.Equal("", AesCipher.BuildPrimaryKey(true, false, true, false));
				Assert.Equal("", AesCipher.BuildSecondaryKey(true, false, true, true));
			}
		}

		[Fact]
		public void ReleaseHandleDropsTheEncodersKey()
		{
			AesCipher.ArchiveState state = new AesCipher.ArchiveState();
			AesCipher.Encoder encoder = (AesCipher.Encoder)state.Context2;
			using (RSA rsa = RSA.Create(1024))
			{
				encoder.ParseEncodedKey(Convert.ToBase64String(new byte[32]) + "|" + rsa.ToXmlString(true));
			}
			byte[] data = { 1, 2, 3 };
			Assert.NotEmpty(encoder.Deriver.SignHash(data, SHA1.Create()));
			state.ReleaseHandle();
			Assert.Throws<ArgumentException>(() => encoder.Deriver.SignHash(data, SHA1.Create()));
		}
	}
}
