/*
 * A generate failure carrying a core flag plus the source type, parameter and node names, and the
 * serialised target value.
 */
namespace Solrovia.Unison.Driver.Node.Generate
{
    public interface IRelationGenerateFailure : IGenerateFailure
    {
        bool IsCore { get; }
        string SourceTypeName { get; }
        string SourceParamName { get; }
        string SourceNodeName { get; }
        string SerialisedTargetValue { get; }
    }
}
