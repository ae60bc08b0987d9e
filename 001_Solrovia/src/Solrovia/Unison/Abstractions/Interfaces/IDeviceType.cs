/*
 * Named device type. It is identified by a Guid and gives an executable path and version string
 * plus a class enum. ExeVersion is a string, not a parsed version type.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    using System;
    using Solrovia.Unison.Abstractions.Enums;

    public interface IDeviceType : INamedEntity
    {
        Guid DeviceTypeID
        {
            get;
            set;
        }

        string ExePath
        {
            get;
            set;
        }

        string ExeVersion
        {
            get;
            set;
        }

        DeviceTypeClass TypeClass
        {
            get;
            set;
        }
    }
}
