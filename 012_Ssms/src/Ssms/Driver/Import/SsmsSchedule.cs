/*
 * Holds a time code's id and description, copied from the XML record once in the constructor and
 * read-only afterward. A null timeCode throws NullReferenceException there.
 */
using QUARIRIA.XMLSchemaLibrary;

namespace SSMS.Driver.Import
{
    public class SsmsSchedule
    {
        private readonly int _timeCodeId;
        private readonly string _timeCodeDesc;

        public SsmsSchedule(XML_TimeCode timeCode)
        {
            _timeCodeId = timeCode.TimeCodeID;
            _timeCodeDesc = timeCode.TimeCodeDescription;
        }
        public int TimeCodeId
        {
            get { return _timeCodeId; }
        }
        public string TimeCodeDescription 
        { 
            get { return _timeCodeDesc; }
        }
    }
}
