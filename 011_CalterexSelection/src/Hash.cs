/*
 * Computes MD5, SHA-1, SHA-256 or SHA-512 digests of a string as lowercase hexadecimal, and checks
 * a string against a stored digest by recomputing it. GetHash dispatches on HashType to one
 * private helper per algorithm. Each helper encodes the text as UTF-16 little-endian bytes, hashes
 * them and appends two hex digits per byte. The same text therefore gives a different digest than
 * a tool hashing its UTF-8 bytes would.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace Calterex.Selection {
    public static partial class Selection {
        private class Hash {
            #region Enums
            public enum HashType {
                MD5,
                SHA1,
                SHA256,
                SHA512,
            };
            #endregion
            #region Constructor
            public Hash() {
            }
            #endregion
            #region Public Methods
            /// <summary>
            /// Output length follows the digest size: 32 characters for MD5, 40 for SHA1, 64 for
            /// SHA256 and 128 for SHA512.
            /// </summary>
            public static string GetHash( string text, HashType hashType ) {
                string sResult;
                switch ( hashType ) {
                    case HashType.MD5:
                        sResult = GetMD5( text );
                        break;
                    case HashType.SHA1:
                        sResult = GetSHA1( text );
                        break;
                    case HashType.SHA256:
                        sResult = GetSHA256( text );
                        break;
                    case HashType.SHA512:
                        sResult = GetSHA512( text );
                        break;
                    // Reached only by an integer cast to HashType outside the four named values;
                    // the returned text is not a digest.
                    default:
                        sResult = "Invalid Hash Type";
                        break;
                }
                return sResult;
            }
            /// <summary>
            /// The comparison is ordinal and case-sensitive, so a stored digest written in
            /// uppercase hex never matches the lowercase output.
            /// </summary>
            public static bool CheckHash( string original, string hashString, HashType hashType ) {
                string originalHash = GetHash( original, hashType );
                return originalHash == hashString;
            }
            #endregion
            #region Private Methods
            private static string GetMD5( string text ) {
                UnicodeEncoding UE = new UnicodeEncoding();
                byte[] hashValue;
                // UnicodeEncoding gives two bytes per character, so "ab" is hashed as the four
                // bytes 61 00 62 00.
                byte[] message = UE.GetBytes( text );
                MD5 hashString = new MD5CryptoServiceProvider();
                string hex = "";
                hashValue = hashString.ComputeHash( message );
                foreach ( byte x in hashValue ) {
                    // The x2 format pads each byte to two lowercase digits, e.g. 10 becomes "0a".
                    hex += String.Format( "{0:x2}", x );
                }
                return hex;
            }
            private static string GetSHA1( string text ) {
                UnicodeEncoding UE = new UnicodeEncoding();
                byte[] hashValue;
                byte[] message = UE.GetBytes( text );
                SHA1Managed hashString = new SHA1Managed();
                string hex = "";
                hashValue = hashString.ComputeHash( message );
                foreach ( byte x in hashValue ) {
                    hex += String.Format( "{0:x2}", x );
                }
                return hex;
            }
            private static string GetSHA256( string text ) {
                UnicodeEncoding UE = new UnicodeEncoding();
                byte[] hashValue;
                byte[] message = UE.GetBytes( text );
                SHA256Managed hashString = new SHA256Managed();
                string hex = "";
                hashValue = hashString.ComputeHash( message );
                foreach ( byte x in hashValue ) {
                    hex += String.Format( "{0:x2}", x );
                }
                return hex;
            }
            private static string GetSHA512( string text ) {
                UnicodeEncoding UE = new UnicodeEncoding();
                byte[] hashValue;
                byte[] message = UE.GetBytes( text );
                SHA512Managed hashString = new SHA512Managed();
                string hex = "";
                hashValue = hashString.ComputeHash( message );
                foreach ( byte x in hashValue ) {
                    hex += String.Format( "{0:x2}", x );
                }
                return hex;
            }
            #endregion
        }
    }
}
