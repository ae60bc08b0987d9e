namespace Solrovia.Unison.Common.Schema.Decoration
{
    public static class UnisonPropertyDecorationDefaultExtensions
    {
        /// <summary>
        /// Returns a serialised version of the default value
        /// </summary>
        public static string SerialisedDefaultValue(this IUnisonPropertyDecoration deco)
        {
            // A string default is treated as already serialised and returned as it is.
            var str = deco.DefaultValue as string;
            if (str == null) str = deco.Serialize(deco.DefaultValue);

            return str;
        }

        /// <summary>
        /// Returns a deserialised version of the default value
        /// </summary>
        public static object DeserialisedDefaultValue(this IUnisonPropertyDecoration deco)
        {
            var defaultValue = deco.DefaultValue;
            // String properties keep a string default as it is; other types go through Deserialize.
            if (defaultValue is string && deco.Property.PropertyType != typeof(string))
                defaultValue = deco.Deserialize(defaultValue as string);

            return defaultValue;
        }
    }
}
