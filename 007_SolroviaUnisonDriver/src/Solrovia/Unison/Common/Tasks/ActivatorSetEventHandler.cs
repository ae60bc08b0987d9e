/*
 * Delegate type that takes only ActivatorSetEventArgs, with no sender argument.
 */
namespace Solrovia.Unison.Common.Tasks
{
    public delegate void ActivatorSetEventHandler(ActivatorSetEventArgs e);

}
