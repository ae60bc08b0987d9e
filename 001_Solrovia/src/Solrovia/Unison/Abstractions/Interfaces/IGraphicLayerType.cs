namespace Solrovia.Unison.Abstractions.Interfaces
{
    /// <summary>
    /// Named layer type of a graphic.
    /// </summary>
    public interface IGraphicLayerType : INamedEntity
    {
    }
}
