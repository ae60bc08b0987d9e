using System;
using System.Linq;
using System.Reflection;
using System.Linq.Expressions;
using Solrovia.Unison.Common.Schema.Decoration;
using Solrovia.Unison.Common.Decorations;

namespace Solrovia.Unison.Common.Schema
{
    /// <summary>
    /// Represents a driver bindn
    /// </summary>
    public class DriverSchema
    {
        #region [ member variables ]

        private readonly Guid _id;
        private readonly String _name;

        private readonly TypeDecorationRepository<NodeTypeDecoration> _nodeTypeRepo;
        private readonly TypeDecorationRepository<CommandDecoration> _commandTypeRepo;
        private readonly TypeDecorationRepository<MacroDecoration> _macroTypeRepo;
        private readonly CommandLinkRepository _commandLinkRepo;
        private readonly StatusRepository _statusRepo;

        private readonly StatusLinkRepository _statusLinkRepo;
        private readonly ScheduleRepository _scheduleRepo;
        private readonly UserDataFieldRepository _userDataFieldRepo;
        #endregion
        #region [ properties ]

        /// <summary>
        /// Gets the unique identifier of the driver
        /// </summary>
        public Guid Id { get { return _id; } }

        /// <summary>
        /// Gets the user friendly name of the driver
        /// </summary>
        public String Name { get { return _name; } }

        /// <summary>
        /// Gets the <see cref="TypeDecorationRepository{TypeDecoration}"/> containing all of the node type information
        /// </summary>
        public TypeDecorationRepository<NodeTypeDecoration> NodeTypeRepository { get { return _nodeTypeRepo; } }

        /// <summary>
        /// Gets the <see cref="TypeDecorationRepository{TypeDecoration}"/> containing all of the command information
        /// </summary>
        public TypeDecorationRepository<CommandDecoration> CommandRepository { get { return _commandTypeRepo; } }

        /// <summary>
        /// Gets the <see cref="TypeDecorationRepository{TypeDecoration}"/> containing all of the macro type information
        /// </summary>
        public TypeDecorationRepository<MacroDecoration> MacroRepository { get { return _macroTypeRepo; } }

        /// <summary>
        /// Gets the <see cref="StatusRepository"/> containing all of the status information
        /// </summary>
        public StatusRepository StatusRepository { get { return _statusRepo; } }

        /// <summary>
        /// Returns the schedule repository created with the schema.
        /// </summary>
        public  ScheduleRepository ScheduleRepository { get { return _scheduleRepo; } }


        /// <summary>
        /// Gets the <see cref="CommandLinkRepository"/> containing all of the command link information
        /// </summary>
        public CommandLinkRepository CommandLinkRepository { get { return _commandLinkRepo; } }

        /// <summary>
        /// Gets the <see cref="StatusLinkRepository"/> containing all of the status link information
        /// </summary>
        public StatusLinkRepository StatusLinkRepository { get { return _statusLinkRepo; } }

        /// <summary>
        /// Returns the user data field repository created with the schema.
        /// </summary>
        public UserDataFieldRepository UserDataFieldRepository { get { return _userDataFieldRepo; } }

        #endregion

        #region [ constructors ]

        /// <summary>
        /// Initializes a new instance of <see cref="DriverSchema"/>
        /// </summary>
        /// <param name="id">Unique identifier for the driver</param>
        /// <param name="name">User friendly name of the driver</param>
        public DriverSchema(Guid id, String name)
        {
            // Every repository is created empty here and the fields are readonly, so the
            // repository properties never return null.
            _id = id;
            _name = name;

            _nodeTypeRepo = new TypeDecorationRepository<NodeTypeDecoration>();
            _commandTypeRepo = new TypeDecorationRepository<CommandDecoration>();
            _macroTypeRepo = new TypeDecorationRepository<MacroDecoration>();
            _commandLinkRepo = new CommandLinkRepository();
            _statusRepo = new StatusRepository();
            _statusLinkRepo = new StatusLinkRepository();
            _scheduleRepo = new ScheduleRepository();
            _userDataFieldRepo = new UserDataFieldRepository();
        }

