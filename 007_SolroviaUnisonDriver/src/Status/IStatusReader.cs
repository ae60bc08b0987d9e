using System;
using System.Data.SqlTypes;
using System.Linq.Expressions;
using Solrovia.Unison.Model.Entities;

namespace Solrovia.Unison.Driver.Status
{
    /// <summary>
    /// Reads status values for a node. An undefined status reads as -1 for int and as false for
    /// bool, so for bool an undefined status looks the same as false.
    /// </summary>
    public interface IStatusReader
    {
        /// <summary>
        /// Returns the current status value for the specified node. If the status is not currently defined, the 
        /// value -1 is returned.
        /// 
        /// EXAMPLE: g.Get(x=>x.IsIntruderReady) 
        /// </summary>
        int Get<T>(Expression<Func<T, int>> targetStatus);
        /// <summary>
        /// Returns the current status value for the specified node. If the status is not currently defined, the 
        /// value false is returned.
        /// 
        /// EXAMPLE: g.Get(x=>x.IsIntruderReady) 
        /// </summary>
        bool Get<T>(Expression<Func<T, bool>> targetStatus);
    }
}
