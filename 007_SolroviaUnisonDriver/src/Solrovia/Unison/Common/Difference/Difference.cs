/*
 * Keeps the two compared objects and collects variances in the order they are added. Variances
 * exposes the underlying list rather than a copy, so later additions are visible through it.
 */
using System.Collections.Generic;

namespace Solrovia.Unison.Common.Difference
{
    /// <summary>
    /// The differences found between two objects, one variance per differing property.
    /// </summary>
    public class Difference
    {
        private readonly List<Variance> _variances = new List<Variance>();

        public Difference(object leftHandSide, object rightHandSide)
        {
            LeftHandSide = leftHandSide;
            RightHandSide = rightHandSide;
        }

        public object LeftHandSide { get; }

        public object RightHandSide { get; }

        public IEnumerable<Variance> Variances => _variances;

        public void AddVariance(Variance variance)
        {
            _variances.Add(variance);
        }
    }
}
