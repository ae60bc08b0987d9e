using System;
using System.Collections.Generic;

namespace Solrovia.Unison.Driver.IdResolvers
{
    /// <summary>
    /// Definition of a mapped Id Resolver using provided functions objects
    /// Mapped resolvers are used when the Unison service is allocating internal identity 
    /// before it is persisted to the database - the added IdResolver is throwing 'the magic' around
    /// the internal configuration that causes the external system to not complain about allocated
    ///  internal id's because they are using the _random_ external id's such as appending a number
    /// or some form of serialised data to represent random concepts being allocated by Unison.
    /// </summary>
    public interface IMappedReslolverFunctions
    {
        /// <summary>
        /// Serialize an Id object into a string - generally used for database storage of external identifiers.     
        /// This function must be pair with the Deserialize function
        /// </summary>
        Func<object, string> Serialize { get; set; }

        /// <summary>
        /// Deserialize a string into an Id object
        /// </summary>
        Func<string, object> Deserialize { get; set; }

        /// <summary>
        /// Allocate a new _stable_ arbitrary Id object to represent a given Unison internal key
        /// </summary>
        Func<int, object, IEnumerable<object>, object> AllocateNew { get; set; }

        /// <summary>
        /// Test to see if an arbitrary object is an 'Invalid' or 'Unallocated' id
        /// </summary>
        Func<object, bool> IsEmptyId { get; set; }
    }
}
