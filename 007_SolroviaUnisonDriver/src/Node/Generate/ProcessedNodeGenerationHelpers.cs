using System;
using System.Collections.Generic;
using System.Linq;

namespace Solrovia.Unison.Driver.Node.Generate
{
    internal static class ProcessedNodeGenerationHelpers
    {
        /// <summary>
        /// Returns a list of the distinct types found based on <see cref="GenerationNodeDetail.Configuration"/>.
        /// </summary>
        public static IEnumerable<Type> DistinctNodeTypes(this IEnumerable<GenerationNodeDetail> details)
        {
            // Details not yet processed or with no configuration are skipped.
            return details.Where(c => c.ProcessedNode != null && c.Configuration != null)
                .Select(c => c.Configuration.GetType()).Distinct();
        }

        /// <summary>
        /// Returns all the sections that contain a configuration that's the specific given type.
        /// </summary>
        public static IList<GenerationNodeDetail> DetailsForSpecificType(this IEnumerable<GenerationNodeDetail> details, Type specificType)
        {
            // This is an exact type match, so subclasses are left out; DetailsForBaseType includes
            // them.
            return details
                .Where(c => c.ProcessedNode != null && c.Configuration != null && c.Configuration.GetType() == specificType)
                .ToList();
        }

        /// <summary>
        /// Returns all the sections that contain a configuration that's assignable to the given type.
        /// </summary>
        public static IList<GenerationNodeDetail> DetailsForBaseType(this IEnumerable<GenerationNodeDetail> details, Type assignableType)
        {
            return details
                .Where(t => t.ProcessedNode != null && t.Configuration != null && assignableType.IsInstanceOfType(t.Configuration))
                .ToList();
        }

    }
}
