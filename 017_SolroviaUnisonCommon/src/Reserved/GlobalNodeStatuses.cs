/*
 * Holds nine independent boolean status flags behind IGlobalState; there is no logic, so any
 * combination can be set, and each flag starts as false.
 */
using Solrovia.Unison.Common.Reserved.States;

namespace Solrovia.Unison.Common.Reserved
{
    public class GlobalNodeStatuses : IGlobalState
    {
        public bool InternalError { get; set; }
        public bool ComError { get; set; }
        public bool Undefined { get; set; }
        public bool Disarm { get; set; }
        public bool DisarmedByArea { get; set; }
        public bool HardwareAreaDisarm { get; set; }
        public bool Disable { get; set; }
        public bool DisarmStatus { get; set; }
        public bool DisarmInHardware { get; set; }
    }
}
