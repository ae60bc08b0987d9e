/*
 * Fluent contracts for macro actions: pick a node type by generic argument or a manual node type
 * by string id, then declare that target's commands.
 */
namespace Solrovia.Unison.Common.Schema.ManualWriter
{
    /// <summary>
    /// Interface IMacroActionSchemaWriter
    /// </summary>
    public interface IMacroActionSchemaWriter : IMacroSchemaWriter
    {
        IMacroNodeTypeActionSchemaWriter NodeTypeAction<TNodeType>();
        IMacroNodeTypeActionSchemaWriter ManualNodeTypeAction(string manualNodeTypeId);
    }

    /// <summary>
    /// Interface IMacroNodeTypeActionSchemaWriter
    /// </summary>
    public interface IMacroNodeTypeActionSchemaWriter : IMacroActionSchemaWriter
    {
        IMacroActionCommandSchemaWriter Commands { get; }
    }
}
