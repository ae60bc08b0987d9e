/*
 * Gives an entity a long composite version that Json.NET writes even when it is 0.
 */
using Newtonsoft.Json;

namespace Solrovia.Unison.Model.Interfaces
{
    public interface ICompositeVersionable
    {
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        long CompositeVersion { get; set; }
    }
}
