/*
 * Builds a machine identifier string from up to four sources, and reads a device serial through
 * WMI with a one-time cache. Each source's text is Unicode-encoded, hashed with MD5, and two bytes
 * of the digest are formatted and appended. When a source is switched off, that stage hashes the
 * string built so far instead, so later stages depend on earlier ones. QueryDeviceSerial walks the
 * instances of one management class and keeps the first value that passes several property checks.
 * It keeps only the text after the last backslash and stores the result in ValueCache1;
 * IsValueCache1Ready is set before the query runs.
 */
using System.Management;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using ResourceLoader;

namespace Licensing2 {
    internal sealed partial class Codec
    {
        /// <summary>
        /// Every stage appends two formatted bytes and a third piece whether its flag is set or
        /// not, and two more bytes are appended at the end. So the number of appended pieces is the
        /// same for every flag combination.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string ComputeMachineHash
        (
            bool useBufferId,
            bool useDigestId,
            bool useSignerId,
            bool useMachineName
        )
        {
            string result = "";
            SetMachineKeyStore(true);
            // The same MD5 instance hashes every stage and the final string.
            MD5 md5 = new MD5CryptoServiceProvider();

            if (useBufferId)
            {
                // An MD5 digest is 16 bytes, so indices 0 to 15 are valid; the source branches
                // take bytes 3 and 11.
                byte[] bufferHash = (byte[])ComputeHash2(md5, EncodeText(GetUnicodeEncoding(), CreateBuffer()));
                result = (string)ConcatStrings(result, bufferHash[3].ToString(ModuleLoader.DecryptConfigString(28958)));
                result = (string)ConcatThree(result, bufferHash[11].ToString(ModuleLoader.DecryptConfigString(28966)), ModuleLoader.DecryptConfigString(28974));
            }
            else
            {
                // With the buffer source off, the seed is a configured string rather than empty,
                // so the next fallback stage hashes a non-empty value.
                result = ModuleLoader.DecryptConfigString(28980);
            }

            if (useDigestId)
            {
                byte[] digestHash = (byte[])ComputeHash2(md5, EncodeText(GetUnicodeEncoding(), CreateDigest()));
                result = (string)ConcatStrings(result, digestHash[3].ToString(ModuleLoader.DecryptConfigString(28994)));
                result = (string)ConcatThree(result, digestHash[11].ToString(ModuleLoader.DecryptConfigString(29002)), ModuleLoader.DecryptConfigString(29010));
            }
            else
            {
                // The fallback hashes the result built so far and takes bytes 15 and 7. These
                // positions differ from the source branch, and the bytes chain on earlier stages.
                byte[] resultHash = (byte[])ComputeHash2(md5, EncodeText(GetUnicodeEncoding(), result));
                result = (string)ConcatStrings(result, resultHash[15].ToString(ModuleLoader.DecryptConfigString(29016)));
                result = (string)ConcatThree(result, resultHash[7].ToString(ModuleLoader.DecryptConfigString(29024)), ModuleLoader.DecryptConfigString(29032));
            }

            if (useSignerId)
            {
                byte[] signerHash = (byte[])ComputeHash2(md5, EncodeText(GetUnicodeEncoding(), CreateSigner()));
                result = (string)ConcatStrings(result, signerHash[3].ToString(ModuleLoader.DecryptConfigString(29038)));
                result = (string)ConcatThree(result, signerHash[11].ToString(ModuleLoader.DecryptConfigString(29046)), ModuleLoader.DecryptConfigString(29054));
            }
            else
            {
                // Same chaining as the digest fallback, but taking bytes 2 and 14.
                byte[] resultHash = (byte[])ComputeHash2(md5, EncodeText(GetUnicodeEncoding(), result));
                result = (string)ConcatStrings(result, resultHash[2].ToString(ModuleLoader.DecryptConfigString(29060)));
                result = (string)ConcatThree(result, resultHash[14].ToString(ModuleLoader.DecryptConfigString(29068)), ModuleLoader.DecryptConfigString(29076));
            }

            if (useMachineName)
            {
                byte[] machineHash = (byte[])ComputeHash2(md5, EncodeText(GetUnicodeEncoding(), GetMachineName()));
                result = (string)ConcatStrings(result, machineHash[3].ToString(ModuleLoader.DecryptConfigString(29082)));
                result = (string)ConcatThree(result, machineHash[11].ToString(ModuleLoader.DecryptConfigString(29090)), ModuleLoader.DecryptConfigString(29098));
            }
            else
            {
                // Same chaining again, taking bytes 1 and 9.
                byte[] resultHash = (byte[])ComputeHash2(md5, EncodeText(GetUnicodeEncoding(), result));
                result = (string)ConcatStrings(result, resultHash[1].ToString(ModuleLoader.DecryptConfigString(29104)));
                result = (string)ConcatThree(result, resultHash[9].ToString(ModuleLoader.DecryptConfigString(29112)), ModuleLoader.DecryptConfigString(29120));
            }

            // The final hash covers the whole string including all four stages; its bytes 1 and 9
            // are appended without a third piece.
            byte[] finalHash = (byte[])ComputeHash2(md5, EncodeText(GetUnicodeEncoding(), result));
            result = (string)ConcatStrings(result, finalHash[1].ToString(ModuleLoader.DecryptConfigString(29126)));
            result = (string)ConcatStrings(result, finalHash[9].ToString(ModuleLoader.DecryptConfigString(29134)));
            return result;
        }

