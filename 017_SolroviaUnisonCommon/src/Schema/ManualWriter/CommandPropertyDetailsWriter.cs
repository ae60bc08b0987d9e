/*
 * Sets details on one command property's decoration through a fluent chain. Each Detail overload
 * turns its lambda into a PropertyInfo with PropertyHelper.FindProperty, writes the value by
 * reflection onto the repository's MainDecoration, and returns this. The navigation members
 * forward to the host writer, so a chain can move from this property back to command details or on
 * to another property.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Common.Schema.Decoration;

namespace Solrovia.Unison.Common.Schema.ManualWriter
{
    internal class CommandPropertyDetailsWriter<T> : ICommandPropertyDetailsWriter<T>
    {
        private readonly CommandPropertyDecorationRepository _decorations;
        /// <summary>
        /// Navigation calls go to the writer that created this instance.
        /// </summary>
        private readonly ICommandPropertyWriter<T> _host;

        internal CommandPropertyDetailsWriter(CommandPropertyDecorationRepository decorations, ICommandPropertyWriter<T> host)
        {
            _decorations = decorations;
            _host = host;
        }

        public ICommandDetailSchemaWriter<T> Details => _host.Details;
        public ICommandPropertyWriter<T> Properties => _host.Properties;
        public ICommandPropertyDetailsWriter<T> Property(Expression<Func<T, object>> property) => _host.Property(property);
        public ICommandPropertyWriter<T> Exclude(Expression<Func<T, object>> property) => _host.Exclude(property);

        private void SetupPropertyDetails(PropertyInfo pInfo, object value)
        {
            // PropertyInfo.SetValue throws if the property has no setter or the value does not fit
            // its type. The typed lambdas of the overloads catch most mismatches at compile time,
            // but the object overload leaves them until run time.
            pInfo.SetValue(_decorations.MainDecoration, value);
        }

        public ICommandPropertyDetailsWriter<T> Detail(Expression<Func<IUnisonPropertyDecoration, string>> prop, string value)
        {
            SetupPropertyDetails(PropertyHelper.FindProperty(prop), value);
            return this;
        }

        public ICommandPropertyDetailsWriter<T> Detail(Expression<Func<IUnisonPropertyDecoration, int>> prop, int value)
        {
            SetupPropertyDetails(PropertyHelper.FindProperty(prop), value);
            return this;
        }

        public ICommandPropertyDetailsWriter<T> Detail(Expression<Func<IUnisonPropertyDecoration, PropertySerializer>> prop, PropertySerializer value)
        {
            SetupPropertyDetails(PropertyHelper.FindProperty(prop), value);
            return this;
        }

        public ICommandPropertyDetailsWriter<T> Detail(Expression<Func<IUnisonPropertyDecoration, PropertyDeserializer>> prop, PropertyDeserializer value)
        {
            SetupPropertyDetails(PropertyHelper.FindProperty(prop), value);
            return this;
        }

        public ICommandPropertyDetailsWriter<T> Detail(Expression<Func<IUnisonPropertyDecoration, object>> prop, object value)
        {
            SetupPropertyDetails(PropertyHelper.FindProperty(prop), value);
            return this;
        }
    }
}
