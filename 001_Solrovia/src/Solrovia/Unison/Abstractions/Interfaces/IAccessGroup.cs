/*
 * Names an access group and gives it a free-text description.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    public interface IAccessGroup : INamedEntity
    {
        string Description
        {
            get;
            set;
        }
    }
}
