/*
 * Merges further content, passed untyped, into the implementing object.
 */
namespace Solrovia.Unison.Common
{
    public interface IMergeable
    {
        void Merge(object moreContent);
    }
   
}
