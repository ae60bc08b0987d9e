namespace Solrovia.Unison.Common.Schema
{
    using ProgrammaticWriter;
    using System;
    using System.Reflection;
    using Decorations;
    using Solrovia.Unison.Abstractions.Enums;

    /// <summary>
    /// Programmatic Schema Writer
    /// </summary>
    public interface IDriverSchemaProgrammaticWriter
    {
        /// <summary>
        /// Node Type Writer
        /// </summary>
        /// <param name="nodeType"></param>
        /// <returns></returns>
        INodeTypeSchemaWriter NodeType(Type nodeType);

        /// <summary>
        /// Command Writer
        /// </summary>
        /// <param name="command"></param>
        /// <param name="autoRegisterProperties"></param>
        /// <returns></returns>
        ICommandSchemaWriter Command(Type command, bool autoRegisterProperties = true);

        /// <summary>
        /// Status Writer
        /// </summary>
        /// <returns></returns>
        IStatusSchemaWriter Status(PropertyInfo status);

        /// <summary>
        /// Command -> NodeType Link Writer
        /// </summary>
        /// <param name="node"></param>
        /// <param name="command"></param>
        /// <returns></returns>
        ICommandLinkSchemaWriter NodeCommandLink(Type node, Type command);

        /// <summary>
        /// Status -> NodeType Link Writer
        /// </summary>
        /// <param name="node"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        IStatusLinkSchemaWriter NodeStatusLink(Type node, PropertyInfo status, GlobalAlarmType? alarm = null);

        /// <summary>
        /// Loads the decorations from embedded types in an assembly
        /// </summary>
        /// <param name="assembly"></param>
        void LoadFromAssembly(Assembly assembly);

        /// <summary>
        /// Loads the decorations from an array of types
        /// </summary>
        /// <param name="types"></param>

        void LoadFromTypes(Type[] types);
    }

    
}
