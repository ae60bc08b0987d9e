/*
 * One cardholder-and-card row of the export that CardNumberReader.GetAllExportCards fills. It
 * holds the paging values RecordCount and RowNum, the holder and card ids, twelve option flags,
 * names, company and customer code, two card numbers, issue level, PIN, the active state and
 * dates, a face-image flag, and up to fifty personal-data strings.
 */
using System;
using System.Collections.Generic;

namespace SSMS.Driver.Protocol.DataConnect.Model
{
    /// <summary>
    /// Raw item vraćen iz posebnog DataConnect izvoza.
    /// </summary>
    public sealed class DcExportCardRaw
    {
        public int RecordCount { get; set; }
        public long RowNum { get; set; }

        public int CardHolderId { get; set; }
        public int CardInfoId { get; set; }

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

        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string InitLet { get; set; }
        public string EmployeeNumber { get; set; }

        public int CompanyId { get; set; }
        public int CustomerCode { get; set; }

        /// <summary>
        /// CardNumber holds the card-table number column, read as 0 when NULL. RealCardNumber holds
        /// the unsigned number taken from the card's XML property bag; the reader sets it to that
        /// number when one is found and to 0 otherwise.
        /// </summary>
        public int CardNumber { get; set; }
        public string CardNumberDisplay { get; set; }
        public ulong? RealCardNumber { get; set; }

        public byte CardIssueLevel { get; set; }
        public int Pin { get; set; }

        public bool Active { get; set; }
        public DateTime ActiveDate { get; set; }
        public DateTime ExpiryDate { get; set; }

        public bool HasFaceImage { get; set; }

        /// <summary>
        /// The private setter and constructor mean PersonalData is never null. Keys are zero-based,
        /// so column PersonalData1 is key 0.
        /// </summary>
        public Dictionary<int, string> PersonalData { get; private set; }

        public DcExportCardRaw()
        {
            PersonalData = new Dictionary<int, string>();
        }
    }
}
