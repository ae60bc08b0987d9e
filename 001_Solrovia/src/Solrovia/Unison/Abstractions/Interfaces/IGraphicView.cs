/*
 * Named graphic view with a screenshot, a template switch, a read-only tree path and a read-only
 * binary data length.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    public interface IGraphicView : INamedEntity
    {
        byte[] ScreenShot { get; set; }

        string TreePath { get; }

        bool IsTemplate { get; set; }

        long BinDataLen { get; }
    }
}
