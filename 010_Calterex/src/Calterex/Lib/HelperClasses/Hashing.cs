/*
 * Computes an MD5 digest either of a byte array or of a whole file read into memory, and returns
 * it Base64-encoded; the path overload reads the file and passes the bytes to the array overload.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace Calterex.Lib.HelperClasses
{
    public class Hashing
    {
        private static string computeMD5Hash(byte[] Data)
        {
            MD5CryptoServiceProvider provider = new MD5CryptoServiceProvider();
            provider.Initialize();
            // The 16-byte MD5 digest encodes to a 24-character Base64 string that ends in "==".
            return Convert.ToBase64String(provider.ComputeHash(Data));
        }
        
        //HELPER METHOD
        private static string computeMD5Hash(string path)
        {
            // Reads the whole file into one buffer sized from Length with a single Read call, then
            // closes the stream before hashing.
            FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read);
            Byte[] buffer = new Byte[stream.Length];
            stream.Read(buffer, 0, buffer.Length);
            stream.Close();
            // return computeMD5Hash and string of bytes
            return computeMD5Hash(buffer);
        }
    }
}
