/*
 * Base for creators that turn stored values into objects of resolver-registered types. It
 * activates a type by key and fills that type's plain parameter properties from serialised values.
 * Properties that carry relation, schedule or card-profile data are skipped here and left to
 * derived classes. Each property is handled in its own try block, so one bad value only skips that
 * property.
 */
using Solrovia.Unison.Common.Schema;
using Solrovia.Unison.Common.Logger;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Solrovia.Unison.Driver.Loading
{
    internal class UnisonTypeCreator
    {
        #region UnisonTypeCreator.PropertyValue

        protected class PropertyValue
        {
            public int ParamDescKey { get; set; }
            public string SerializedValue { get; set; }
        }

        #endregion

        protected readonly ILogChannel DriverLogChannel;

        protected IUnisonTypeResolver Resolver { get; private set; }

        public UnisonTypeCreator(IUnisonTypeResolver resolver, IDriverLogger logger)
        {
            Resolver = resolver;
            DriverLogChannel = logger.GetChannel("Driver.Loading");
        }

        /// <summary>
        /// Returns null for a key the resolver does not map to a type. Otherwise it returns a new
        /// instance built with the type's parameterless constructor.
        /// </summary>
        protected object ActivateInstance(int typeKey)
        {
            var type = Resolver.ResolveTypeFromKey(typeKey);
            if (type == null)
            {
                return null;
            }
            return Activator.CreateInstance(type);
        }

        protected void PopulateParameters(object instance, List<PropertyValue> values)
        {
            var propertyTypeIds = Resolver.PropertyDescriptionKeysForType(instance.GetType());
            foreach (var nextKey in propertyTypeIds)
            {
                var property = Resolver.ResolvePropertyInfoFromKey(nextKey);
                if (Resolver.PropertyRelationData(property) == null &&
                    Resolver.PropertyScheduleData(property) == null &&
                    Resolver.PropertyCardProfileData(property) == null)
                {
                    try
                    {
                        // A supplied value wins over the resolver's default. When both are null,
                        // the property keeps whatever the constructor set.
                        var passedInValue = values.FirstOrDefault(d => d.ParamDescKey == nextKey);
                        object value = passedInValue != null ? passedInValue.SerializedValue : Resolver.ResolvePropertyDefaultFromKey(nextKey);
                        if (value == null)
                        {
                            continue;
                        }
                        // Only strings bound for non-string properties are deserialised. A string
                        // property takes the text as it is.
                        if (value is string && property.PropertyType != typeof(string))
                        {
                            var deserializer = Resolver.ResolvePropertyDeserialiserFromKey(nextKey);
                            if (deserializer == null)
                            {
                                var warning = "Could not locate Deserialiser for Property <" + property.Name + "> (type: " + property.PropertyType.Name + ")";
                                DriverLogChannel.Warning(warning);
                                continue;
                            }
                            value = deserializer((string)value);
                        }
                        // Enum.ToObject converts the integral result into the property's enum
                        // type.
                        if (property.PropertyType.IsEnum)
                        {
                            value = Enum.ToObject(property.PropertyType, value);
                        }

                        // Integer results are narrowed for byte properties. A value above 255
                        // makes Convert.ToByte throw, and the catch then skips the property.
                        if (property.PropertyType == typeof(byte) && value.GetType() == typeof(int))
                        {
                            value = Convert.ToByte(value);
                        }

                        property.SetValue(instance, value);
                    }
                    catch (Exception e)
                    {
                        var error = "Could not initialise Property <" + property.Name + "> - skipping";
                        DriverLogChannel.Warning(error, e);
                    }
                }
            }
        }

    }
}
