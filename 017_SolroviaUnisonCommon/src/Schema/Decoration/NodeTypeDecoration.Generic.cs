using System.Reflection;
using Solrovia.Unison.Common.Decorations;

namespace Solrovia.Unison.Common.Schema.Decoration
{
    /// <summary>
    /// Builds the node type decoration from its defaults and registers every readable and writable
    /// public instance property.
    /// </summary>
    public class NodeTypeDecoration<TDeviceType>
        : TypeDecoration<TDeviceType, NodeTypeDecoration, NodeTypePropertyDecorationRepository>
    {
        public NodeTypeDecoration()
        {
            Decoration = NodeTypeDecoration.BuildDefaultFromType(typeof(TDeviceType));

            var pInfos = DecoratedType.GetProperties(BindingFlags.Public | BindingFlags.Instance);
            foreach (var pInfo in pInfos)
            {
                // Register any property that is both readable and writable (as we need to be able to write to it).
                if (pInfo.CanRead && pInfo.CanWrite)
                {
                    var decoration = Property(pInfo.Name).MainDecoration;
                    // The property id is hashed from the name alone, so equal names across node
                    // types give equal ids.
                    decoration.PropertyId = HashCode.GetHashCode(pInfo.Name);
                    decoration.Name = pInfo.Name;
                    decoration.SetPropertyType(pInfo);
                }
            }
        }
    }
}
