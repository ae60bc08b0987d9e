/*
 * Declares a named report with an optional view ID, an optional reserved ID, an enabled flag and
 * its XML data as a string.
 */
using System;

namespace Solrovia.Unison.Abstractions.Interfaces
{
    public interface IReport : INamedEntity
    {
        Guid? ViewID { get; set; }

        /// <summary>
        /// 0 = userdefined, 1 = usergroup
        /// </summary>
        int? ReservedID { get; set; }
        bool Enabled { get; set; }
        string XmlData { get; set; }
    }
}
