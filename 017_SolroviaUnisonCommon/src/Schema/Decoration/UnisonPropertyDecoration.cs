/*
 * Describes a stored property: its id, name, default value and the string converters used for it.
 * SetPropertyType binds the reflected property, picks converters from
 * UnisonDefaultStringSerialiser and resets the default. It must run before Property, Serialize or
 * Deserialize are used.
 */
using System;
using System.Reflection;
using Solrovia.Unison.Abstractions.Enums;

namespace Solrovia.Unison.Common.Schema.Decoration
{
    public class UnisonPropertyDecoration : IUnisonPropertyDecoration
    {
        private PropertyInfo _theProperty;

        public PropertyInfo Property
        {
            get { return _theProperty; }
        }
        
        public int PropertyId { get; set; }
        
        public string Name { get; set; }
        
        public object DefaultValue { get; set; }
        
        public PropertySerializer Serialize { get; set; }
        
        public PropertyDeserializer Deserialize { get; set; }

        public ParamDescType? DataType { get; set; }
        
        public void SetPropertyType(PropertyInfo associatedProperty)
        {
            _theProperty = associatedProperty;
            Serialize = UnisonDefaultStringSerialiser.GetSerialiser(associatedProperty.PropertyType);
            Deserialize = UnisonDefaultStringSerialiser.GetDeserialiser(associatedProperty.PropertyType);
            var propertyType = _theProperty.PropertyType;
            // Non-nullable value types get their zero value in serialised form, so bool gives "0".
            // Reference and nullable types get an empty string, so DefaultValue always holds text
            // after this call.
            if (propertyType.IsValueType && Nullable.GetUnderlyingType(propertyType) == null)
            {
                DefaultValue = Serialize(Activator.CreateInstance(propertyType));
            }
            else
            {
                DefaultValue = string.Empty;
            }
        }
    }
}
