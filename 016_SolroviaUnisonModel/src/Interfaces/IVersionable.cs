/*
 * Exposes a read-only long Version that the database computes; JSON output always includes it,
 * even when it is zero.
 */
using System.ComponentModel.DataAnnotations.Schema;

using Newtonsoft.Json;

namespace Solrovia.Unison.Model.Interfaces
{
    public interface IVersionable
    {
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        long Version { get; }
    }
}
