/*
 * Implements RSA on System.Numerics.BigInteger behind the framework RSA base class, using PKCS#1
 * v1.5 style padding. ImportParameters stores the key parts as PaddedBlock numbers. The operations
 * then turn bytes into a PaddedBlock, raise it with BigInteger.ModPow to the public exponent or to
 * D modulo the modulus, and left-pad the result back to the modulus byte length. Pad and Unpad
 * build and strip a random-filled 00 02 block. SignDigest and VerifyPadded build and check a
 * 0xFF-filled 00 01 block that carries a digest prefix. ImportParameters must run first, because
 * most other members read the length and numbers it stores.
 */
namespace SystemInventory
{
    using System;
    using System.Numerics;
    using System.Runtime.CompilerServices;
    using System.Security.Cryptography;

    internal sealed partial class AesCipher
    {
        internal partial class KeyDeriver : RSA
        {
            /// <summary>
            /// Applies the private exponent D to one block: it computes data^D mod modulus with no
            /// CRT shortcut, then left-pads the result to keyByteLength. Unpad, SignDigest and
            /// DecryptValue all route through here.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public byte[] Decrypt(byte[] data)
            {
                PaddedBlock value;
                byte[] bytes;
                // Input must be exactly one modulus long. An unpadded, shorter value is rejected
                // here rather than padded.
                if (data.Length != keyByteLength)
                {
                    throw new ArgumentException(App.ResourceStrings.ZZjUuhaX4(5906));
                }

                // D is null when only public parameters were imported, so a public-only key cannot
                // perform this private operation.
                if (AreSame(bufferSeven, null))
                {
                    throw new ArgumentException(App.ResourceStrings.ZZjUuhaX4(5978));
                }

                value = new PaddedBlock(data);
                // The number must be strictly below the modulus. For example, with modulus 187, an
                // input of 187 or more is refused.
                if (IsAtLeast(value, pendingKey))
                {
                    throw new ArgumentException(App.ResourceStrings.ZZjUuhaX4(6020));
                }

                value = (PaddedBlock)fbWkxEFgsVllYxhxsg1(value, bufferSeven, pendingKey);
                bytes = (byte[])dk(value);
                // ToByteArray drops leading zero bytes, so a small result is padded back with
                // zeros to the full block length.
                return LhMuJVLyW(bytes, keyByteLength);
            }

            /// <summary>
            /// Despite its name, this checks the stored key: P times Q must equal the modulus, and
            /// the public exponent must share no factor with (P-1)(Q-1). For example, with P=11,
            /// Q=17 and e=3, the product is 187 and (10)(16)=160, whose gcd with 3 is 1, so it
            /// returns true.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public bool IsPaddingValid()
            {
                PaddedBlock product = (PaddedBlock)Multiply(bufferTwo, bufferThree);
                if (AreDifferent(product, pendingKey))
                {
                    return false;
                }

                PaddedBlock first = (PaddedBlock)Subtract(bufferTwo, FromInt(1));
                PaddedBlock second = (PaddedBlock)Subtract(bufferThree, FromInt(1));
                PaddedBlock totient = (PaddedBlock)Multiply(first, second);
                PaddedBlock divisor = (PaddedBlock)GreatestCommonDivisor(bufferOne, totient);
                if (DiffersFrom(divisor, 1u))
                {
                    return false;
                }

                return true;
            }