        /// <summary>
        /// Returns the cached value on every call after the first, including when the first call
        /// failed and cached an empty string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string QueryDeviceSerial()
        {
            if (IsValueCache1Ready)
            {
                return (string)ValueCache1;
            }
            // The flag is set before the query, so a failed query is never retried; the catch
            // below leaves an empty string cached.
            IsValueCache1Ready = true;

            try
            {
                string serial = string.Empty;
                ManagementClass managementClass = new ManagementClass(ModuleLoader.DecryptConfigString(29142));
                ManagementObjectCollection instances = (ManagementObjectCollection)GetManagementInstances(managementClass);
                ManagementObjectCollection.ManagementObjectEnumerator enumerator =
                    (ManagementObjectCollection.ManagementObjectEnumerator)GetCollectionEnumerator(instances);
                try
                {
                    while (MoveNextObject(enumerator))
                    {
                        ManagementObject instance = (ManagementObject)GetCurrentObject(enumerator);
                        // Exceptions inside one instance are swallowed, so a bad instance is
                        // skipped and the loop moves on to the next.
                        try
                        {
                            // Once a serial has been found, the remaining instances are skipped,
                            // though the break below normally exits first.
                            if (!AreEqual(serial, string.Empty))
                            {
                                continue;
                            }

                            // The property must exist and hold a non-null value before it is read
                            // and converted to a string.
                            if (GetPropertyData(GetObjectProperties(instance), ModuleLoader.DecryptConfigString(29176)) == null)
                            {
                                continue;
                            }
                            if (GetPropertyValue(GetPropertyData(GetObjectProperties(instance), ModuleLoader.DecryptConfigString(29202))) == null)
                            {
                                continue;
                            }

                            serial = GetPropertyValue(GetPropertyData(GetObjectProperties(instance), ModuleLoader.DecryptConfigString(29228))).ToString();
                            // A serial containing the configured text is rejected by clearing it,
                            // and the loop then tries the next instance.
                            if (GetLength(serial) > 0
                                && IndexOfText(serial, ModuleLoader.DecryptConfigString(29254)) >= 0)
                            {
                                serial = "";
                            }

                            // The instance is also rejected when a second property, uppercased,
                            // contains another configured text; both null checks guard the read.
                            if (GetPropertyData(GetObjectProperties(instance), ModuleLoader.DecryptConfigString(29272)) != null
                                && GetPropertyValue(GetPropertyData(GetObjectProperties(instance), ModuleLoader.DecryptConfigString(29294))) != null
                                && IndexOfText(ToUpperCase(GetPropertyValue(GetPropertyData(GetObjectProperties(instance), ModuleLoader.DecryptConfigString(29316))).ToString()), ModuleLoader.DecryptConfigString(29338)) >= 0)
                            {
                                serial = "";
                            }

                            if (GetPropertyData(GetObjectProperties(instance), ModuleLoader.DecryptConfigString(29360)) != null
                                && GetPropertyValue(GetPropertyData(GetObjectProperties(instance), ModuleLoader.DecryptConfigString(29390))) != null)
                            {
                                // Two exact matches on a third property each reject the instance.
                                if (AreEqual(GetPropertyValue(GetPropertyData(GetObjectProperties(instance), ModuleLoader.DecryptConfigString(29420))).ToString(), ModuleLoader.DecryptConfigString(29450)))
                                {
                                    serial = "";
                                }
                                if (AreEqual(GetPropertyValue(GetPropertyData(GetObjectProperties(instance), ModuleLoader.DecryptConfigString(29460))).ToString(), ModuleLoader.DecryptConfigString(29490)))
                                {
                                    serial = "";
                                }
                            }

                            // The first serial that survives all checks ends the loop; otherwise
                            // it is reset before the next instance.
                            if (GetLength(serial) != 0)
                            {
                                break;
                            }
                            serial = string.Empty;
                        }
                        catch
                        {
                        }
                    }
                }
                finally
                {
                    // The enumerator is disposed even when the loop exits by break or exception.
                    if (enumerator != null)
                    {
                        DisposeObject(enumerator);
                    }
                }

                if (AreEqual(serial, string.Empty))
                {
                    serial = "";
                }
                ValueCache1 = serial;
                if (GetLength(ValueCache1) > 0)
                {
                    // Keeps only the text after the last backslash. For example, "A\B\C" gives
                    // "C", while a value with no backslash splits into one part and is kept whole.
                    string[] parts = (string[])SplitByChars(ValueCache1, new char[] { '\\' });
                    ValueCache1 = parts[parts.Length - 1];
                }
            }
            catch
            {
                // Any failure outside the per-instance handling, such as creating the management
                // class, leaves an empty string cached.
                ValueCache1 = "";
            }
            return (string)ValueCache1;
        }
    }
}
