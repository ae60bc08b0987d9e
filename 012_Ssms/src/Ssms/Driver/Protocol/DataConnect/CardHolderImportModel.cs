/*
 * Plain data holder for one cardholder's first and last name, employee reference, customer code
 * and card number.
 */
namespace SSMS.Driver.Protocol.DataConnect
{
    public sealed class CardHolderImportModel
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string EmployeeRef { get; set; }
        public int CustommerCode { get; set; }
        public long CardNumber { get; set; }
    }
}
