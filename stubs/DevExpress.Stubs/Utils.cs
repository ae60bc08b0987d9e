// Stand-in for DevExpress.Utils (a commercial library no registry here serves): the enums and
// appearance settings that SSMS.PPage sets on its controls and columns.
using System;
using System.Drawing;

namespace DevExpress.Utils
{
    public enum DefaultBoolean { Default, True, False }

    public enum HorzAlignment { Default, Near, Center, Far }

    public enum FormatType { None, Numeric, DateTime, Custom }

    public class FormatInfo
    {
        public FormatType FormatType { get; set; }
    }

    public class TextOptions
    {
        public HorzAlignment HAlignment { get; set; }
    }

    public class AppearanceOptions
    {
        public bool UseTextOptions { get; set; }
    }

    /// <summary>Font, image and text settings; Changed tells the owning control to apply them.</summary>
    public class AppearanceObject
    {
        private Font _font;
        private Image _image;
        private ContentAlignment _imageAlign = ContentAlignment.MiddleCenter;

        public event EventHandler Changed;

        public Font Font { get => _font; set { _font = value; Changed?.Invoke(this, EventArgs.Empty); } }
        public Image Image { get => _image; set { _image = value; Changed?.Invoke(this, EventArgs.Empty); } }
        public ContentAlignment ImageAlign { get => _imageAlign; set { _imageAlign = value; Changed?.Invoke(this, EventArgs.Empty); } }
        public AppearanceOptions Options { get; } = new AppearanceOptions();
        public TextOptions TextOptions { get; } = new TextOptions();
    }
}
