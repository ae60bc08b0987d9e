/*
 * Holds a single decoration object, set at construction and replaceable later through the public
 * property.
 */
namespace Solrovia.Unison.Common.Decorations
{
    public abstract class DecorationBase : IDecoration
    {
        public object Decoration { get; set; }
        protected DecorationBase(object decoration)
        {
            Decoration = decoration;
        }
    }
}
