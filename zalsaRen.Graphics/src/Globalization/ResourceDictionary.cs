/*
 * Turns the public fields of any object into a string table with lowercase keys, read through an
 * indexer that ignores case. The constructor only keeps the object, and Load must run before any
 * lookup. The indexer never throws: a missing key returns a message naming the key and the display
 * culture.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace zalsaRen.Graphics.Globalization
{
    /// <summary>
    /// Represents a dictionary of current locale
    /// </summary>
    public class ResourceDictionary
    {
        public Dictionary<string, string> resourceDictionary = new Dictionary<string, string>();
        private object storage;
        public ResourceDictionary(object backendStorage)
        {
            storage = backendStorage;
        }

        public void Load()
        {
            var fields = storage.GetType().GetFields();
            foreach (FieldInfo field in fields)
            {
                // Keys are lowercased, so two fields differing only in case, or a second call to
                // Load, make Add throw. A field holding null throws at ToString.
                resourceDictionary.Add(field.Name.ToLowerInvariant(), field.GetValue(storage).ToString());
            }
        }

        /// <summary>
        /// Gets resource dictionary items.
        /// </summary>
        public string this[string propertyName]
        {
            get
            {
                try
                {
                    propertyName = propertyName.ToLowerInvariant();
                    return resourceDictionary[propertyName];
                }
                catch
                {
                    return
                        string.Format(
                            "Losing {0} for culture {1}",
                            propertyName,
                            Shell.Environment.SettingFile.DisplayCulture);
                }
            }
        }
    }
}
