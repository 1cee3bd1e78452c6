/*
 * Builds string values for the rest of Codec, several of them read from WMI. QueryFirstValue,
 * ReadSecondValue and BuildCompositeKey store their result in a static ValueCache field and then
 * set its IsValueCacheReady flag even after an exception, so a failed attempt is not retried.
 * ReadLazyValue, ReadCachedText and ReadCachedIdentifier cache a Load helper's result the same
 * way, without a catch. The three QueryWmi methods run a fresh query on every call and return the
 * first usable property value, or an empty string.
 */
using System.Management;
using System.Runtime.CompilerServices;

namespace Licensing2 {
    internal sealed partial class Codec {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string QueryFirstValue() {
            // The flag is checked before any work, so after the first call this method only
            // returns ValueCache7.
            if (!IsValueCache7Ready) {
                try {
                    // A non-empty value from LoadDiagnostics is used as is, and WMI is queried
                    // only when that value is empty.
                    string text = (string)LoadDiagnostics();
                    if (GetLength(text) == 0) {
                        text = string.Empty;
                        // The WMI class name and each property name below come from
                        // DecryptConfigString by numeric id.
                        ManagementClass managementClass = new ManagementClass(ResourceLoader.ModuleLoader.DecryptConfigString(30106));
                        ManagementObjectCollection instances = (ManagementObjectCollection)GetManagementInstances(managementClass);
                        ManagementObjectCollection.ManagementObjectEnumerator enumerator = (ManagementObjectCollection.ManagementObjectEnumerator)GetCollectionEnumerator(instances);
                        try {
                            // Enumeration stops at the first instance that yields a value, because
                            // the check below breaks once text is non-empty.
                            while (MoveNextObject(enumerator)) {
                                ManagementObject managementObject = (ManagementObject)GetCurrentObject(enumerator);
                                if (!AreEqual(text, string.Empty)) {
                                    break;
                                }
                                try {
                                    // An instance qualifies only if all four checks pass. The cast
                                    // to bool throws when that property is null or not a bool, and
                                    // the empty catch then skips that instance and moves on to the
                                    // next.
                                    if (GetManagementProperty(managementObject, ResourceLoader.ModuleLoader.DecryptConfigString(30176)) != null
                                        && (bool)GetManagementProperty(managementObject, ResourceLoader.ModuleLoader.DecryptConfigString(30198))
                                        && GetManagementProperty(managementObject, ResourceLoader.ModuleLoader.DecryptConfigString(30220)) != null
                                        && GetLength(GetManagementProperty(managementObject, ResourceLoader.ModuleLoader.DecryptConfigString(30244)).ToString()) > 0) {
                                        // The accepted value is upper-cased, and every occurrence
                                        // of a configured substring is then removed from it.
                                        text = (string)ToUpperCase(GetManagementProperty(managementObject, ResourceLoader.ModuleLoader.DecryptConfigString(30268)).ToString());
                                        text = (string)ReplaceText(text, ResourceLoader.ModuleLoader.DecryptConfigString(30292), "");
                                    }
                                } catch {
                                }
                            }
                        } finally {
                            // Disposing the enumerator in finally releases the WMI enumeration
                            // even when the loop exits through break or an exception.
                            if (enumerator != null) {
                                DisposeObject(enumerator);
                            }
                        }
                    }
                    // If anything above throws, this assignment is skipped and ValueCache7 keeps
                    // whatever it held before.
                    ValueCache7 = text;
                } catch {
                }
                // The flag is set outside the try, so a failed query is not run again on later
                // calls.
                IsValueCache7Ready = true;
            }
            // Only an exact empty string is matched here. A null ValueCache7, left by an early
            // exception, is returned unchanged.
            if (AreEqual(ValueCache7, string.Empty)) {
                ValueCache7 = "";
            }
            return (string)ValueCache7;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string ReadSecondValue() {
            if (!IsValueCache8Ready) {
                try {
                    // The result is ReadHeader, then a configured string, then ReadFooter. If any
                    // of these throws, ValueCache8 is not assigned.
                    ValueCache8 = ConcatThree(ReadHeader(), ResourceLoader.ModuleLoader.DecryptConfigString(30298), ReadFooter());
                } catch {
                }
                // As in QueryFirstValue, the flag is set even after a failure, so later calls
                // return the stored field without recomputing it.
                IsValueCache8Ready = true;
            }
            if (AreEqual(ValueCache8, string.Empty)) {
                ValueCache8 = "";
            }
            return (string)ValueCache8;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string BuildCompositeKey() {
            if (!IsValueCache9Ready) {
                try {
                    // Five parts are joined in this order: header, a configured string, footer, a
                    // second configured string, and trailer.
                    string[] array = new string[5];
                    array[0] = (string)ReadHeader();
                    array[1] = ResourceLoader.ModuleLoader.DecryptConfigString(30304);
                    array[2] = (string)ReadFooter();
                    array[3] = ResourceLoader.ModuleLoader.DecryptConfigString(30310);
                    array[4] = (string)ReadTrailer();
                    ValueCache9 = JoinStrings(array);
                } catch {
                }
                // A failure in any of the three reads or in the join leaves ValueCache9 unchanged,
                // and the flag still stops a retry.
                IsValueCache9Ready = true;
            }
            if (AreEqual(ValueCache9, string.Empty)) {
                ValueCache9 = "";
            }
            return (string)ValueCache9;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string ReadLazyValue() {
            // There is no catch here. If LoadPrimary throws, the flag stays false and the next
            // call tries again.
            if (!IsValueCache10Ready) {
                ValueCache10 = LoadPrimary();
                IsValueCache10Ready = true;
            }
            return (string)ValueCache10;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string QueryWmiPropertyValue() {
            string result;
            // Any exception while creating the class or enumerating its instances is caught by the
            // outer catch, which returns an empty string.
            try {
                string text = string.Empty;
                ManagementClass managementClass = new ManagementClass(ResourceLoader.ModuleLoader.DecryptConfigString(30316));
                ManagementObjectCollection instances = (ManagementObjectCollection)GetManagementInstances(managementClass);
                ManagementObjectCollection.ManagementObjectEnumerator enumerator = (ManagementObjectCollection.ManagementObjectEnumerator)GetCollectionEnumerator(instances);
                try {
                    while (MoveNextObject(enumerator)) {
                        ManagementObject managementObject = (ManagementObject)GetCurrentObject(enumerator);
                        try {
                            // Property 30350 must exist and property 30368 must have a non-null
                            // value before 30386 is read. An exception on a single instance is
                            // swallowed and only skips that instance.
                            if (GetPropertyData(GetObjectProperties(managementObject), ResourceLoader.ModuleLoader.DecryptConfigString(30350)) != null
                                && GetPropertyValue(GetPropertyData(GetObjectProperties(managementObject), ResourceLoader.ModuleLoader.DecryptConfigString(30368))) != null
                                && AreEqual(text, string.Empty)) {
                                text = GetPropertyValue(GetPropertyData(GetObjectProperties(managementObject), ResourceLoader.ModuleLoader.DecryptConfigString(30386))).ToString();
                                // A value whose string is empty does not end the loop. It is reset
                                // so that a later instance can still supply one.
                                if (GetLength(text) != 0) {
                                    break;
                                }
                                text = string.Empty;
                            }
                        } catch {
                        }
                    }
                } finally {
                    // The enumerator is disposed whether the loop ends by break, by running out of
                    // instances or by an exception.
                    if (enumerator != null) {
                        DisposeObject(enumerator);
                    }
                }
                if (AreEqual(text, string.Empty)) {
                    text = "";
                }
                result = text;
            } catch {
                result = "";
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string ReadCachedText() {
            if (!IsValueCache11Ready) {
                // Like ReadLazyValue, this method caches LoadSecondary's result only when the call
                // returns normally.
                ValueCache11 = LoadSecondary();
                IsValueCache11Ready = true;
            }
            return (string)ValueCache11;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string QueryWmiFallbackValue() {
            string result;
            try {
                string text = string.Empty;
                // Same pattern as QueryWmiPropertyValue, with its own class and property ids.
                // Nothing is cached, so each call queries WMI again.
                ManagementClass managementClass = new ManagementClass(ResourceLoader.ModuleLoader.DecryptConfigString(30404));
                ManagementObjectCollection instances = (ManagementObjectCollection)GetManagementInstances(managementClass);
                ManagementObjectCollection.ManagementObjectEnumerator enumerator = (ManagementObjectCollection.ManagementObjectEnumerator)GetCollectionEnumerator(instances);
                try {
                    while (MoveNextObject(enumerator)) {
                        ManagementObject managementObject = (ManagementObject)GetCurrentObject(enumerator);
                        try {
                            // The empty-text test comes first, so the property lookups are skipped
                            // once a value has been found.
                            if (AreEqual(text, string.Empty)
                                && GetPropertyData(GetObjectProperties(managementObject), ResourceLoader.ModuleLoader.DecryptConfigString(30438)) != null
                                && GetPropertyValue(GetPropertyData(GetObjectProperties(managementObject), ResourceLoader.ModuleLoader.DecryptConfigString(30466))) != null) {
                                text = GetPropertyValue(GetPropertyData(GetObjectProperties(managementObject), ResourceLoader.ModuleLoader.DecryptConfigString(30494))).ToString();
                                if (GetLength(text) != 0) {
                                    break;
                                }
                                text = string.Empty;
                            }
                        } catch {
                        }
                    }
                } finally {
                    if (enumerator != null) {
                        DisposeObject(enumerator);
                    }
                }
                // The result is either the first non-empty value found, or an empty string when no
                // instance had one.
                if (AreEqual(text, string.Empty)) {
                    text = "";
                }
                result = text;
            } catch {
                result = "";
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string ReadCachedIdentifier() {
            if (!IsValueCache12Ready) {
                // If LoadTertiary throws, the flag is left unset and the exception reaches the
                // caller.
                ValueCache12 = LoadTertiary();
                IsValueCache12Ready = true;
            }
            return (string)ValueCache12;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string QueryWmiAlternateValue() {
            string result;
            try {
                string text = string.Empty;
                // Follows the same flow as QueryWmiFallbackValue, using class id 30522 and
                // property ids 30556, 30584 and 30612.
                ManagementClass managementClass = new ManagementClass(ResourceLoader.ModuleLoader.DecryptConfigString(30522));
                ManagementObjectCollection instances = (ManagementObjectCollection)GetManagementInstances(managementClass);
                ManagementObjectCollection.ManagementObjectEnumerator enumerator = (ManagementObjectCollection.ManagementObjectEnumerator)GetCollectionEnumerator(instances);
                try {
                    while (MoveNextObject(enumerator)) {
                        ManagementObject managementObject = (ManagementObject)GetCurrentObject(enumerator);
                        try {
                            if (AreEqual(text, string.Empty)
                                && GetPropertyData(GetObjectProperties(managementObject), ResourceLoader.ModuleLoader.DecryptConfigString(30556)) != null
                                && GetPropertyValue(GetPropertyData(GetObjectProperties(managementObject), ResourceLoader.ModuleLoader.DecryptConfigString(30584))) != null) {
                                text = GetPropertyValue(GetPropertyData(GetObjectProperties(managementObject), ResourceLoader.ModuleLoader.DecryptConfigString(30612))).ToString();
                                // For example, if the first instance's value is empty and the
                                // second's is non-empty, the second instance's value is returned.
                                if (GetLength(text) != 0) {
                                    break;
                                }
                                text = string.Empty;
                            }
                        } catch {
                        }
                    }
                } finally {
                    if (enumerator != null) {
                        DisposeObject(enumerator);
                    }
                }
                if (AreEqual(text, string.Empty)) {
                    text = "";
                }
                result = text;
            } catch {
                // A failure here, such as a class that cannot be enumerated, is reported to the
                // caller only as an empty string.
                result = "";
            }
            return result;
        }
    }
}
