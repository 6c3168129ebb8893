using System;
using System.Runtime.CompilerServices;
using FileLoader;
using SystemInventory;

namespace Licensing
{
	internal class ActivationProvider
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetMachineCode()
		{
			return AesCipher.ComputeMd5Hex(true, true, true, true);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool MatchesHash(object A_0, object A_1)
		{
			return A_0 is string && A_1 is string && string.Equals((string)A_0, (string)A_1, StringComparison.OrdinalIgnoreCase);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool VerifyAndCleanInstall(object A_0)
		{
			if (MatchesHash(A_0, GetMachineCode()))
			{
				return true;
			}
			StreamLoader.Start();
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void uHUdsvpFB(byte[] A_0)
		{
			// The licence ends in an RSA signature over the bytes before it, checked against the
			// product's key. That key stays hidden, so the state's Encoder holds none.
			AesCipher.ArchiveState state = new AesCipher.ArchiveState();
			AesCipher.KeyDeriver deriver = ((AesCipher.Encoder)state.Context2).Deriver;
			int size = deriver.KeySize / 8;
			bool verdict = false;
			if (A_0.Length >= size)
			{
				byte[] data = new byte[A_0.Length - size];
				byte[] signature = new byte[size];
				Array.Copy(A_0, data, data.Length);
				Array.Copy(A_0, data.Length, signature, 0, size);
				verdict = AesCipher.Encoder.TryVerifyKey(deriver, data, signature);
			}
			state.ReleaseHandle();
			StreamLoader.IsLoaded = verdict;
			if (verdict)
			{
				StreamLoader.Payload = A_0;
			}
		}
	}
}
