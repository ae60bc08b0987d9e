using System;
using System.Collections.Generic;
using Solrovia.Unison.Driver.Core;

namespace Solrovia.Unison.Driver.Alarms
{
	/// <summary>
	/// Unison driver alarm change handler methods
	/// </summary>
	public interface IAlarmChangeHandlerFunctions
	{
		/// <summary>
		/// Receives the full alarm list on resync; a false return lets the base keep the version
		/// from moving on.
		/// </summary>
		Func<INodeContext, IEnumerable<AlarmInfo>, bool> Synchronize { get; set; }

		/// <summary>
		/// Receives the changes since the last processed version.
		/// </summary>
		Func<INodeContext, AlarmChangeSet, bool> Update { get; set; }
	}

	/// <summary>
	/// Receives the alarm changes for nodes of type TNode.
	/// </summary>
	public interface IAlarmChangeHandler<TNode> : IUpdateHandler<TNode, AlarmInfo, AlarmChangeSet>
	{
	}
}
