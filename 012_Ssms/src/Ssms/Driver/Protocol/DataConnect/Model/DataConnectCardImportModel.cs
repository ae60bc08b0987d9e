/*
 * Mutable data bag for one cardholder and card to import. It holds the name, card number and
 * format, company and customer code, PIN, issue level, validity dates, reader group, time code,
 * access group, area, face image in two forms, and a lost flag. The twelve option flags, from
 * CardWatch to ExemptPIN, are nullable public fields, not properties. ImportNow starts as true.
 */
using System;
using System.Collections.Generic;

namespace SSMS.Driver.Protocol.DataConnect.Model
{
    public sealed class DataConnectCardImportModel
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string InitLet { get; set; }

        public long CardNumber { get; set; }
        public int CompanyId { get; set; }

        public bool? CardWatch;
        public bool? AreaOccupancyCard;
        public bool? ConditionalCard;
        public bool? ExtendedDoorTimes;
        public bool? CommandCard;
        public bool? VisitorEscort;
        public bool? KeyCard;
        public bool? Executive;
        public bool? ExemptAutoDelete;
        public bool? ExemptRandomSearch;
        public bool? ExemptAntiPassback;
        public bool? ExemptPIN;

        public int? CardIssueLevel { get; set; }

        public string EmployeeReference { get; set; }
        public int Pin { get; set; }

        public DateTime ActiveDate { get; set; }
        public DateTime ExpiryDate { get; set; }
        public int? ReaderGroupId { get; set; }

        public int? TimeCodeId { get; set; }
        public short RecordRequest { get; set; }

        public int CardFormatId { get; set; }
        public int CustomerCode { get; set; }

        /// <summary>
        /// PersonalData starts as an empty dictionary, so callers can add entries without creating
        /// it first.
        /// </summary>
        public Dictionary<int, string> PersonalData { get; set; } = new Dictionary<int, string>();

        public int? AccessGroupId { get; set; }
        public int? AreaID { get; set; }
        public byte[] FaceImage { get; set; }
        public string Face { get; set; } 
        public bool ImportNow { get; set; } = true;

        public bool Lost { get; set; }
    }
}