            /// <summary>
            /// Builds the block 00 02, then random nonzero filler, then 00, then the data. It
            /// encrypts that block with the public exponent through rwhH6rIYb. For a 128-byte key
            /// and 20 bytes of data, the filler is 128-3-20=105 bytes.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public byte[] Pad(byte[] data, bool usePrivateKey)
            {
                int dataLength, fillLength;
                byte[] block, filler;
                RNGCryptoServiceProvider random;
                int index;
                if (usePrivateKey)
                {
                    throw new ArgumentException(App.ResourceStrings.ZZjUuhaX4(6066));
                }

                dataLength = data.Length;
                fillLength = keyByteLength - 3 - dataLength;
                // At least 8 filler bytes are required, so data may be at most keyByteLength-11
                // bytes long.
                if (fillLength < 8)
                {
                    throw new ArgumentException(App.ResourceStrings.ZZjUuhaX4(6136));
                }

                block = new byte[keyByteLength];
                block[0] = 0;
                block[1] = 2;
                filler = new byte[fillLength];
                random = new RNGCryptoServiceProvider();
                FillRandom(random, filler);
                random.Dispose();
                // No filler byte is left at zero. A zero at position i becomes the low byte of i,
                // and any position whose low byte is 0 becomes 1. Unpad relies on this, since its
                // scan treats the first zero after the header as the separator.
                for (index = 0; index < fillLength; index++)
                {
                    if (filler[index] == 0)
                    {
                        filler[index] = (byte)index;
                    }

                    if ((byte)index == 0)
                    {
                        filler[index] = 1;
                    }
                }

                CopyArray(filler, 0, block, 2, fillLength);
                // This zero separator sits right after the filler, so the data fills the block
                // exactly to its last byte.
                block[fillLength + 2] = 0;
                CopyArray(data, 0, block, fillLength + 3, dataLength);
                return rwhH6rIYb(block);
            }

            /// <summary>
            /// Reverses Pad: it applies the private exponent through Decrypt, checks the 00 02
            /// header, skips to the first zero separator and returns everything after it.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public byte[] Unpad(byte[] data, bool usePrivateKey)
            {
                byte[] decrypted;
                int length, index, count;
                byte[] result;
                if (usePrivateKey)
                {
                    throw new ArgumentException(App.ResourceStrings.ZZjUuhaX4(6168));
                }

                decrypted = Decrypt(data);
                if ((decrypted[0] != 0) || (decrypted[1] != 2))
                {
                    throw new ArgumentException(App.ResourceStrings.ZZjUuhaX4(6238));
                }

                length = decrypted.Length;
                index = 2;
                // The scan stops one byte before the end. A separator in the last position, or no
                // separator at all, ends with index at length-1 and is rejected below.
                while ((index < length - 1) && (decrypted[index] != 0))
                {
                    index++;
                }

                if (index >= length - 1)
                {
                    throw new ArgumentException(App.ResourceStrings.ZZjUuhaX4(6288));
                }

                // Steps past the separator. If the separator is at length-2, the result is a
                // single byte.
                index++;
                count = length - index;
                result = new byte[count];
                CopyArray(decrypted, index, result, 0, count);
                return result;
            }

            /// <summary>
            /// Matches the name case-insensitively against two resource strings. The first maps to
            /// Md5 and the second to Sha1, and any other name throws.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public PaddingMode ParseHashKind(string name)
            {
                PaddingMode mode;

                if (CompareText(name, dl(App.ResourceStrings.ZZjUuhaX4(6322)), true) == 0)
                {
                    mode = PaddingMode.Md5;
                }
                else if (CompareText(name, dl(App.ResourceStrings.ZZjUuhaX4(6332)), true) == 0)
                {
                    mode = PaddingMode.Sha1;
                }
                else
                {
                    throw new ArgumentException(App.ResourceStrings.ZZjUuhaX4(6344));
                }
                return mode;
            }

            /// <summary>
            /// Despite its name, this signs: it maps the hash name to a mode and hands the digest
            /// to SignDigest.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public byte[] Encrypt(byte[] hash, string hashName)
            {
                PaddingMode mode = ParseHashKind(hashName);
                return SignDigest(hash, mode);
            }

