using NeoLinq;
using System.Linq;
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Abstractions.Interfaces;

namespace WELNETEC.DataAccessLayer
{
    /// <summary>
    /// The different types of GraphicMap links.
    /// </summary>
    public enum GraphicMapLinkType
    {
        /// <summary>
        /// The main link.
        /// </summary>
        Main = 0,
        /// <summary>
        /// The link from the overview map.
        /// </summary>
        Overview = 1,
        /// <summary>
        /// The link from the view.
        /// </summary>
        View = 2,
    }
}
