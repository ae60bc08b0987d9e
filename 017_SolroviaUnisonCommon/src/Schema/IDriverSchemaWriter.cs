namespace Solrovia.Unison.Common.Schema
{
    using Solrovia.Unison.Common.Decorations;
    using Solrovia.Unison.Common.Logger;
    using Solrovia.Unison.Common.Macros;
    using Solrovia.Unison.Common.Schema.ManualWriter;
    using System;

    /// <summary>
    /// Interface for adding Description to a Driver
    /// </summary>
    public interface IDriverSchemaWriter
    {
        /// <summary>
        /// Create a Node Type
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        INodeTypeSchemaWriter<T> NodeType<T>();

        /// <summary>
        /// Create a Command
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="autoRegisterProperties">if set to <c>true</c> all concrete properties will be added to the command.</param>
        /// <returns></returns>
        ICommandSchemaWriter<T> Command<T>(bool autoRegisterProperties = true);

        /// <summary>
        /// Register Statuses in a Status Bag for use with Node Type Descriptions
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        IStatusBagSelector<T> Statuses<T>();

        /// <summary>
        /// Register a Schedule Type for use with ScheduleCondition Macro Descriptions
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        IScheduleSchemaWriter Schedule(string name);

        /// <summary>
        /// Register a .Net type as a Schedule type
        /// </summary>
        /// <typeparam name="TScheduleType"></typeparam>
        /// <returns></returns>
        IScheduleSchemaWriter Schedule<TScheduleType>();

        /// <summary>
        /// Registers a macro type that derives from Macro; the returned writer configures it
        /// fluently.
        /// </summary>
        IMacroSchemaWriter Macro<TMacroType>()
            where TMacroType : Macro;

        /// <summary>
        /// Registers a macro without a .Net macro type.
        /// </summary>
        IMacroSchemaWriter Macro();

        /// <summary>
        /// Register UserData
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        IUserDataSelector<T> UserData<T>();

        /// <summary>
        /// Programmatic Schema Builder
        /// </summary>
        IDriverSchemaProgrammaticWriter Programmatic { get; }

        /// <summary>
        /// Kernel Logger
        /// </summary>
        ILogChannel Log { get; }
    }
}