            /// <summary>
            /// Builds the block 00 01, then a run of 0xFF, then 00, then a prefix and the digest,
            /// sized so the digest ends on the last byte. It then applies the private exponent. For
            /// a 128-byte key with Sha1, the fill is 128-3-35=90: bytes 2..91 are 0xFF, byte 92 is
            /// 0, the prefix takes bytes 93..107 and the hash takes bytes 108..127.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public byte[] SignDigest(byte[] hash, PaddingMode mode)
            {
                int hashLength = hash.Length;
                int fillLength;
                byte[] block;
                int index;

                switch (mode)
                {
                    case PaddingMode.None:
                        // None copies the hash with no prefix, so the caller must supply any
                        // prefix it needs.
                        fillLength = keyByteLength - 3 - hashLength;
                        break;
                    case PaddingMode.Sha1:
                        if (hashLength != 20)
                        {
                            throw new ArgumentException(App.ResourceStrings.ZZjUuhaX4(6468));
                        }
                        // The 35 bytes are the 15-byte prefix plus the 20-byte hash.
                        fillLength = keyByteLength - 3 - 35;
                        break;
                    case PaddingMode.Md2:
                    case PaddingMode.Md4:
                    case PaddingMode.Md5:
                        if (hashLength != 16)
                        {
                            throw new ArgumentException(App.ResourceStrings.ZZjUuhaX4(6400));
                        }
                        // The 34 bytes are the 18-byte prefix plus the 16-byte hash.
                        fillLength = keyByteLength - 3 - 34;
                        break;
                    default:
                        // Any other mode gets a zero fill, which the check below rejects. An
                        // unlisted mode therefore always throws.
                        fillLength = 0;
                        break;
                }

                if (fillLength < 8)
                {
                    throw new ArgumentException(App.ResourceStrings.ZZjUuhaX4(6538));
                }

                block = new byte[keyByteLength];
                block[0] = 0;
                block[1] = 1;
                for (index = 0; index < fillLength; index++)
                {
                    block[index + 2] = 255;
                }

                block[fillLength + 2] = 0;

                switch (mode)
                {
                    case PaddingMode.None:
                        CopyArray(hash, 0, block, fillLength + 3, hashLength);
                        break;
                    case PaddingMode.Sha1:
                        CopyArray(encryptionPrefix, 0, block, fillLength + 3, 15);
                        CopyArray(hash, 0, block, fillLength + 3 + 15, hashLength);
                        break;
                    case PaddingMode.Md2:
                    case PaddingMode.Md4:
                    case PaddingMode.Md5:
                        CopyArray(signaturePrefix, 0, block, fillLength + 3, 18);
                        // The prefix is shared by the three MD modes. The mode's numeric value (2,
                        // 4 or 5) is written into its byte 13, so the block records which one was
                        // used.
                        block[fillLength + 3 + 13] = (byte)mode;
                        CopyArray(hash, 0, block, fillLength + 3 + 18, hashLength);
                        break;
                }

                // Signing uses the private exponent, so the block goes through Decrypt. Its length
                // already equals keyByteLength, as Decrypt requires.
                return Decrypt(block);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public bool VerifySignature(byte[] hash, string hashName, byte[] signature)
            {
                PaddingMode mode = ParseHashKind(hashName);
                return VerifyPadded(hash, signature, mode);
            }

            /// <summary>
            /// Undoes SignDigest with the public exponent and compares the layout. Every mismatch
            /// returns false instead of throwing, except a hash shorter than the compared span,
            /// which makes AsSpan throw.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public bool VerifyPadded(byte[] hash, byte[] signature, PaddingMode mode)
            {
                byte[] decoded;
                int length, index, remaining;
                byte value;

                // A signature that is not exactly one modulus long fails without any arithmetic.
                if (signature.Length != keyByteLength)
                {
                    return false;
                }

                decoded = rwhH6rIYb(signature);
                if ((decoded[0] != 0) || (decoded[1] != 1))
                {
                    return false;
                }

                length = decoded.Length;
                index = 2;
                // Walks the 0xFF run until the zero separator. Any other byte, or reaching the
                // last byte without a zero, fails the check.
                while (true)
                {
                    if (index >= length - 1)
                    {
                        return false;
                    }

                    value = decoded[index];
                    if (value == 0)
                    {
                        break;
                    }

                    if (value != 255)
                    {
                        return false;
                    }

                    index++;
                }

                index++;
                remaining = length - index;

                // A 34-byte tail is checked as an MD layout. The mode byte at offset 13 must equal
                // the requested mode. It is then zeroed in place so that the 18-byte comparison
                // can match the shared prefix table, which is the same for all three MD modes.
                if (remaining == 34)
                {
                    if (decoded[index + 13] != (byte)mode)
                    {
                        return false;
                    }

                    decoded[index + 13] = 0;
                    if (!RNCOiMCoN(decoded, index, (byte[])signaturePrefix, 0, 18))
                    {
                        return false;
                    }

                    return RNCOiMCoN(decoded, index + 18, hash, 0, 16);
                }

                // A 35-byte tail is accepted only when Sha1 was requested, and is checked as the
                // 15-byte prefix followed by the 20-byte hash.
                if ((remaining == 35) && (mode == PaddingMode.Sha1))
                {
                    if (!RNCOiMCoN(decoded, index, (byte[])encryptionPrefix, 0, 15))
                    {
                        return false;
                    }

                    return RNCOiMCoN(decoded, index + 15, hash, 0, 20);
                }

                // Otherwise the tail must be the bare hash, and only in None mode.
                if ((remaining != hash.Length) || (mode != PaddingMode.None))
                {
                    return false;
                }

                return RNCOiMCoN(decoded, index, hash, 0, remaining);
            }

            /// <summary>
            /// Hashes the data with the given algorithm, then signs the digest. The mode comes from
            /// the algorithm's type, so only MD5 and SHA1 instances are accepted.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public byte[] SignHash(byte[] data, HashAlgorithm algorithm)
            {
                PaddingMode mode = aP8gPsZ2q(algorithm);
                byte[] hash = (byte[])Cnki6SFQQROO1w2tKiy(algorithm, data);
                return SignDigest(hash, mode);
            }

            /// <summary>
            /// The verification twin of SignHash: it hashes the same way, then checks the signature
            /// with VerifyPadded.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public bool VerifyHashed(byte[] data, HashAlgorithm algorithm, byte[] signature)
            {
                PaddingMode mode = aP8gPsZ2q(algorithm);
                byte[] hash = (byte[])Cnki6SFQQROO1w2tKiy(algorithm, data);
                return VerifyPadded(hash, signature, mode);
            }

            /// <summary>
            /// Raw public-exponent operation with no padding. The input is not length-checked, only
            /// reduced modulo the modulus.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public override byte[] EncryptValue(byte[] data)
            {
                return rwhH6rIYb(data);
            }

            /// <summary>
            /// Raw private-exponent operation, with Decrypt's length, key and range checks.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public override byte[] DecryptValue(byte[] data)
            {
                return Decrypt(data);
            }

            public override string KeyExchangeAlgorithm
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return App.ResourceStrings.ZZjUuhaX4(6570);
                }
            }

