/*
 * Carries an id and a name, writable only inside this assembly.
 */
namespace Solrovia.Unison.Common.Schema
{
    public sealed class MacroConditionInstanceDetail
    {
        public string Id { get; internal set; }
        public string Name { get; internal set; }
    }
}
