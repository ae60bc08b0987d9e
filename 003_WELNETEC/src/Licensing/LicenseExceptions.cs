using System;

namespace WELNETEC.Licensing
{
    /// <summary>
    /// Thrown when the licence is missing, not verified or does not fit this version.
    /// </summary>
    public class LicenseException : Exception
    {
        public LicenseException(string msg) : base(msg)
        {
        }
    }

    /// <summary>
    /// Thrown when a developer licence does not hold for this computer, version or date.
    /// </summary>
    public class DeveloperLicenseException : LicenseException
    {
        public DeveloperLicenseException(string msg) : base(msg)
        {
        }
    }

    /// <summary>
    /// Thrown by the limit check for a valid developer licence, which needs no further checks.
    /// </summary>
    public class DeveloperLicenseDetectedException : Exception
    {
        public DeveloperLicenseDetectedException(string msg) : base(msg)
        {
        }
    }

    /// <summary>
    /// Thrown when the licence does not enable the device type.
    /// </summary>
    public class DriverUnlicensedException : LicenseException
    {
        public DriverUnlicensedException(Guid deviceTypeID, string msg) : base(msg)
        {
            DeviceTypeID = deviceTypeID;
        }

        public Guid DeviceTypeID { get; }
    }
}
