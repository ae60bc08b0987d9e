/*
 * Event arguments carrying a TaskActivator in a settable Signal property.
 */
using System;

namespace Solrovia.Unison.Common.Tasks
{
    public sealed class ActivatorSetEventArgs : EventArgs
    {
        public TaskActivator Signal { get; set; }
    }
}
