/*
 * Exceptions for abandoning device work: EAbortDevice defaults its message to "Device aborted",
 * and EVerificationFailure is an EAbortDevice that requires a message.
 */
using WELNETEC.DataAccessLayer;

namespace WELNETEC.Devices
{
    public class EAbortDevice : ENIMException
    {
        public EAbortDevice()
            : base("Device aborted")
        { }
        public EAbortDevice(string strMsg)
            : base(strMsg)
        { }
    }

    public class EVerificationFailure : EAbortDevice
    {
        public EVerificationFailure(string strMsg)
            : base(strMsg)
        { }
    }
}
