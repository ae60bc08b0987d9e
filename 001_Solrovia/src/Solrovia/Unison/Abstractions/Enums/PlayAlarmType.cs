/*
 * Play once (0) or loop (1); each ResourceTextValue key is the type name, an underscore and the
 * member name.
 */
using Solrovia.Unison.Abstractions;

namespace Solrovia.Unison.Abstractions.Enums
{
    public enum PlayAlarmType
    {
        [ResourceTextValue("PlayAlarmType_Once")]
        Once = 0,
        [ResourceTextValue("PlayAlarmType_Loop")]
        Loop = 1
    }
}
