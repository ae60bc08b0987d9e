/*
 * Carries one card operation: the Action to perform, the holder's name and company, the card
 * format and number, the customer code, an employee reference, the validity dates, and ImportNow,
 * which starts as true.
 */
using System;

namespace SSMS.Driver.Protocol.DataConnect.Model
{
    public sealed class DataConnectCardCommand
    {
        public DataConnectCardAction Action { get; set; }

        public string FirstName { get; set; }
        public string LastName { get; set; }
        public int CompanyId { get; set; }

        public int CardFormatId { get; set; }
        public ulong CardNumber { get; set; }

        public int CustomerCode { get; set; }
        public string EmployeeReference { get; set; }

        public DateTime ActiveDate { get; set; }
        public DateTime ExpiryDate { get; set; }

        public bool ImportNow { get; set; } = true;
    }
}
