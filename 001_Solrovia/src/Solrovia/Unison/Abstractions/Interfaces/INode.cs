/*
 * Named node with description, instruction, label, flags, init and enabled switches, a cause mode
 * and a designer group. FullName and TreePath are read-only.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    using Solrovia.Unison.Abstractions.Enums;

    public interface INode : INamedEntity
    {
        string Description { get; set; }

        string Instruction { get; set; }

        string Label { get; set; }

        string FullName { get; }
        
        string TreePath { get; }

        NodeFlags NodeFlags { get; set; }

        bool Init { get; set; }

        bool Enabled { get; set; }

        MethodCallCauseMode MethodCallCauseMode { get; set; }

        string DesignerGroup { get; set; }
    }
}
