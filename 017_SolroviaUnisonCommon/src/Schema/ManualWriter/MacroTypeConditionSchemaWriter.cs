/*
 * Holds three condition writers for macro schemas. The base class forwards every member of
 * IMacroConditionSchemaWriter to the wrapped data source, so a chain started on a node-type
 * condition can move on to details, actions or other conditions. The two derived writers add
 * status handling: Add<TStatusBag> creates a status field writer over the same data source and
 * decoration. It passes the current writer, so that chain can return.
 */
namespace Solrovia.Unison.Common.Schema.ManualWriter
{
    internal class MacroTypeConditionSchemaWriter : IMacroConditionSchemaWriter
    {
        private readonly IMacroConditionSchemaWriter _dataSource;

        public MacroTypeConditionSchemaWriter(IMacroConditionSchemaWriter dataSource)
        {
            _dataSource = dataSource;
        }

        /// <summary>
        /// Every forwarding member returns whatever the data source returns, which leaves this
        /// writer behind in the chain.
        /// </summary>
        public IMacroSchemaWriter InjectAt<TParentNodeType>() => _dataSource.InjectAt<TParentNodeType>();

        public IMacroDetailSchemaWriter Details => _dataSource.Details;

        public IMacroConditionSchemaWriter Conditions => _dataSource.Conditions;

        public IMacroManualTypeSchemaWriter ManualTypes => _dataSource.ManualTypes;

        public IMacroActionSchemaWriter Actions => _dataSource.Actions;

        public IMacroNodeTypeConditionSchemaWriter NodeTypeCondition<TNodeType>() where TNodeType : class => _dataSource.NodeTypeCondition<TNodeType>();

        public IMacroManualNodeTypeConditionSchemaWriter ManualNodeTypeCondition(string manualTypeId) => _dataSource.ManualNodeTypeCondition(manualTypeId);

        public IMacroConditionSchemaWriter ScheduleCondition<TScheduleType>() => _dataSource.ScheduleCondition<TScheduleType>();

        public IMacroConditionSchemaWriter ScheduleCondition(string id) => _dataSource.ScheduleCondition(id);

        public IMacroConditionCompositionsSchemaWriter Compositions => _dataSource.Compositions;
    }

    internal class MacroNodeTypeConditionSchemaWriter : MacroTypeConditionSchemaWriter, IMacroNodeTypeConditionStatusSchemaWriter
    {
        /// <summary>
        /// Keeps its own reference to the same data source, because the base class field is
        /// private.
        /// </summary>
        private readonly IMacroConditionSchemaWriter _dataSource;
        private readonly IMacroConditionDecoration _deco;

        public MacroNodeTypeConditionSchemaWriter(IMacroConditionSchemaWriter dataSource, IMacroConditionDecoration deco) : base(dataSource)
        {
            _dataSource = dataSource;
            _deco = deco;
        }

        public IMacroNodeTypeConditionStatusFieldSchemaWriter<TStatusBag> Add<TStatusBag>()
        {
            return new MacroNodeTypeConditionStatusFieldSchemaWriter<TStatusBag>(_dataSource, _deco, this);
        }

        /// <summary>
        /// Statuses returns this same instance, so no new object is built.
        /// </summary>
        public IMacroNodeTypeConditionStatusSchemaWriter Statuses => this;
    }

    internal class MacroManualNodeTypeConditionSchemaWriter : MacroTypeConditionSchemaWriter, IMacroManualNodeTypeConditionStatusSchemaWriter
    {
        private readonly IMacroConditionSchemaWriter _dataSource;
        private readonly IMacroConditionDecoration _deco;

        public MacroManualNodeTypeConditionSchemaWriter(IMacroConditionSchemaWriter dataSource, IMacroConditionDecoration deco) : base(dataSource)
        {
            _dataSource = dataSource;
            _deco = deco;
        }

        public IMacroNodeTypeConditionStatusFieldSchemaWriter<TStatusBag> Add<TStatusBag>()
        {
            return new MacroNodeTypeConditionStatusFieldSchemaWriter<TStatusBag>(_dataSource, _deco, this);
        }

        /// <summary>
        /// Unlike the node-type writer, each access builds a new MacroNodeTypeConditionSchemaWriter
        /// that shares this data source and decoration. The chain therefore continues as a
        /// node-type writer rather than as this manual one.
        /// </summary>
        public IMacroNodeTypeConditionStatusSchemaWriter Statuses => new MacroNodeTypeConditionSchemaWriter(_dataSource, _deco);
    }
}
