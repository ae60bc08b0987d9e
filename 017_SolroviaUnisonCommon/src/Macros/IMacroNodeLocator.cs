/*
 * Gathers integer keys for a Macro's conditions and actions, exposing them through Pks.
 */
namespace Solrovia.Unison.Common.Macros
{
    using System.Collections.Generic;

    public interface IMacroNodeLocator
    {
        void CollectConditionPks();
        void CollectActionPks();
        IEnumerable<int> Pks { get; }
        void SetMacro(Macro macro);
    }
}
