/*
 * Writes command-level decoration details and selects properties for one command type T. One
 * instance serves as both the detail writer and the property writer, because Details and
 * Properties both return this, so calls can switch between the two without new objects. Detail
 * overloads write into the command decoration by reflection. Property hands off to a
 * CommandPropertyDetailsWriter, and Exclude removes a property from the decoration.
 */
using System;
using System.Drawing;
using System.Linq.Expressions;
using System.Reflection;
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Common.Schema.Decoration;

namespace Solrovia.Unison.Common.Schema.ManualWriter
{
    internal class CommandSchemaWriter<T> : ICommandDetailSchemaWriter<T>, ICommandPropertyWriter<T>
    {
        private readonly CommandDecoration<T> _decoration;

        internal CommandSchemaWriter(CommandDecoration<T> commandDecoration)
        {
            _decoration = commandDecoration;
        }

        public ICommandDetailSchemaWriter<T> Details => this;

        public ICommandPropertyWriter<T> Properties => this;

        public ICommandDetailSchemaWriter<T> Detail(Expression<Func<ICommandDecoration, int>> prop, int value)
        {
            SetupDetailsProperty(PropertyHelper.FindProperty(prop), value);
            return this;
        }

        /// <summary>
        /// The nullable overload lets a caller store null into an int? property.
        /// </summary>
        public ICommandDetailSchemaWriter<T> Detail(Expression<Func<ICommandDecoration, int?>> prop, int? value)
        {
            SetupDetailsProperty(PropertyHelper.FindProperty(prop), value);
            return this;
        }

        public ICommandDetailSchemaWriter<T> Detail(Expression<Func<ICommandDecoration, TimeSpan>> prop, TimeSpan value)
        {
            SetupDetailsProperty(PropertyHelper.FindProperty(prop), value);
            return this;
        }

        public ICommandDetailSchemaWriter<T> Detail(Expression<Func<ICommandDecoration, string>> prop, string value)
        {
            SetupDetailsProperty(PropertyHelper.FindProperty(prop), value);
            return this;
        }

        public ICommandDetailSchemaWriter<T> Detail(Expression<Func<ICommandDecoration, MethodFlags>> prop, MethodFlags value)
        {
            SetupDetailsProperty(PropertyHelper.FindProperty(prop), value);
            return this;
        }

        public ICommandDetailSchemaWriter<T> Detail(Expression<Func<ICommandDecoration, Type>> prop, Type value)
        {
            SetupDetailsProperty(PropertyHelper.FindProperty(prop), value);
            return this;
        }

        public ICommandDetailSchemaWriter<T> Detail(Expression<Func<ICommandDecoration, Bitmap>> prop, Bitmap value)
        {
            SetupDetailsProperty(PropertyHelper.FindProperty(prop), value);
            return this;
        }

        private void SetupDetailsProperty(PropertyInfo pInfo, object value)
        {
            // Writes onto the object that _decoration.Decoration returns. A property without a
            // setter, or a value of the wrong type, makes SetValue throw.
            pInfo.SetValue(_decoration.Decoration, value);
        }

        public ICommandPropertyDetailsWriter<T> Property(Expression<Func<T, object>> property)
        {
            // Each call builds a new details writer over the repository that _decoration.Property
            // returns. It passes this as host, so the chain can come back here.
            return new CommandPropertyDetailsWriter<T>(_decoration.Property(property), this);
        }

        public ICommandPropertyWriter<T> Exclude(Expression<Func<T, object>> property)
        {
            _decoration.RemoveProperty(property);
            return this;
        }
    }
}
