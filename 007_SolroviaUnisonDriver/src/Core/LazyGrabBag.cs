/*
 * String-keyed object store in which every access goes through one lock and the dictionary is only
 * created on the first non-null write.
 */
using System.Collections.Generic;

namespace Solrovia.Unison.Driver.Core
{
    /// <summary>
    /// This is a class that allows the storage of objects in a directionary. The objects are created
    /// only if it they do not exist.
    /// </summary>
    internal class LazyGrabBag
    {
        #region Fields
        /// <summary>
        /// Guards every read and write of _objects, including its lazy creation.
        /// </summary>
        private object _lockObject = new object();
        private Dictionary<string, object> _objects;

        #endregion

        #region Properties

        public object this[string key]
        {
            get
            {
                lock (_lockObject)
                {
                    // Blank or whitespace keys read as null and are ignored on write.
                    if (string.IsNullOrWhiteSpace(key))
                    {
                        return null;
                    }

                    if (_objects == null)
                    {
                        return null;
                    }

                    // A missing key returns null, the same as a key that was never set, because
                    // null values are never stored.
                    return _objects.TryGetValue(key, out object result) ? result : null;
                }

            }
            set
            {
                lock (_lockObject)
                {

                    if (string.IsNullOrWhiteSpace(key))
                    {
                        return;
                    }

                    // Assigning null removes the key instead of storing null, so null from the
                    // getter always means the key is absent.
                    if (value != null)
                    {
                        if (_objects == null)
                        {
                            _objects = new Dictionary<string, object>();
                        }
                        _objects[key] = value;
                    }
                    else
                    {
                        if (_objects != null && _objects.ContainsKey(key))
                        {
                            _objects.Remove(key);
                        }
                    }
                }

            }
        }

        #endregion
    }
}
