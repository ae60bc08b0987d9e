namespace Solrovia.Unison.Common.Schema.ManualWriter
{
    using Solrovia.Unison.Abstractions.Enums;
    using System;
    using System.Drawing;
    using System.Linq.Expressions;
    using DECO = Solrovia.Unison.Common.Decorations;

    /// <summary>
    /// Abstract base class for Commands raw UIM CommandDetails,
    /// Defines all the detail valid for the UIM UIMCommandDetails table and various helpers
    /// <typeparam name="T">the command class implementing IMethod\</typeparam>
    /// </summary>
    public interface ICommandDetailSchemaWriter<T> : ICommandSchemaWriter<T>
    {
        /// <summary>
        /// Generic Detail setter used to configure the command
        /// </summary>
        /// <param name="prop">The prop.</param>
        /// <param name="value">The value.</param>
        ICommandDetailSchemaWriter<T> Detail(Expression<Func<ICommandDecoration, int>> prop, int value);

        /// <summary>
        /// Generic Detail setter used to configure the command
        /// </summary>
        /// <param name="prop">The prop.</param>
        /// <param name="value">The value.</param>
        ICommandDetailSchemaWriter<T> Detail(Expression<Func<ICommandDecoration, int?>> prop, int? value);

        /// <summary>
        /// Generic Detail setter used to configure the command
        /// </summary>
        /// <param name="prop">The prop.</param>
        /// <param name="value">The value.</param>
        ICommandDetailSchemaWriter<T> Detail(Expression<Func<ICommandDecoration, TimeSpan>> prop, TimeSpan value);

        /// <summary>
        /// Generic Detail setter used to configure the command
        /// </summary>
        /// <param name="prop">The prop.</param>
        /// <param name="value">The value.</param>
        ICommandDetailSchemaWriter<T> Detail(Expression<Func<ICommandDecoration, string>> prop, string value);

        /// <summary>
        /// Generic Detail setter used to configure the command
        /// </summary>
        /// <param name="prop">The prop.</param>
        /// <param name="value">The value.</param>
        ICommandDetailSchemaWriter<T> Detail(Expression<Func<ICommandDecoration, MethodFlags>> prop,MethodFlags value);

        /// <summary>
        /// Generic Detail setter used to configure the command
        /// </summary>
        /// <param name="prop">The prop.</param>
        /// <param name="value">The value.</param>
        ICommandDetailSchemaWriter<T> Detail(Expression<Func<ICommandDecoration, Type>> prop, Type value);

        /// <summary>
        /// Generic Detail setter used to configure the command
        /// </summary>
        /// <param name="prop">The prop.</param>
        /// <param name="value">The value.</param>
        ICommandDetailSchemaWriter<T> Detail(Expression<Func<ICommandDecoration, Bitmap>> prop, Bitmap value);
    }

    /// <summary>
    /// Interface ICommandPropertySchemaWriter
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface ICommandPropertyWriter<T> : ICommandSchemaWriter<T>
    {
        /// <summary>
        /// Selects the specified property.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <returns></returns>
        ICommandPropertyDetailsWriter<T> Property(Expression<Func<T, object>> property);

        /// <summary>
        /// Excludes the specified property.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <returns>ICommandPropertyWriter.</returns>
        ICommandPropertyWriter<T> Exclude(Expression<Func<T, object>> property);
    }

    /// <summary>
    /// Interface ICommandPropertyDetailsWriter
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface ICommandPropertyDetailsWriter<T> : ICommandPropertyWriter<T>, ICommandSchemaWriter<T>
    {
        /// <summary>
        /// Generic Property Detail setter used to configure the command
        /// </summary>
        /// <param name="prop"></param>
        /// <param name="value"></param>
        ICommandPropertyDetailsWriter<T> Detail(Expression<Func<IUnisonPropertyDecoration, string>> prop, string value);
        /// <summary>
        /// Each overload pairs a property selector with a value of the same type, so mismatches
        /// fail at compile time.
        /// </summary>
        ICommandPropertyDetailsWriter<T> Detail(Expression<Func<IUnisonPropertyDecoration, int>> prop, int value);
        /// <summary>
        /// Serializer and Deserializer should be set together so values round trip.
        /// </summary>
        ICommandPropertyDetailsWriter<T> Detail(Expression<Func<IUnisonPropertyDecoration, PropertySerializer>> prop, PropertySerializer value);
        ICommandPropertyDetailsWriter<T> Detail(Expression<Func<IUnisonPropertyDecoration, PropertyDeserializer>> prop, PropertyDeserializer value);
        /// <summary>
        /// The object overload is the catch-all; a value that does not fit the selected property is
        /// accepted at compile time.
        /// </summary>
        ICommandPropertyDetailsWriter<T> Detail(Expression<Func<IUnisonPropertyDecoration, object>> prop, object value);
    }

    /// <summary>
    /// Root of the command writer; Details and Properties can be reached from every derived writer,
    /// allowing chaining in any order.
    /// </summary>
    public interface ICommandSchemaWriter<T>
    {
        /// <summary>
        /// Detail setters for the command itself.
        /// </summary>
        ICommandDetailSchemaWriter<T> Details { get; }
        /// <summary>
        /// Per-property setup, including Exclude; commands are registered with
        /// autoRegisterProperties defaulting to true.
        /// </summary>
        ICommandPropertyWriter<T> Properties { get; }
    }
}
