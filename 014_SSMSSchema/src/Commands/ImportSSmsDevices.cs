/*
 * A device import request with one boolean option, which is false unless set.
 */
using SSMS.Schema.Properties;

namespace SSMS.Schema.Commands
{
    public class ImportSsmsDevices
    {
        public bool ForceOverwriteNames { get; set; }
    }
}
