/*
 * Names the main, log and archive databases, with implicit values 0, 1 and 2.
 */
namespace WELNETEC.DataAccessLayer
{
    public enum WelnetecDbType
    {
        Main,
        Log,
        Archive
    }
}
