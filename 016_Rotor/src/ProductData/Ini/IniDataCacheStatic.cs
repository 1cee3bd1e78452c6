using System;
using System.Collections.Generic;
using System.IO;
using Rotor.Definitions;

namespace Rotor.ProductData.Ini
{
    /// <summary>
    /// Chaching
    /// </summary>
    /// <remarks>Idea: Manages caching of Ini-Files</remarks>
    /// <seealso cref="07.09.2020">Implemented</seealso>
    public static class IniDataCacheStatic
    {
        /// <summary>
        /// The cache has no eviction; LastAccess is only stamped on each entry.
        /// </summary>
        private static Dictionary<string, IniDataCacheElement> Cache = new Dictionary<string, IniDataCacheElement>();
        private static object cacheLock = new Object();


        /// <summary>
        /// Gets the specified file name
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <returns></returns>
        /// <remarks>Idea: Caches the Ini.-File</remarks>
        /// <seealso cref="07.09.2020">Implemented</seealso>
        public static IniDataCacheElement Get(string fileName)
        {
            // This check takes the lock only briefly for the lookup; the lock is held for creation
            // only when the key is missing.
            IniDataCacheElement cached;
            lock (cacheLock)
            {
                Cache.TryGetValue(fileName, out cached);
            }
            if (cached != null)
            {
                var h = cached;
                h.LastAccess = DateTime.Now;
                return h;
            }
            else
            {
                lock (cacheLock)
                {
                    // The check is repeated under the lock so that two threads missing at the same
                    // time do not both create and add the same entry, which would make Add throw.
                    if (Cache.ContainsKey(fileName))
                    {
                        var h = Cache[fileName];
                        h.LastAccess = DateTime.Now;
                        return h;
                    }
                    else
                    {
                        // The element is built while the lock is held, so a slow load blocks other
                        // first-time lookups for any file.
                        var ret = new IniDataCacheElement(fileName);
                        ret.LastAccess= DateTime.Now;
                        Cache.Add(fileName, ret);
                        return Cache[fileName];
                    }
                }
            }
        }
    }
}
