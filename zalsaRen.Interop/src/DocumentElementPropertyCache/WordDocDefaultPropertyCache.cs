/*
 * Keeps a per-document property bag in a weak table keyed by the document object, so the bag is
 * dropped once the document is collected. StoreProperty creates the bag on first use and adds a
 * name only when it is absent, so the first stored value for a name stays. GetProperty returns
 * null when either the document or the name has no entry. One reader-writer lock guards every
 * access to the table and its dictionaries.
 */
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;

namespace zalsaRen.Interop.DocumentElementPropertyCache
{
    /// <summary>
    /// Caches default properties per document, keyed by the WordprocessingDocument instance, so
    /// another instance of the same file gets its own entries. An entry lives only as long as its
    /// document.
    /// </summary>
    static class WordDocDefaultPropertyCache
    {
        /// <summary>
        /// With NoRecursion, a thread that already holds this lock and calls StoreProperty or
        /// GetProperty again gets a LockRecursionException.
        /// </summary>
        static ReaderWriterLockSlim syncGate = new ReaderWriterLockSlim(LockRecursionPolicy.NoRecursion);
        static ConditionalWeakTable<WordprocessingDocument, Dictionary<String, dynamic>> _PropertyCache =
            new ConditionalWeakTable<WordprocessingDocument, Dictionary<string, dynamic>>();
        public static void StoreProperty(DocumentFormat.OpenXml.Packaging.WordprocessingDocument wd, string propertyName, dynamic value)
        {
            syncGate.EnterWriteLock();
            var documentCache = _PropertyCache.GetOrCreateValue(wd);

            if (documentCache.ContainsKey(propertyName) == false)
                documentCache.Add(propertyName, value);
            syncGate.ExitWriteLock();

        }

        public static dynamic GetProperty(WordprocessingDocument wd, string propertyName)
        {
            dynamic ret = null;
            syncGate.EnterReadLock();

            // TryGetValue, unlike GetOrCreateValue, never adds a bag, so a read for an unseen
            // document leaves the table unchanged.
            if (_PropertyCache.TryGetValue(wd, out var documentCache))
            {

                if (documentCache.ContainsKey(propertyName))
                {
                    ret = documentCache[propertyName];
                }
            }
            syncGate.ExitReadLock();
            return ret;
        }



    }
}
