/*
 * Holds map display settings read from JSON: zoom-scale limits for showing symbols on detail and
 * navigation maps, and the color and width of a highlight border. The string constructor fills
 * both groups from one JSON text.
 */
using System.Drawing;
using Newtonsoft.Json;

namespace WELNETEC
{
    public class MapZoomScaleProperties
    {
        public ShowSymbolByMapScale ShowSymbolByMapScale { get; set; }

        public NavigationHighlightBorder NavigationHighlightBorder { get; set; }

        public MapZoomScaleProperties() { }

        public MapZoomScaleProperties(string value)
        {
            // Each property is taken from its own full parse of value, and JSON null leaves both
            // properties null.
            ShowSymbolByMapScale = JsonConvert.DeserializeObject<MapZoomScaleProperties>(value)?.ShowSymbolByMapScale;
            NavigationHighlightBorder = JsonConvert.DeserializeObject<MapZoomScaleProperties>(value)?.NavigationHighlightBorder;
        }
    }

    public class ShowSymbolByMapScale
    {
        public bool DetailMapChecked { get; set; }

        public int? InDetailMapScale { get; set; }

        public bool NavigationMapChecked { get; set; }

        public int? OutNavigationMapScale { get; set; }
    }

    public class NavigationHighlightBorder
    {
        public bool HighlightBorderChecked { get; set; }
       
        public Color BorderColor { get; set; }

        public int BorderWidth { get; set; }
    }
}
