/*
 * Node property definition with a label and an enabled switch.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    public interface INodePropertyDefinition : IDatastoreEntity
    {
        string Label { get; set; }

        bool Enabled { get; set; }
    }
}
