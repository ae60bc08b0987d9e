using Solrovia.Unison.Abstractions.Enums;
using System;

namespace Solrovia.Unison.Abstractions.Interfaces
{
    /// <summary>
    /// N.B. This is for storing the state of input points - refer to ie. Version 5.11
    /// </summary>
    public interface ITerm_State : IDatastoreEntity
    {
        /// <summary>
        /// Use nullable b/c /could/ also be undefined?
        /// </summary>
        bool? Active { get; set; }

        /// <summary>
        /// Nullable so an undefined state can be stored beside IsUndefined.
        /// </summary>
        int? EventValue { get; set; }
        /// <summary>
        /// Last text reported for the input point.
        /// </summary>
        string EventText { get; set; }
        bool TestMode { get; set; }
        bool Blocked { get; set; }
        bool IsUndefined { get; set; }
        DateTime SourceDate { get; set; }
        /// <summary>
        /// Opaque string that is stored without being interpreted at this level.
        /// </summary>
        string Cookie { get; set; }
        int? ModePriority { get; set; }
        bool SysReset { get; set; }
        string SourcePersonName { get; set; }
    }
}
