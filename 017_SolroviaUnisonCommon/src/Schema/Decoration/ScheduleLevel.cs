using System.Drawing;

namespace Solrovia.Unison.Common.Schema.Decoration
{
    /// <summary>
    /// Holds the numeric value, display name and colour for one schedule level; IsDefault marks the
    /// level used when no other is chosen.
    /// </summary>
    public class ScheduleLevel
    {
        /// <summary>
        /// The value of the schedule level
        /// </summary>
        public int Value { get; set; }
        
        /// <summary>
        /// The text of the schedule level
        /// </summary>
        public string Name { get; set; }
        
        /// <summary>
        /// The color of the schedule level
        /// </summary>
        public Color Color { get; set; }
        
        /// <summary>
        /// The default value for the schedule level
        /// </summary>
        public bool IsDefault { get; set; }
    }
}
