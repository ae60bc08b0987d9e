/*
 * Stores a fresh TDecoration as the decoration at construction and exposes that stored object
 * under its own type by casting.
 */
namespace Solrovia.Unison.Common.Decorations
{
    public abstract class DecorationBase<TDecoration> : DecorationBase where TDecoration : new()
    {
        protected DecorationBase() : base(new TDecoration())
        {
        }

        public new TDecoration Decoration
        {
            // Throws InvalidCastException if the untyped base property was set to an object of
            // another type.
            get => (TDecoration) base.Decoration;
            set => base.Decoration = value;
        }
    }
}
