/*
 * Turns one raw exported card record into the XML cardholder schema object and copies its fields
 * one to one. Null strings become empty strings. The single card becomes a one-element CardInfo
 * array, and the personal-data pairs become XML personal-data entries keyed by their ID.
 */
using System.Linq;
using QUARIRIA.XMLSchemaLibrary;
using SSMS.Driver.Protocol.DataConnect.Model;

namespace SSMS.Driver.Protocol.DataConnect.Shared
{
    public sealed class DcExportToXmlMapper
    {
        public XML_CardHolder Map(DcExportCardRaw raw)
        {
            // A positive numeric card number is used as text; otherwise the display string is
            // used. For example, CardNumber 0 with display "X1" gives "X1", and a null display
            // gives "" further down.
            var cardStr = raw.CardNumber > 0 ? raw.CardNumber.ToString() : raw.CardNumberDisplay;

            // raw.PersonalData must not be null, because Select throws on null; a null
            // personal-data value is written as an empty string.
            return new XML_CardHolder
            {
                EmployeeReference = raw.EmployeeNumber ?? "",
                InitLet = raw.InitLet ?? "",
                CardHolderID = raw.CardHolderId,
                FirstName = raw.FirstName ?? "",
                LastName = raw.LastName ?? "",
                CompanyID = raw.CompanyId,

                CardInfo = new[]
                {
                    new XML_CardInfo
                    {
                        // Each record produces exactly one card entry, and CardNumber keeps the
                        // raw numeric value even when CardNumberString falls back to the display
                        // text.
                        CardID = raw.CardInfoId,
                        CardIssueLevel = raw.CardIssueLevel,
                        ActiveDate = raw.ActiveDate,
                        ExpiryDate = raw.ExpiryDate,
                        CardNumber = raw.CardNumber,
                        CardNumberString = cardStr ?? "",
                        PIN = raw.Pin,
                        CustomerCode = raw.CustomerCode,
                        Active = raw.Active
                    }
                },

                ExtendedDoorTimes = raw.ExtendedDoorTimes,
                CommandCard = raw.CommandCard,
                AreaOccupancyCard = raw.AreaOccupancyCard,
                CardWatch = raw.CardWatch,
                ConditionalCard = raw.ConditionalCard,
                VisitorEscort = raw.VisitorEscort,
                KeyCard = raw.KeyCard,
                Executive = raw.Executive,
                ExemptAntiPassback = raw.ExemptAntiPassback,
                ExemptAutoDelete = raw.ExemptAutoDelete,
                ExemptPIN = raw.ExemptPIN,
                ExemptRandomSearch = raw.ExemptRandomSearch,

                PersonalData = raw.PersonalData
                    .Select(p => new XML_PersonalData { PersonalDataID = p.Key, Data = p.Value ?? "" })
                    .ToArray()
            };
        }
    }
}