        #endregion

        /// <summary>
        /// Gets the node type ID for the <see cref="TNodeType"/>
        /// </summary>
        /// <typeparam name="TNodeType">Node type to retrieve</typeparam>
        /// <returns>The node type ID or null if the node type cannot be found</returns>
        public Int32? GetNodeTypeId<TNodeType>()
        {
            // Null is returned when TNodeType has no node type decoration.
            var typeDecoration = NodeTypeRepository.GetDecoration<TNodeType, NodeTypeDecoration>();
            if (typeDecoration != null)
                return typeDecoration.Decoration.NodeTypeId;

            return null;
        }

        /// <summary>
        /// Gets the node type ID for the node type in runtime
        /// </summary>
        /// <param name="nodeType">Type of node</param>
        /// <returns>The node type ID or null if the node type cannot be found</returns>
        public Int32? GetNodeTypeId(Type nodeType)
        {
            // Only the first decoration for the type is used; an empty sequence gives null.
            foreach (var decoration in this.NodeTypeRepository.GetDecorationsForType(nodeType))
            {
                    return (decoration.Decoration as NodeTypeDecoration).NodeTypeId;
            }
            return null;
        }

        public PropertyInfo GetPropertyInfo<TNodeType>(Expression<Func<TNodeType, Object>> prop)
        {
            // The 'as' cast gives null when the stored decoration is not the generic form for
            // TNodeType, and the method then returns null instead of throwing.
            var typeDecoration = NodeTypeRepository.GetDecoration<TNodeType, NodeTypeDecoration>() as NodeTypeDecoration<TNodeType>;
            if (typeDecoration != null)
            {
                return typeDecoration.Property(prop).MainDecoration.Property;
            }
            return null;
        }

        public Int32? GetPropertyId<TNodeType>(Expression<Func<TNodeType, Object>> prop)
        {
            var typeDecoration = NodeTypeRepository.GetDecoration<TNodeType, NodeTypeDecoration>() as NodeTypeDecoration<TNodeType>;
            if (typeDecoration != null)
            {
                return typeDecoration.Property(prop).MainDecoration.PropertyId;
            }

            return null;
        }

        public Int32? GetCommandId(Type commandType)
        {
            // Only the first decoration for the type counts, and no decoration gives null.
            var decoration = this.CommandRepository.GetDecorationsForType(commandType).FirstOrDefault();
            if (decoration == null)
                return null;

            CommandDecoration commandDecoration = decoration.Decoration as CommandDecoration;
            // A decoration of another kind also gives null rather than an exception.
            if (commandDecoration == null)
                return null;

            return commandDecoration.CommandId;
        }

        /// <summary>
        /// Gets the command ID for the <see cref="TCommand"/>
        /// </summary>
        /// <typeparam name="TCommand">Command type to retrieve</typeparam>
        /// <returns>Command ID or null if the command type cannot be found</returns>
        public Int32? GetCommandId<TCommand>()
        {
            // Shares the lookup and null rules of the Type overload.
            return GetCommandId(typeof(TCommand));
        }

        /// <summary>
        /// Gets the command property ID for the specified property of a command type
        /// </summary>
        /// <typeparam name="TCommand">The type of command that contains the property</typeparam>
        /// <param name="prop">An expression resolving to a property on the type of command whose ID is to be retrieved</param>
        /// <returns>
        /// Returns the property ID or null if the requested property cannot be resolved.
        /// </returns>
        /// <example>
        /// int? id = schema.GetCommandPropertyId{MyCustomCommand}(c=>c.Property1);
        /// </example>
        public Int32? GetCommandPropertyId<TCommand>(Expression<Func<TCommand, Object>> prop)
        {
            // As with node types, a decoration that is not CommandDecoration<TCommand> gives null.
            var commandDecoration = CommandRepository.GetDecoration<TCommand, CommandDecoration>() as CommandDecoration<TCommand>;
            if (commandDecoration != null)
            {
                return commandDecoration.Property(prop).MainDecoration.PropertyId;
            }

            return null;
        }

    }
}
