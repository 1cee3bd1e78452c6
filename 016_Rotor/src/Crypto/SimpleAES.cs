using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Rotor.Crypto
{
    /// <summary>
    /// AES decryption of the encrypted product data files (.ide). The file text is Base64; its
    /// first 16 bytes are the initialisation vector, the rest the AES-CBC cipher text with PKCS7
    /// padding of the UTF-8 data.
    /// </summary>
    public class SimpleAES
    {
        private const int IvLength = 16;

        private readonly byte[] _key;

        public SimpleAES(byte[] key)
        {
            _key = key;
        }

        public string Decrypt(string encryptedText)
        {
            byte[] data = Convert.FromBase64String(encryptedText.Trim());
            byte[] iv = new byte[IvLength];
            Array.Copy(data, iv, IvLength);

            using (var aes = Aes.Create())
            {
                aes.Key = _key;
                aes.IV = iv;
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;

                using (var decryptor = aes.CreateDecryptor())
                using (var input = new MemoryStream(data, IvLength, data.Length - IvLength))
                using (var crypto = new CryptoStream(input, decryptor, CryptoStreamMode.Read))
                using (var reader = new StreamReader(crypto, Encoding.UTF8))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
