
/*
 * Subclass of AlarmLog that adds no members and changes no behaviour.
 */
namespace WELNETEC.DataAccessLayer
{
    public class AlarmLogX : AlarmLog
    {

    }
}
