/*
 * Distinguishes unknown database exceptions from duplicate card number and duplicate user ID
 * cases.
 */
namespace SSMS.Driver
{
    internal enum DatBaseExceptionType
    {
        Unknown,
        DuplicateCardNumber,
        DuplicateUserID
    }
}
