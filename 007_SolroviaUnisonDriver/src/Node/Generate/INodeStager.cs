/*
 * Stage takes an object of new property data and returns an IStagedNode.
 */
namespace Solrovia.Unison.Driver.Node.Generate
{
    public interface INodeStager
    {
        IStagedNode Stage(object newPropertyData);
    }
}
