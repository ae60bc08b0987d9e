/*
 * Holds one display label and an optional icon for a single status value; the value and text are
 * fixed once built, and only the icon can change.
 */
using System.Drawing;

namespace Solrovia.Unison.Common.Schema.Decoration
{
    public class StatusLabel : IStatusLabel
    {
        public int Value { get; private set; }

        public string Label { get; private set; }

        public Bitmap Icon { get; set; }

        internal StatusLabel(int value, string label, Bitmap icon)
        {
            Value = value;
            Label = label;
            Icon = icon;
        }
    }
}
