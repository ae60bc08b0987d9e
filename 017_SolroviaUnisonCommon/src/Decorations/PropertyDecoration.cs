using System.Reflection;

namespace Solrovia.Unison.Common.Decorations
{
    /// <summary>
    /// Links one decoration object to the property it describes.
    /// </summary>
    public class PropertyDecoration : DecorationBase
    {
        /// <summary>
        /// Gets or sets the decorated property.
        /// </summary>
        /// <value>
        /// The decorated property.
        /// </value>
        public PropertyInfo PropertyInfo { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyDecoration"/> class.
        /// </summary>
        /// <param name="propertyInfo">The property information.</param>
        /// <param name="propertyDecoration">The property decoration.</param>
        public PropertyDecoration(PropertyInfo propertyInfo, object propertyDecoration)
            : base(propertyDecoration)
        {
            PropertyInfo = propertyInfo;
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // The form is "Name:decoration". This throws when PropertyInfo is null.
            return $"{PropertyInfo.Name}:{Decoration}";
        }
    }
}
