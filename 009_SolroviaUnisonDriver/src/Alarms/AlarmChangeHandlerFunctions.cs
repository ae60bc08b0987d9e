/*
 * Holds the caller's synchronize and update delegates and exposes the typed update as the generic
 * one the base update handler expects.
 */
using System;
using Solrovia.Unison.Driver.Core;

namespace Solrovia.Unison.Driver.Alarms
{
	/// <summary>
	/// Unison driver alarm change handler methods
	/// </summary>
	internal class AlarmChangeHandlerFunctions : IAlarmChangeHandlerFunctions, IUpdateHandlerFunctions<AlarmInfo>
	{
		public Func<INodeContext, System.Collections.Generic.IEnumerable<AlarmInfo>, bool> Synchronize { get; set; }

		public Func<INodeContext, AlarmChangeSet, bool> Update { get; set; }

		Func<INodeContext, ChangeSet<AlarmInfo>, bool> IUpdateHandlerFunctions<AlarmInfo>.Update
		{
			get
			{
				// Each call rewraps the generic change set as an AlarmChangeSet with the same
				// changes and version; a null Update gives a null delegate.
				return Update != null 
					? (nc, cs) => Update(nc, new AlarmChangeSet(cs.GetChangesAs<AlarmChange>(), cs.Version)) 
					: null as Func<INodeContext, ChangeSet<AlarmInfo>, bool>;
			}
			set => throw new NotSupportedException();
		}
	}
}