            public override string SignatureAlgorithm
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return App.ResourceStrings.ZZjUuhaX4(6604);
                }
            }

            public override int KeySize
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    // The size is derived from the imported modulus length, for example 256 bytes
                    // gives 2048 bits. The setter below refuses any change.
                    return keyByteLength * 8;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    throw new ArgumentException();
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            protected override void Dispose(bool disposing)
            {
                // Drops every stored key number. Later operations that read them fail until
                // ImportParameters runs again.
                pendingKey = bufferOne = bufferTwo = bufferThree = bufferFour = bufferFive = bufferSix = bufferSeven = null;
            }

            /// <summary>
            /// Byte length of the modulus as imported. It fixes the block size for padding, for the
            /// length checks and for output left-padding.
            /// </summary>
            private int keyByteLength;
            /// <summary>
            /// pendingKey holds the modulus and bufferOne the public exponent. bufferTwo through
            /// bufferSix hold P, Q, DP, DQ and InverseQ, and bufferSeven holds D. Every buffer
            /// except pendingKey and bufferOne may be null for a public-only key.
            /// </summary>
            private PaddedBlock pendingKey, bufferOne, bufferTwo, bufferThree, bufferFour, bufferFive, bufferSix, bufferSeven;

            // The DER DigestInfo prefix shared by MD2, MD4 and MD5; SignDigest writes the mode at offset 13.
            private static object signaturePrefix = new byte[] { 0x30, 0x20, 0x30, 0x0c, 0x06, 0x08, 0x2a, 0x86, 0x48, 0x86, 0xf7, 0x0d, 0x02, 0x00, 0x05, 0x00, 0x04, 0x10 };
            /// <summary>
            /// A 15-byte table placed before the 20-byte hash in Sha1 mode. Together they make the
            /// 35 bytes that SignDigest reserves.
            /// </summary>
            private static object encryptionPrefix = new byte[] { 0x30, 0x21, 0x30, 0x09, 0x06, 0x05, 0x2b, 0x0e, 0x03, 0x02, 0x1a, 0x05, 0x00, 0x04, 0x14 };

            /// <summary>
            /// The numeric values matter. SignDigest and VerifyPadded write and compare the mode as
            /// a byte, and Sha1 takes the next value after Md5, which is 6.
            /// </summary>
            internal enum PaddingMode
            {
                None,
                Md2 = 2,
                Md4 = 4,
                Md5 = 5,
                Sha1
            }

            /// <summary>
            /// Modulus and Exponent are read unconditionally. The private parts are stored only
            /// when present, which decides whether Decrypt and private export can work.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public override void ImportParameters(RSAParameters parameters)
            {
                keyByteLength = parameters.Modulus.Length;
                pendingKey = new PaddedBlock(parameters.Modulus);
                bufferOne = new PaddedBlock(parameters.Exponent);
                bufferTwo = parameters.P == null ? null : new PaddedBlock(parameters.P);
                bufferThree = parameters.Q == null ? null : new PaddedBlock(parameters.Q);
                bufferFour = parameters.DP == null ? null : new PaddedBlock(parameters.DP);
                bufferFive = parameters.DQ == null ? null : new PaddedBlock(parameters.DQ);
                bufferSix = parameters.InverseQ == null ? null : new PaddedBlock(parameters.InverseQ);
                bufferSeven = parameters.D == null ? null : new PaddedBlock(parameters.D);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public override RSAParameters ExportParameters(bool includePrivateParameters)
            {
                RSAParameters parameters = new RSAParameters();
                // The modulus is padded back to its imported length, while the exponent is
                // exported in its minimal big-endian form.
                parameters.Modulus = LhMuJVLyW((byte[])dk(pendingKey), keyByteLength);
                parameters.Exponent = (byte[])dk(bufferOne);
                if (includePrivateParameters)
                {
                    // Private export needs D. A key imported without it throws instead of
                    // returning partial parameters.
                    if (bufferSeven == null)
                    {
                        throw new CryptographicException();
                    }
                    // P, Q, DP, DQ and InverseQ are padded to half the modulus length. For
                    // example, a 128-byte modulus gives 64-byte fields.
                    int half = keyByteLength / 2;
                    parameters.D = LhMuJVLyW((byte[])dk(bufferSeven), keyByteLength);
                    parameters.P = LhMuJVLyW((byte[])dk(bufferTwo), half);
                    parameters.Q = LhMuJVLyW((byte[])dk(bufferThree), half);
                    parameters.DP = LhMuJVLyW((byte[])dk(bufferFour), half);
                    parameters.DQ = LhMuJVLyW((byte[])dk(bufferFive), half);
                    parameters.InverseQ = LhMuJVLyW((byte[])dk(bufferSix), half);
                }
                return parameters;
            }

            /// <summary>
            /// Public-exponent operation: data^e mod modulus, left-padded to keyByteLength. Pad
            /// uses it to encrypt and VerifyPadded uses it to open signatures.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private byte[] rwhH6rIYb(byte[] data)
            {
                return LhMuJVLyW((byte[])dk(fbWkxEFgsVllYxhxsg1(new PaddedBlock(data), bufferOne, pendingKey)), keyByteLength);
            }

            /// <summary>
            /// Left-pads with zero bytes to the requested length. For example, three bytes with
            /// length 5 become 00 00 b0 b1 b2. An array that is already long enough is returned as
            /// is, never truncated.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static byte[] LhMuJVLyW(byte[] data, int length)
            {
                if (data.Length >= length)
                {
                    return data;
                }
                byte[] padded = new byte[length];
                Array.Copy(data, 0, padded, length - data.Length, data.Length);
                return padded;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static PaddingMode aP8gPsZ2q(object algorithm)
            {
                if (algorithm is MD5)
                {
                    return PaddingMode.Md5;
                }
                if (algorithm is SHA1)
                {
                    return PaddingMode.Sha1;
                }
                throw new ArgumentException();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool RNCOiMCoN(object first, int firstIndex, object second, int secondIndex, int count)
            {
                return ((byte[])first).AsSpan(firstIndex, count).SequenceEqual(((byte[])second).AsSpan(secondIndex, count));
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool AreSame(object a, object b)
            {
                // Compares references only, so it is a plain null test when given null.
                return ReferenceEquals(a, b);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool IsAtLeast(object a, object b)
            {
                return ((PaddedBlock)a).Value >= ((PaddedBlock)b).Value;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object fbWkxEFgsVllYxhxsg1(object value, object exponent, object modulus)
            {
                // Modular exponentiation on the unsigned values. The result is always below the
                // modulus.
                return new PaddedBlock(BigInteger.ModPow(((PaddedBlock)value).Value, ((PaddedBlock)exponent).Value, ((PaddedBlock)modulus).Value));
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object dk(object value)
            {
                // Unsigned, big-endian and minimal length. Leading zeros are dropped, which is why
                // callers pass the result through LhMuJVLyW.
                return ((PaddedBlock)value).Value.ToByteArray(true, true);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object Multiply(object a, object b)
            {
                return new PaddedBlock(((PaddedBlock)a).Value * ((PaddedBlock)b).Value);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool AreDifferent(object a, object b)
            {
                return ((PaddedBlock)a).Value != ((PaddedBlock)b).Value;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object Subtract(object a, object b)
            {
                return new PaddedBlock(((PaddedBlock)a).Value - ((PaddedBlock)b).Value);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object FromInt(int value)
            {
                return new PaddedBlock(new BigInteger(value));
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GreatestCommonDivisor(object a, object b)
            {
                return new PaddedBlock(BigInteger.GreatestCommonDivisor(((PaddedBlock)a).Value, ((PaddedBlock)b).Value));
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool DiffersFrom(object a, uint b)
            {
                // True unless the value is exactly 1. IsPaddingValid uses it to require a gcd of
                // 1.
                return ((PaddedBlock)a).Value != b;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void FillRandom(object random, object buffer)
            {
                ((RandomNumberGenerator)random).GetBytes((byte[])buffer);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void CopyArray(object source, int sourceIndex, object destination, int destinationIndex, int length)
            {
                // Array.Copy throws if either range runs past its array. Pad and SignDigest size
                // their blocks so the copies fit.
                Array.Copy((Array)source, sourceIndex, (Array)destination, destinationIndex, length);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int CompareText(object a, object b, bool ignoreCase)
            {
                // A nonzero result means the strings differ. ParseHashKind tests for zero with
                // case ignored.
                return string.Compare((string)a, (string)b, ignoreCase);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object dl(object text)
            {
                return (string)text;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object Cnki6SFQQROO1w2tKiy(object algorithm, object data)
            {
                // The digest length depends on the algorithm. SignDigest and VerifyPadded then
                // require 16 bytes for Md5 and 20 for Sha1.
                return ((HashAlgorithm)algorithm).ComputeHash((byte[])data);
            }
        }

        /// <summary>
        /// The number KeyDeriver computes with; the bytes are read as an unsigned big-endian value.
        /// </summary>
        internal class PaddedBlock
        {
            /// <summary>
            /// Always treated as non-negative, because both constructors are fed unsigned
            /// big-endian bytes or results of non-negative arithmetic.
            /// </summary>
            internal BigInteger Value;

            internal PaddedBlock(byte[] data) : this(new BigInteger(data, true, true))
            {
            }

            /// <summary>
            /// Wraps an already computed number, which lets the helper methods return results
            /// without converting back to bytes.
            /// </summary>
            internal PaddedBlock(BigInteger value)
            {
                Value = value;
            }
        }
    }
}
