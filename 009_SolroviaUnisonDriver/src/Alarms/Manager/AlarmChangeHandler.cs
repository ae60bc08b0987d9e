/*
 * Adapts registered alarm handler functions to the alarm handler interface.
 */
using Solrovia.Unison.Driver.Core;
using Solrovia.Unison.Driver.Core.Behaviour;

namespace Solrovia.Unison.Driver.Alarms.Manager
{
	internal class AlarmChangeHandler<TNode> : UpdateHandler<AlarmInfo>, IAlarmChangeHandler<TNode>
	{
        public AlarmChangeHandler(IUpdateHandlerFunctions<AlarmInfo> holder) : base(holder)
        {
        }

		public bool Update(INodeContext nc, AlarmChangeSet changeSet)
		{
		    // The cast selects the base ChangeSet overload; without it this method would call
		    // itself.
		    return Update(nc, (ChangeSet<AlarmInfo>)changeSet);
		}
	}
}
