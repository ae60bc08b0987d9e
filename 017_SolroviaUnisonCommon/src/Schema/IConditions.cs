/*
 * Condition decorations sit beside integer level and CompositionType pairs that AddComposition
 * supplies and Compositions returns.
 */
namespace Solrovia.Unison.Common.Schema
{
    using System.Collections.Generic;

    public interface IConditions
    {
        IEnumerable<IMacroConditionDecoration> ConditionDecs { get; }
        IEnumerable<KeyValuePair<int, CompositionType>> Compositions { get; }
        void AddComposition(int level, CompositionType compositionType);
    }
}
