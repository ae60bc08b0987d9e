/*
 * A do-nothing IMacroNodeLocator: Pks is always an empty list, and the collect and set calls have
 * no effect.
 */
namespace Solrovia.Unison.Driver.Node.Generate
{
    using System.Collections.Generic;
    using Solrovia.Unison.Common.Macros;

    internal class DefaultMacroNodeLocator : IMacroNodeLocator
    {
        public IEnumerable<int> Pks { get; } = new List<int>();
        public void CollectConditionPks() { }
        public void CollectActionPks() { }
        public void SetMacro(Macro macro) { }
    }
}
