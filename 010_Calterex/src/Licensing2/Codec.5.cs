/*
 * Collects machine-specific strings from Windows Management Instrumentation (WMI), each from a
 * class and property whose names come from ModuleLoader.DecryptConfigString. Every method runs its
 * query at most once and keeps the result in a pair of shared static fields, a ready flag and a
 * cached value, so later calls return the stored string without touching WMI again. Each query
 * walks the class instances and stops at the first one that yields a usable non-empty value.
 * Failures are swallowed, so callers get a string, not an exception.
 */
namespace Licensing2
{
    using System;
    using System.Management;
    using System.Runtime.CompilerServices;
    using ResourceLoader;

    internal sealed partial class Codec
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetDevicePathTail()
        {
            // Once the flag is set, the cache is returned even if it is empty, so a failed lookup
            // is never retried.
            if (IsValueCache2Ready)
            {
                return (string) ValueCache2;
            }

            // The flag is set before the query runs, so an exception further down still marks the
            // cache ready and the outer catch leaves an empty string in it.
            IsValueCache2Ready = true;

            try
            {
                string text2 = string.Empty;
                ManagementClass class2 = new ManagementClass(ModuleLoader.DecryptConfigString(29502));
                ManagementObjectCollection objects1 = class2.GetInstances();
                using (ManagementObjectCollection.ManagementObjectEnumerator enumerator = objects1.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        ManagementObject obj2 = (ManagementObject) enumerator.Current;
                        try
                        {
                            // A candidate is kept only while text2 is empty; a usable value breaks
                            // out of the loop, and a rejected one is reset below so the next
                            // instance is tried.
                            if (text2 == string.Empty)
                            {
                                if (obj2.Properties[ModuleLoader.DecryptConfigString(29536)] == null)
                                {
                                    continue;
                                }

                                if (obj2.Properties[ModuleLoader.DecryptConfigString(29562)].Value == null)
                                {
                                    continue;
                                }

                                text2 = obj2.Properties[ModuleLoader.DecryptConfigString(29588)].Value.ToString();
                                // A candidate containing the configured marker text is dropped,
                                // and the loop moves on to the next instance.
                                if ((text2.Length > 0) && (text2.IndexOf(ModuleLoader.DecryptConfigString(29614)) >= 0))
                                {
                                    text2 = "";
                                }

                                // Both property checks guard the comparisons below, which drop the
                                // candidate when either property holds its configured value. A
                                // null Value on any lookup throws, the empty catch swallows it,
                                // and that instance is skipped.
                                if ((obj2.Properties[ModuleLoader.DecryptConfigString(29632)] != null) && (obj2.Properties[ModuleLoader.DecryptConfigString(29662)].Value != null))
                                {
                                    if (obj2.Properties[ModuleLoader.DecryptConfigString(29692)].Value.ToString() == ModuleLoader.DecryptConfigString(29722))
                                    {
                                        text2 = "";
                                    }

                                    if (obj2.Properties[ModuleLoader.DecryptConfigString(29732)].Value.ToString() == ModuleLoader.DecryptConfigString(29762))
                                    {
                                        text2 = "";
                                    }
                                }

                                if (text2.Length != 0)
                                {
                                    break;
                                }

                                text2 = string.Empty;
                            }
                        }
                        catch
                        {
                        }
                    }
                }

                ValueCache2 = text2;
                // Only the part after the last backslash is cached, so "A\B\C" becomes "C", a
                // value without a backslash stays whole, and a trailing backslash leaves an empty
                // string.
                if (((string) ValueCache2).Length > 0)
                {
                    string[] strArray1 = ((string) ValueCache2).Split(new char[] {
                        '\\'
                    });
                    ValueCache2 = strArray1[strArray1.Length - 1];
                }
            }
            catch
            {
                ValueCache2 = "";
            }

