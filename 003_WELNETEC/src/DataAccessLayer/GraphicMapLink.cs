/*
 * Holds one link target for a graphic map: either an owning Node with a link type chosen by the
 * caller, or a GraphicView whose link type is fixed to View. The side that was not set stays null.
 */
namespace WELNETEC.DataAccessLayer
{
    public class GraphicMapLink 
    {
        private GraphicView View { get; set; }
        private Node Owner { get; set; }
        private GraphicMapLinkType LinkType { get; set; }

        public GraphicMapLink(Node pOwner, GraphicMapLinkType eType)
        {
            Owner = pOwner;
            LinkType = eType;
        }
        public GraphicMapLink(GraphicView pView)
        {
            View = pView;
            LinkType = GraphicMapLinkType.View;
        }

        public Node GetOwner()
        {
            return Owner;
        }

        public GraphicView GetView()
        {
            return View;
        }

        public GraphicMapLinkType GetLinkType()
        {
            return LinkType;
        }
    }

}
