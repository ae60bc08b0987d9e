/*
 * Maps SQL Server error numbers such as 2601, 547 and 1205 to names; Unknown is 0 and the values
 * are not ordered, so only equality tests make sense.
 */
namespace Solrovia.Unison.Abstractions.Enums
{
    public enum SqlServerError
    {
        Unknown        = 0,
        DuplicateKey   = 2601,
        BadForeignKey  = 547,
        DeadLock       = 1205,
        ConnectionFail = 40,
        TimeOut        = -2,

        DataTooLong = 8152,
        IndexDataTooLong = 1946,

        NotAuthorized = 55555
    }
}
