/*
 * Decrypts and encrypts byte data with Rijndael in CBC mode, using key and IV strings taken from
 * the class's PrimaryKey, SecondaryKey, PrimaryIv and SecondaryIv members, with each character
 * turned into one byte. DecryptFile reads a whole file into a MemoryStream and hands it to
 * DecryptStream, while the other methods take their data or key directly. Every method here
 * catches any exception from the cipher step and reports failure through its return value: a
 * one-byte array, or null for DecryptToStream. Callers must therefore test the result instead of
 * catching exceptions.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace Licensing2
{
    internal sealed partial class Codec
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public byte[] DecryptFile(string path, bool useAlternateSecrets)
        {
            // Exceptions from opening or reading the file, such as a missing path, are not caught
            // here and reach the caller; only DecryptStream's work is guarded.
            FileStream file = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
            byte[] content = new byte[file.Length];
            file.Read(content, 0, content.Length);
            MemoryStream buffer = new MemoryStream();
            buffer.Write(content, 0, content.Length);
            file.Close();
            return DecryptStream(buffer, useAlternateSecrets);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public byte[] DecryptStream(MemoryStream input, bool useAlternateSecrets)
        {
            try
            {
                string keyText = (string)PrimaryKey;
                string ivText = (string)SecondaryKey;
                // With the flag set, PrimaryIv supplies the key and SecondaryIv the IV, so the
                // member names do not match the roles they play here.
                if (useAlternateSecrets)
                {
                    keyText = (string)PrimaryIv;
                    ivText = (string)SecondaryIv;
                }

                // Each char becomes one byte by its numeric value, and Convert.ToByte throws for
                // any char above 255, which the catch turns into the failure result. The key must
                // come out at 16, 24 or 32 bytes and the IV at 16 for the default 128-bit block,
                // or CreateDecryptor throws.
                byte[] key = new byte[keyText.Length];
                for (int i = 0; i < keyText.Length; i++)
                    key[i] = Convert.ToByte(keyText[i]);

                byte[] iv = new byte[ivText.Length];
                for (int i = 0; i < ivText.Length; i++)
                    iv[i] = Convert.ToByte(ivText[i]);

                RijndaelManaged cipher = new RijndaelManaged();
                // Padding stays at the default PKCS7, so FlushFinalBlock checks and strips it, and
                // a wrong key or truncated input usually fails there.
                cipher.Mode = CipherMode.CBC;
                ICryptoTransform transform = cipher.CreateDecryptor(key, iv);
                MemoryStream output = new MemoryStream();
                CryptoStream crypto = new CryptoStream(output, transform, CryptoStreamMode.Write);
                byte[] data = input.ToArray();
                crypto.Write(data, 0, data.Length);
                // FlushFinalBlock must run before output.ToArray, or the last block stays buffered
                // inside the CryptoStream and is missing from the result.
                crypto.FlushFinalBlock();
                byte[] result = output.ToArray();
                output.Close();
                crypto.Close();
                return result;
            }
            catch
            {
            }
            // The failure value is a one-element array holding 0, so a caller tells success from
            // failure only by inspecting the returned bytes.
            byte[] failed = new byte[1];
            return failed;
        }

        /// <summary>
        /// Decrypts with a key supplied by the caller rather than PrimaryKey; only the IV comes
        /// from the members, SecondaryKey by default or SecondaryIv when the flag is set.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public byte[] ProcessStream(MemoryStream input, byte[] key, bool useAlternateIv)
        {
            try
            {
                string ivText = (string)SecondaryKey;
                if (useAlternateIv)
                    ivText = (string)SecondaryIv;

                byte[] keyBytes = key;
                byte[] iv = new byte[ivText.Length];
                for (int i = 0; i < ivText.Length; i++)
                    iv[i] = Convert.ToByte(ivText[i]);

                RijndaelManaged cipher = new RijndaelManaged();
                cipher.Mode = CipherMode.CBC;
                ICryptoTransform transform = cipher.CreateDecryptor(keyBytes, iv);
                MemoryStream output = new MemoryStream();
                CryptoStream crypto = new CryptoStream(output, transform, CryptoStreamMode.Write);
                byte[] data = input.ToArray();
                crypto.Write(data, 0, data.Length);
                crypto.FlushFinalBlock();
                byte[] result = output.ToArray();
                output.Close();
                crypto.Close();
                return result;
            }
            catch
            {
            }
            byte[] failed = new byte[1];
            return failed;
        }

        /// <summary>
        /// Builds an encryptor, using the caller's key and SecondaryKey as the IV, so ProcessStream
        /// with the same key and the flag off reverses it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public byte[] TransformBytes(byte[] input, byte[] key)
        {
            try
            {
                string ivText = (string)SecondaryKey;
                byte[] iv = new byte[ivText.Length];
                for (int i = 0; i < ivText.Length; i++)
                    iv[i] = Convert.ToByte(ivText[i]);

                RijndaelManaged cipher = new RijndaelManaged();
                cipher.Mode = CipherMode.CBC;
                ICryptoTransform transform = cipher.CreateEncryptor(key, iv);
                MemoryStream output = new MemoryStream();
                CryptoStream crypto = new CryptoStream(output, transform, CryptoStreamMode.Write);
                // Example: a 20-byte input gains 12 bytes of PKCS7 padding and comes out as 32
                // bytes, and a 16-byte input gets a full extra block, so it also comes out as 32.
                byte[] data = input;
                crypto.Write(data, 0, data.Length);
                crypto.FlushFinalBlock();
                byte[] result = output.ToArray();
                output.Close();
                crypto.Close();
                return result;
            }
            catch
            {
                byte[] failed = new byte[1];
                return failed;
            }
        }

        /// <summary>
        /// Builds a decryptor, so it behaves like ProcessStream with the flag off: the caller's key
        /// with SecondaryKey as the IV.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public byte[] EncryptStreamBytes(MemoryStream input, byte[] key)
        {
            try
            {
                string ivText = (string)SecondaryKey;
                byte[] iv = new byte[ivText.Length];
                for (int i = 0; i < ivText.Length; i++)
                    iv[i] = Convert.ToByte(ivText[i]);

                RijndaelManaged cipher = new RijndaelManaged();
                cipher.Mode = CipherMode.CBC;
                ICryptoTransform transform = cipher.CreateDecryptor(key, iv);
                MemoryStream output = new MemoryStream();
                CryptoStream crypto = new CryptoStream(output, transform, CryptoStreamMode.Write);
                byte[] data = input.ToArray();
                crypto.Write(data, 0, data.Length);
                crypto.FlushFinalBlock();
                byte[] result = output.ToArray();
                output.Close();
                crypto.Close();
                return result;
            }
            catch
            {
                byte[] failed = new byte[1];
                return failed;
            }
        }

        /// <summary>
        /// Makes the same key and IV choice as DecryptStream but returns the output MemoryStream
        /// itself, and on failure it returns null instead of a one-byte array.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MemoryStream DecryptToStream(MemoryStream input, bool useAlternateSecrets)
        {
            try
            {
                string keyText = (string)PrimaryKey;
                string ivText = (string)SecondaryKey;
                if (useAlternateSecrets)
                {
                    keyText = (string)PrimaryIv;
                    ivText = (string)SecondaryIv;
                }

                byte[] key = new byte[keyText.Length];
                for (int i = 0; i < keyText.Length; i++)
                    key[i] = Convert.ToByte(keyText[i]);

                byte[] iv = new byte[ivText.Length];
                for (int i = 0; i < ivText.Length; i++)
                    iv[i] = Convert.ToByte(ivText[i]);

                RijndaelManaged cipher = new RijndaelManaged();
                cipher.Mode = CipherMode.CBC;
                ICryptoTransform transform = cipher.CreateDecryptor(key, iv);
                MemoryStream output = new MemoryStream();
                CryptoStream crypto = new CryptoStream(output, transform, CryptoStreamMode.Write);
                byte[] data = input.ToArray();
                crypto.Write(data, 0, data.Length);
                crypto.FlushFinalBlock();
                output.Close();
                crypto.Close();
                return output;
            }
            catch
            {
                return null;
            }
        }
    }
}