            return (string) ValueCache2;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetCachedValue()
        {
            // Unlike the other caches, this one comes from LoadEnvironment, not from a WMI query.
            if (!IsValueCache3Ready)
            {
                // The flag is set before the call, so LoadEnvironment runs at most once, even if
                // it throws.
                IsValueCache3Ready = true;

                try
                {
                    ValueCache3 = LoadEnvironment();
                }
                catch
                {
                    // If LoadEnvironment throws, a fixed configured string is cached in its place,
                    // so callers still get a value.
                    ValueCache3 = ModuleLoader.DecryptConfigString(29774);
                }
            }

            return (string) ValueCache3;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string ReadFirstPropertyValue()
        {
            if (!IsValueCache4Ready)
            {
                try
                {
                    string text2 = string.Empty;
                    ManagementClass class2 = new ManagementClass(ModuleLoader.DecryptConfigString(29808));
                    ManagementObjectCollection objects1 = class2.GetInstances();
                    using (ManagementObjectCollection.ManagementObjectEnumerator enumerator = objects1.GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            ManagementObject obj2 = (ManagementObject) enumerator.Current;
                            // After a value is found the loop breaks at once, so this skip only
                            // matters if text2 is somehow non-empty when a new instance arrives.
                            if (text2 != string.Empty)
                            {
                                continue;
                            }

                            try
                            {
                                // A null Value makes ToString throw; the inner catch swallows it
                                // and the next instance is tried.
                                text2 = obj2.Properties[ModuleLoader.DecryptConfigString(29842)].Value.ToString();
                                if (text2.Length != 0)
                                {
                                    break;
                                }

                                text2 = string.Empty;
                            }
                            catch
                            {
                            }
                        }
                    }

                    // If the query itself throws, this assignment is skipped and ValueCache4 keeps
                    // whatever it held before, but the flag below is still set, so the query is
                    // not repeated.
                    ValueCache4 = text2;
                }
                catch
                {
                }

                IsValueCache4Ready = true;
            }

            return (string) ValueCache4;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string ReadPropertyCache()
        {
            if (!IsValueCache5Ready)
            {
                // text1 is declared outside the try so that ValueCache5 is assigned even when the
                // query fails, leaving an empty string in that case.
                string text1 = string.Empty;
                try
                {
                    ManagementClass class2 = new ManagementClass(ModuleLoader.DecryptConfigString(29868));
                    ManagementObjectCollection objects1 = class2.GetInstances();
                    using (ManagementObjectCollection.ManagementObjectEnumerator enumerator = objects1.GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            ManagementObject obj2 = (ManagementObject) enumerator.Current;
                            if (text1 != string.Empty)
                            {
                                continue;
                            }

                            try
                            {
                                // As in ReadFirstPropertyValue, a missing or null property throws
                                // here and that instance is skipped.
                                string text2 = obj2.Properties[ModuleLoader.DecryptConfigString(29910)].Value.ToString();
                                text1 = text2;
                                if (text1.Length != 0)
                                {
                                    break;
                                }

                                text1 = string.Empty;
                            }
                            catch
                            {
                            }
                        }
                    }
                }
                catch
                {
                }

                ValueCache5 = text1;
                IsValueCache5Ready = true;
            }

            return (string) ValueCache5;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string ReadNamedValue()
        {
            if (!IsValueCache6Ready)
            {
                try
                {
                    string text2 = string.Empty;
                    ManagementClass class2 = new ManagementClass(ModuleLoader.DecryptConfigString(29938));
                    ManagementObjectCollection objects1 = class2.GetInstances();
                    using (ManagementObjectCollection.ManagementObjectEnumerator enumerator = objects1.GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            ManagementObject obj2 = (ManagementObject) enumerator.Current;
                            // The check comes at the top of the next iteration, so the first
                            // instance that fills text2 wins and the loop exits before reading any
                            // more instances.
                            if (text2 != string.Empty)
                            {
                                break;
                            }

                            try
                            {
                                // An instance counts only if one property exists and another
                                // unboxes to true. A non-bool value makes the cast throw, and the
                                // catch skips that instance.
                                if (obj2[ModuleLoader.DecryptConfigString(30008)] != null)
                                {
                                    if ((bool) obj2[ModuleLoader.DecryptConfigString(30030)] && (obj2[ModuleLoader.DecryptConfigString(30052)] != null))
                                    {
                                        text2 = obj2[ModuleLoader.DecryptConfigString(30076)].ToString();
                                        // The result of ReplaceText is cast back to string; it is
                                        // called with an empty replacement against a configured
                                        // search text.
                                        text2 = (string) ReplaceText(text2, ModuleLoader.DecryptConfigString(30100), "");
                                    }
                                }
                            }
                            catch
                            {
                            }
                        }
                    }

                    // As with ValueCache4, an outer failure skips this assignment, yet the flag
                    // below is still set.
                    ValueCache6 = text2;
                }
                catch
                {
                }

                IsValueCache6Ready = true;
            }

            return (string) ValueCache6;
        }
    }
}
