namespace Solrovia.Unison.Driver.Core
{
    /// <summary>
    /// Tools for serializing and deserializing objects to and from strings.
    /// </summary>
    internal static class SerializationTools
    {
        /// <summary>
        /// Deserializes a string to an object
        /// </summary>
        public static T DeserializeString<T>(this string strData)
        {
            // Passes straight through to the WELNETEC.Support implementation.
            return global::WELNETEC.Support.SerializationTools.DeserializeString<T>(strData);
        }

        /// <summary>
        /// Serializes an object to a string
        /// </summary>
        public static string SerializeObject<T>(this T pObject)
        {
            return global::WELNETEC.Support.SerializationTools.SerializeObject<T>(pObject);
        }
    }
}
