using System;

namespace WELNETEC.Support
{
    /// <summary>
    /// Represents a global setting
    /// </summary>
    [Serializable]
    public class GlobalProperty
    {
        /// <summary>
        /// Create a new global property
        /// </summary>
        public GlobalProperty(string strKey, object Val)
        {
            // Value may be any object; for binary serialization to succeed it must itself be
            // serializable.
            Key = strKey;
            Value = Val;
        }

        /// <summary>
        /// Create a new global property
        /// </summary>
        public GlobalProperty()
        {
            // The parameterless constructor leaves Value null and Key empty rather than null, so
            // ToString always prints a key part.
            Key = string.Empty;
        }

        /// <summary>
        /// The property's Key
        /// </summary>
        public string Key
        {
            get;
            set;
        }

        private object _value = null;

        /// <summary>
        /// The property's value
        /// </summary>
        public object Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
            }
        }

        public override string ToString()
        {
            // A null Value prints as nothing after the equals sign, for example "Timeout=".
            return string.Format("{0}={1}", Key, Value);
        }
    }
}
