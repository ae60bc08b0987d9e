using System.Collections.Generic;

namespace Solrovia.Unison.Driver.IdResolvers
{
    /// <summary>
    /// A definition of how to allocate arbitrary id's for the unison internal key in an external system context.
    /// Implement this interface for use of a custom dynamic immutable mapping of
    /// identifier object to Unison persistence object.
    /// Use this in preference to creating a new driver instance where possible as it will be able to be
    /// shared by multiple instances of your driver. Also use IdResolverDefinition as base class instead of this interface to provide some default behaviour and simpler implementation
    /// </summary>
    public interface IMappedResolverDefinition : IIdResolverDefinition
    {
        /// <summary>
        /// Serialize an arbitrary id object to represent a string that can be deserialised to restore the id (stored in database)
        /// </summary>
        string Serialize(object id);
        /// <summary>
        /// Stored serialized Id object to retrieve the original Id
        /// </summary>
        object Deserialize(string seed);

        /// <summary>
        /// Allocate a new arbtirary id.   This is an immutable identity so the id allocated must not change once
        /// created because it is provided to an external system as a configuration element to use as a refernece to 
        /// a Unison concept managed by the driver instance
        /// </summary>
        object AllocateNew(int pk, object lastAllocation, IEnumerable<object> currentAllocations);

        /// <summary>
        /// Check to see if an arbitrary Id object represents an unallocated identifier
        /// </summary>
        bool IsEmptyId(object id);
    }
}
