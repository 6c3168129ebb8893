/*
 * Runs AES (Rijndael in CBC mode with 128-bit blocks and the default PKCS7 padding) over byte
 * arrays and memory streams. Each IV is built from one of the string fields, one byte per
 * character, and TransformStream builds its key the same way. The fields must hold strings before
 * any call, and those strings must give lengths Rijndael accepts. Every method catches all
 * exceptions and returns null, so a missing field, a wrong key length or corrupt ciphertext all
 * look the same to the caller.
 */
using System;
using System.IO;
using System.Security;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;

namespace SystemInventory
{
    internal sealed partial class AesCipher
    {
        // The key and IV texts are the caller's, one character a byte.
        internal object primaryIv;
        /// <summary>
        /// Read by the three-argument DecryptToBytes when its flag is true, and by
        /// TransformStream's auxiliary path.
        /// </summary>
        internal object secondaryIv;
        /// <summary>
        /// Only TransformStream reads this as a key; the other methods take the key from the
        /// caller.
        /// </summary>
        internal object keyText;
        internal object auxText;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] DecryptToBytes(MemoryStream input, byte[] key, bool useSecondaryIv)
        {
            try
            {
                string ivText = (string)this.primaryIv;
                // With the flag false this behaves exactly like the two-argument overload.
                if (useSecondaryIv) ivText = (string)this.secondaryIv;

                byte[] ivBytes = new byte[ivText.Length];
                for (int i = 0; i < ivText.Length; i++)
                {
                    // Convert.ToByte throws OverflowException for a character above 255, so an IV
                    // containing one makes the method return null.
                    ivBytes[i] = Convert.ToByte(ivText[i]);
                }

                RijndaelManaged rijndael = new RijndaelManaged();
                rijndael.Mode = CipherMode.CBC;
                // The IV must come to 16 bytes and the key to 16, 24 or 32 bytes, or this throws
                // and the caller gets null.
                ICryptoTransform transform = rijndael.CreateDecryptor(key, ivBytes);

                MemoryStream output = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream(output, transform, CryptoStreamMode.Write);

                // ToArray copies the whole stream, whatever its Position is.
                byte[] data = input.ToArray();

                cryptoStream.Write(data, 0, data.Length);
                // Without this the last block is held back. It also checks and strips the padding,
                // so a wrong key or IV usually fails here.
                cryptoStream.FlushFinalBlock();

                byte[] result = output.ToArray();

                cryptoStream.Close();
                output.Close();

                return result;
            }
            catch
            {
                // A null or non-string field also ends here, through the cast or the Length
                // access.
                return null;
            }
        }



        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] EncryptBytes(byte[] input, byte[] key)
        {
            try
            {
                string ivText = (string)this.primaryIv;

                byte[] ivBytes = new byte[ivText.Length];
                for (int i = 0; i < ivText.Length; i++)
                {
                    ivBytes[i] = Convert.ToByte(ivText[i]);
                }

                RijndaelManaged rijndael = new RijndaelManaged();
                rijndael.Mode = CipherMode.CBC;
                ICryptoTransform transform = rijndael.CreateEncryptor(key, ivBytes);

                MemoryStream output = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream(output, transform, CryptoStreamMode.Write);

                cryptoStream.Write(input, 0, input.Length);
                // Padding always adds 1 to 16 bytes: 20 input bytes give 32, 16 give 32, and 0
                // give 16.
                cryptoStream.FlushFinalBlock();

                byte[] result = output.ToArray();

                cryptoStream.Close();
                output.Close();

                return result;
            }
            catch
            {
                return null;
            }
        }



        /// <summary>
        /// Always uses primaryIv, the same as the three-argument overload with false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] DecryptToBytes(MemoryStream input, byte[] key)
        {
            try
            {
                string ivText = (string)this.primaryIv;

                byte[] ivBytes = new byte[ivText.Length];
                for (int i = 0; i < ivText.Length; i++)
                {
                    ivBytes[i] = Convert.ToByte(ivText[i]);
                }

                RijndaelManaged rijndael = new RijndaelManaged();
                rijndael.Mode = CipherMode.CBC;
                ICryptoTransform transform = rijndael.CreateDecryptor(key, ivBytes);

                MemoryStream output = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream(output, transform, CryptoStreamMode.Write);

                byte[] data = input.ToArray();

                cryptoStream.Write(data, 0, data.Length);
                cryptoStream.FlushFinalBlock();

                byte[] result = output.ToArray();

                cryptoStream.Close();
                output.Close();

                return result;
            }
            catch
            {
                return null;
            }
        }



        [MethodImpl(MethodImplOptions.NoInlining)]
        public MemoryStream TransformStream(MemoryStream input, bool useAuxiliary)
        {
            try
            {
                string keyString = null;
                string ivString = null;
                // Key and IV come in fixed pairs: auxText with secondaryIv, or keyText with
                // primaryIv.
                if (useAuxiliary)
                {
                    keyString = (string)this.auxText;
                    ivString = (string)this.secondaryIv;
                }
                else
                {
                    keyString = (string)this.keyText;
                    ivString = (string)this.primaryIv;
                }

                byte[] keyBytes = new byte[keyString.Length];
                for (int i = 0; i < keyString.Length; i++)
                {
                    keyBytes[i] = Convert.ToByte(keyString[i]);
                }

                byte[] ivBytes = new byte[ivString.Length];
                for (int i = 0; i < ivString.Length; i++)
                {
                    ivBytes[i] = Convert.ToByte(ivString[i]);
                }

                RijndaelManaged rijndael = new RijndaelManaged();
                rijndael.Mode = CipherMode.CBC;
                ICryptoTransform transform = rijndael.CreateDecryptor(keyBytes, ivBytes);

                MemoryStream output = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream(output, transform, CryptoStreamMode.Write);

                byte[] data = input.ToArray();

                cryptoStream.Write(data, 0, data.Length);
                cryptoStream.FlushFinalBlock();

                // The stream returned is closed. MemoryStream.ToArray still returns its bytes
                // after closing, but reading it or using Position throws.
                output.Close();
                cryptoStream.Close();

                return output;
            }
            catch
            {
                return null;
            }
        }
    }
}
