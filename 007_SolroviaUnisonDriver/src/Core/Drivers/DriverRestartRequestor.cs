/*
 * Wraps a restart action that RequestRestart invokes while swallowing any exception it throws.
 * HaltRequesting clears the action, so later requests do nothing; the field is volatile so other
 * threads see the cleared value.
 */
using System;

namespace Solrovia.Unison.Driver.Core.Drivers
{
	internal class DriverRestartRequestor : IDriverRestartRequestor
	{
		private volatile Action _fireRestart;

		public DriverRestartRequestor(Action fireRestart)
		{
			_fireRestart = fireRestart;
		}
		public void RequestRestart()
		{
			try
			{
				_fireRestart?.Invoke();
			}
			catch
			{
			}
		}

		public void HaltRequesting()
		{
			_fireRestart = null;
		}
	}
}
