/*
 * Reads cardholder, card, access-group, company and card-format data directly from the multiMAX
 * SQL Server database. Each query runs on a SqlDatabase taken from the shared DataConnectContext
 * and disposed before its method returns, so no connection state is kept between calls.
 * GetAllExportCards pages through cards by a row-number bookmark. For every row it calls
 * TryGetRealCardNumber, which opens another SqlDatabase and parses that card's XML property bag.
 * GetAccessGroups works the same way, calling the reader-group and reader lookups once per access
 * group.
 */
using QUARIRIA.XMLSchemaLibrary;
using WELNETEC.Sql;
using SSMS.Driver.Protocol.DataConnect.Infrastructure;
using SSMS.Driver.Protocol.DataConnect.Model;
using SSMS.Driver.Protocol.DataConnect.Shared;
using SSMS.Schema;
using SSMS.Schema.Nodes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace SSMS.Driver.Protocol.DataConnect.Read
{
    /// <summary>
    /// Keeps only the two readonly values given to the constructor, so repeated calls share no
    /// other state.
    /// </summary>
    public sealed class CardNumberReader : IDataConnectReader
    {
        private readonly DataConnectContext _context;
        /// <summary>
        /// Selects which entry of the card-info XML property bag TryGetRealCardNumber reads as the
        /// card number.
        /// </summary>
        private readonly int _fieldId;

        public CardNumberReader(DataConnectContext context, int fieldId)
        {
            _context = context;
            _fieldId = fieldId;
        }

        /// <summary>
        /// Loads the XML stored for one CardInfoID and extracts the number under _fieldId. It
        /// returns false when no row comes back, when the column is NULL, when the parser finds no
        /// number, or when the number is 0; in all of these cases realCardNumber stays 0.
        /// </summary>
        public bool TryGetRealCardNumber(
          int cardInfoId,
          out ulong realCardNumber)
        {
            // Set first, so the out value is defined on the early false returns.
            realCardNumber = 0UL;
            using (SqlDatabase sqlDatabase = _context.Open())
            {
                using (SqlDataReader reader = sqlDatabase.Select(DataConnectQueries.GetCardInfoXmlByCardInfoId, cardInfoId))
                {
                    // Only the first column of the first row is used; any further rows are
                    // ignored.
                    if (!reader.Read() || reader.IsDBNull(0))
                        return false;
                    // A null result from ReadNumber means the bag had no readable number for this
                    // field id.
                    ulong? number = XmlPropertyBagParser.ReadNumber(reader.GetString(0), _fieldId);
                    // A parsed 0 counts as not found, so a true result always comes with a
                    // non-zero number.
                    if (!number.HasValue || number.Value == 0UL)
                        return false;

                    realCardNumber = number.Value;
                    return true;
                }
            }
        }
        /// <summary>
        /// Returns one page of at most pageSize non-visitor cards, ordered by last name, first name
        /// and cardholder id, taking only rows numbered after bookmark. nextBookmark receives the
        /// RowNum of the last row returned; pass it back as bookmark to get the next page. Example:
        /// pageSize 100 and bookmark 0 give RowNum 1 to 100 and set nextBookmark to 100. The next
        /// call, with bookmark 100, gives rows 101 to 200. An empty page leaves both outputs equal
        /// to bookmark.
        /// </summary>
        public IReadOnlyList<DcExportCardRaw> GetAllExportCards(int pageSize, long bookmark, out long nextBookmark, out long maxRecordCount)
        {

            var result = new List<DcExportCardRaw>();
            // Both outputs start at bookmark so they have a value when no row is read; each row
            // read then overwrites them.
            nextBookmark = bookmark;
            maxRecordCount = bookmark;

            using (var db = _context.Open())
            {

                // pageSize and bookmark are numbers written straight into the SQL text.
                // @MaxRecordCount counts every row of CardInfoTable before the Visitor and
                // TypeOfCard filters, so it can be larger than the number of rows the pages yield.
                // ROW_NUMBER runs over the filtered set. Pages stay consistent only while no
                // matching rows are added or removed between calls. The LEFT JOINs keep cards that
                // have no personal-data or image row; their columns then come back NULL.
                // RealCardNumber is always selected as the constant 0.
                var sql = $@"
DECLARE @MaxRecordCount INT =
(
    SELECT ISNULL(COUNT(CardInfoID),0)
    FROM multiMAX.dbo.CardInfoTable
);

WITH ExportData AS
(
    SELECT
        @MaxRecordCount AS RecordCount,
        ROW_NUMBER() OVER (
            ORDER BY CHT.LastName, CHT.FirstName, CHT.CardID
        ) AS RowNum,

        -- CardHolder
        CHT.CardID                AS CardHolderID,
        CHT.FirstName,
        CHT.LastName,
        CHT.InitLet,
        CHT.EmployeeNumber,
        CHT.CompanyID,

        -- CardInfo
        CIT.CardInfoID,
        CIT.CustomerCodeNumber,
        CIT.CardNumber,
        CIT.CardNumberDisplay,
        CIT.CardIssueLevel,
        CIT.PINNumber,
		CIT.Inactive,
        CIT.ActiveDateTime,
        CIT.InactiveDateTime,
		
		-- Additional options
		CIT.CardWatch,
		CIT.AreaOccupancyCard,
		CIT.ConditionalCard,
		CIT.ExtendedAccess, -- ExtendedDoorTimes
		CIT.CommandCard,
		CHT.VisitorEscort,
		CIT.KeyCard,
		CIT.ExecutivePriv,
		CIT.ExemptAutoDelete,
		CIT.ExemptRandomSearch,
		CIT.ExemptAntiPassback,
		CIT.ExemptPIN,
		
		--Image
        CImgT.ImageFile as HasFaceImage,
        
		-- PersonalData
        PDT.PersonalData1,  PDT.PersonalData2,  PDT.PersonalData3,  PDT.PersonalData4,  PDT.PersonalData5,
        PDT.PersonalData6,  PDT.PersonalData7,  PDT.PersonalData8,  PDT.PersonalData9,  PDT.PersonalData10,
        PDT.PersonalData11, PDT.PersonalData12, PDT.PersonalData13, PDT.PersonalData14, PDT.PersonalData15,
        PDT.PersonalData16, PDT.PersonalData17, PDT.PersonalData18, PDT.PersonalData19, PDT.PersonalData20,
        PDT.PersonalData21, PDT.PersonalData22, PDT.PersonalData23, PDT.PersonalData24, PDT.PersonalData25,
        PDT.PersonalData26, PDT.PersonalData27, PDT.PersonalData28, PDT.PersonalData29, PDT.PersonalData30,
        PDT.PersonalData31, PDT.PersonalData32, PDT.PersonalData33, PDT.PersonalData34, PDT.PersonalData35,
        PDT.PersonalData36, PDT.PersonalData37, PDT.PersonalData38, PDT.PersonalData39, PDT.PersonalData40,
        PDT.PersonalData41, PDT.PersonalData42, PDT.PersonalData43, PDT.PersonalData44, PDT.PersonalData45,
        PDT.PersonalData46, PDT.PersonalData47, PDT.PersonalData48, PDT.PersonalData49, PDT.PersonalData50
    FROM multiMAX.dbo.CardHolderTable CHT
        INNER JOIN multiMAX.dbo.CardInfoTable CIT
            ON CHT.CardID = CIT.CardID
        LEFT JOIN multiMAX.dbo.PersonalDataFlatTable PDT
            ON PDT.CardID = CHT.CardID
		LEFT JOIN multiMAX.dbo.CardImageTable CImgT
            ON CImgT.CardID = CIT.CardID
    WHERE
        CHT.Visitor = 0
        AND ((2 & CIT.TypeOfCard) != 2)
)
SELECT TOP ({pageSize})
    E.*,
    0 AS RealCardNumber
FROM ExportData E
WHERE E.RowNum > {bookmark}
ORDER BY E.RowNum;
";

                // The reader is read forward once. Each row becomes one DcExportCardRaw, appended
                // in RowNum order.
                using (var dr = db.Select(sql))
                {
                    while (dr.Read())
                    {
                        // Columns are found by name, so the order of the SELECT list does not
                        // matter, but GetOrdinal throws if a column is renamed or removed from the
                        // query.
                        var recordCountOrdinal = dr.GetOrdinal("RecordCount");
                        var rowNumOrdinal = dr.GetOrdinal("RowNum");
                        var cardholderOrdinal = dr.GetOrdinal("CardHolderID");
                        var cardInfoIdOrdinal = dr.GetOrdinal("CardInfoID");
                        var companyIdOrdinal = dr.GetOrdinal("CompanyID");

                        var customerCodeNumberOrdinal = dr.GetOrdinal("CustomerCodeNumber");
                        var cardNumberOrdinal = dr.GetOrdinal("CardNumber");
                        var cardIssueLevelOrdinal = dr.GetOrdinal("CardIssueLevel");
                        var pinOrdinal = dr.GetOrdinal("PINNumber");
                        var inactiveOrdinal = dr.GetOrdinal("Inactive");
                        var activeDateTimeOrdinal = dr.GetOrdinal("ActiveDateTime");
                        var inactiveDateTimeOrdinal = dr.GetOrdinal("InactiveDateTime");

                        var cardWatchOrdinal = dr.GetOrdinal("CardWatch");
                        var areaOccupancyOrdinal = dr.GetOrdinal("AreaOccupancyCard");
                        var conditionalCardOrdinal = dr.GetOrdinal("ConditionalCard");
                        var extendedAccessOrdinal = dr.GetOrdinal("ExtendedAccess");
                        var commandCardOrdinal = dr.GetOrdinal("CommandCard");
                        var visitorEscortOrdinal = dr.GetOrdinal("VisitorEscort");
                        var keyCardOrdinal = dr.GetOrdinal("KeyCard");
                        var execPrivOrdinal = dr.GetOrdinal("ExecutivePriv");
                        var exemptAutoDoOrdinal = dr.GetOrdinal("ExemptAutoDelete");
                        var exemptRandomSearchOrdinal = dr.GetOrdinal("ExemptRandomSearch");
                        var exemptAntiPbOrdinal = dr.GetOrdinal("ExemptAntiPassback");
                        var exemptPinOrdinal = dr.GetOrdinal("ExemptPIN");
                        var hasFaceImageIndex = dr.GetOrdinal("HasFaceImage");

                        // NULL customer code, card number, issue level and PIN become 0, and NULL
                        // option flags become false, so every flag in the result has a value.
                        // Active is the negation of Inactive. ExtendedDoorTimes comes from the
                        // ExtendedAccess column, and VisitorEscort comes from the cardholder
                        // table, not the card table. Dates read from the reader have Kind
                        // Unspecified, and ToUniversalTime treats them as local time before
                        // QualifyForSsms. A NULL ActiveDateTime becomes SqlDateTime.MinValue and a
                        // NULL InactiveDateTime becomes SqlDateTime.MaxValue, converted the same
                        // way. HasFaceImage is false when the image join found no row.
                        var raw = new DcExportCardRaw
                        {
                            RecordCount = dr.GetInt32(recordCountOrdinal),
                            RowNum = dr.GetInt64(rowNumOrdinal),
                            CardHolderId = dr.GetInt32(cardholderOrdinal),
                            CardInfoId = dr.GetInt32(cardInfoIdOrdinal),
                            FirstName = dr["FirstName"] as string,
                            LastName = dr["LastName"] as string,
                            InitLet = dr["InitLet"] as string,
                            EmployeeNumber = dr["EmployeeNumber"] as string,
                            CompanyId = dr.GetInt32(companyIdOrdinal),

                            CustomerCode =
                                dr.IsDBNull(customerCodeNumberOrdinal)
                                    ? 0
                                    : dr.GetInt32(customerCodeNumberOrdinal),

                            CardNumber =
                                dr.IsDBNull(cardNumberOrdinal)
                                    ? 0
                                    : dr.GetInt32(cardNumberOrdinal),

                            CardIssueLevel =
                                dr.IsDBNull(cardIssueLevelOrdinal)
                                    ? (byte)0
                                    : dr.GetByte(cardIssueLevelOrdinal),

                            Pin =
                                dr.IsDBNull(pinOrdinal)
                                    ? 0
                                    : Convert.ToInt32(dr.GetValue(pinOrdinal)),

                            Active =
                                !Convert.ToBoolean(dr.GetValue(inactiveOrdinal)),

                            ActiveDate =
                                !dr.IsDBNull(activeDateTimeOrdinal)
                                    ? dr.GetDateTime(activeDateTimeOrdinal).ToUniversalTime().QualifyForSsms()
                                    : System.Data.SqlTypes.SqlDateTime.MinValue.Value.ToUniversalTime().QualifyForSsms(),

                            ExpiryDate =
                                !dr.IsDBNull(inactiveDateTimeOrdinal)
                                    ? dr.GetDateTime(inactiveDateTimeOrdinal).ToUniversalTime().QualifyForSsms()
                                    : System.Data.SqlTypes.SqlDateTime.MaxValue.Value.ToUniversalTime().QualifyForSsms(),

                            CardWatch = !dr.IsDBNull(cardWatchOrdinal)
                                ? Convert.ToBoolean(dr.GetValue(cardWatchOrdinal))
                                : false,
                            AreaOccupancyCard = !dr.IsDBNull(areaOccupancyOrdinal)
                                ? Convert.ToBoolean(dr.GetValue(areaOccupancyOrdinal))
                                : false,
                            ConditionalCard = !dr.IsDBNull(conditionalCardOrdinal)
                                ? Convert.ToBoolean(dr.GetValue(conditionalCardOrdinal))
                                : false,
                            ExtendedDoorTimes = !dr.IsDBNull(extendedAccessOrdinal)
                                ? Convert.ToBoolean(dr.GetValue(extendedAccessOrdinal))
                                : false,
                            CommandCard = !dr.IsDBNull(commandCardOrdinal)
                                ? Convert.ToBoolean(dr.GetValue(commandCardOrdinal))
                                : false,
                            VisitorEscort = !dr.IsDBNull(visitorEscortOrdinal)
                                ? Convert.ToBoolean(dr.GetValue(visitorEscortOrdinal))
                                : false,
                            KeyCard = !dr.IsDBNull(keyCardOrdinal)
                                ? Convert.ToBoolean(dr.GetValue(keyCardOrdinal))
                                : false,
                            Executive = !dr.IsDBNull(execPrivOrdinal)
                                ? Convert.ToBoolean(dr.GetValue(execPrivOrdinal))
                                : false,
                            ExemptAutoDelete = !dr.IsDBNull(exemptAutoDoOrdinal)
                                ? Convert.ToBoolean(dr.GetValue(exemptAutoDoOrdinal))
                                : false,
                            ExemptRandomSearch = !dr.IsDBNull(exemptRandomSearchOrdinal)
                                ? Convert.ToBoolean(dr.GetValue(exemptRandomSearchOrdinal))
                                : false,
                            ExemptAntiPassback = !dr.IsDBNull(exemptAntiPbOrdinal)
                                ? Convert.ToBoolean(dr.GetValue(exemptAntiPbOrdinal))
                                : false,
                            ExemptPIN = !dr.IsDBNull(exemptPinOrdinal)
                                ? Convert.ToBoolean(dr.GetValue(exemptPinOrdinal))
                                : false,
                            HasFaceImage = !dr.IsDBNull(hasFaceImageIndex) ? Convert.ToBoolean(dr.GetValue(hasFaceImageIndex)) : false
                        };
                        // The query supplies 0 here, so RealCardNumber becomes 0 rather than
                        // staying null for every row.
                        if (!dr.IsDBNull(dr.GetOrdinal("RealCardNumber")))
                        {
                            raw.RealCardNumber = Convert.ToUInt64(dr["RealCardNumber"]);
                        }

                        // A number found in the card's XML replaces that 0. This lookup runs once
                        // per row, on another SqlDatabase, while dr is still open; a page of 100
                        // rows therefore makes 100 extra lookups.
                        if (TryGetRealCardNumber(raw.CardInfoId, out var real))
                        {
                            raw.RealCardNumber = real;          // ovaj preferiraj
                        }

                        // Personal Data
                        for (int i = 1; i <= 50; i++)
                        {
                            // Columns PersonalData1 to PersonalData50 go to keys 0 to 49; for
                            // example, PersonalData7 goes to key 6. NULL columns add no entry, so
                            // a card with no personal-data row ends with an empty dictionary.
                            var colName = $"PersonalData{i}";
                            var ordinal = dr.GetOrdinal(colName);
                            if (ordinal >= 0 && !dr.IsDBNull(ordinal))
                            {
                                raw.PersonalData[i - 1] = dr.GetString(ordinal);
                            }
                        }

                        // Rows arrive in ascending RowNum, so after the loop nextBookmark holds
                        // the last row's number. Every row carries the same RecordCount.
                        nextBookmark = raw.RowNum;
                        maxRecordCount = raw.RecordCount;
                        result.Add(raw);
                    }
                }
            }

            return result;
        }
        /// <summary>
        /// Returns the access groups assigned to one cardholder, ordered by group name, each with
        /// its reader groups and readers. CompanyId -1 matches rows from any company; any other
        /// value limits the rows to that company. Links whose group cross-reference has MaintFlag 2
        /// are left out. Each result's CompanyID is the argument itself, so a call with -1 produces
        /// groups whose CompanyID is -1.
        /// </summary>
        public List<XML_CardAccessGroup> GetAccessGroups(int cardholderId, int CompanyId)
        {
            List<XML_CardAccessGroup> xml_CardAccessGroups = new List<XML_CardAccessGroup>();
            using (SqlDatabase sqlDatabase = _context.Open())
            {
                // Both ids are written into DECLARE statements and then used as variables in the
                // WHERE clause.
                string query = $@"declare @CardIDParam int = {cardholderId}
										declare @CompanyIDParam int = {CompanyId}
										SELECT
											XR.CardID,
											XR.CardHolderAccessXrID,
											XR.AltActiveDate,
											XR.AltInactiveDate,
											XR.IsValid,
											XR.AccessID,
											XR.IsEnabled,
											AGXR.RegionID,
											AGXR.AccessGroupID,
											AG.AccessGroupName, 
											AGXR.MaintFlag,
											XR.ActivateAtThreatLevel,
											XR.DeactivateAtThreatLevel,
											XR.IsThreatValid,
											Inactive
										FROM multiMAX.dbo.CardHolderAccessXrTable XR 
											INNER JOIN multiMAX.dbo.CardHolderAccessGroupXrTable AGXR ON AGXR.CardHolderAccessXrID = XR.CardHolderAccessXrID AND AGXR.MaintFlag <> 2
												INNER JOIN multiMAX.dbo.AccessGroupTable AG ON AGXR.AccessGroupID = AG.AccessGroupID 
										WHERE XR.CardID = @CardIDParam AND 
												((@CompanyIDParam <> -1 AND XR.CompanyID = @CompanyIDParam) OR (@CompanyIDParam = -1)) 
										ORDER BY AG.AccessGroupName";
                // A DataTable holds all its rows in memory before the loop starts, so the nested
                // lookups below do not share a reader with this query.
                DataTable dataTable = sqlDatabase.FillDataTable(query);
                foreach (DataRow row in dataTable.Rows)
                {
                    // Each value is turned into a string and then parsed. A NULL in AccessGroupID,
                    // AccessID or CardID becomes an empty string, which int.Parse rejects. The
                    // dates are parsed back from their string form using the current culture.
                    int id = int.Parse(row["AccessGroupID"].ToString());
                    // ReaderGroups and Readers each run one more query, so n access groups cost 2n
                    // extra round trips.
                    XML_CardAccessGroup xml_CardAccessGroup = new XML_CardAccessGroup()
                    {
                        AccessID = int.Parse(row["AccessID"].ToString()),
                        AccessGroupDescription = row["AccessGroupName"].ToString(),
                        AccessGroupID = id,
                        CardID = int.Parse(row["CardID"].ToString()),
                        CompanyID = CompanyId,
                        Enabled = Convert.ToBoolean(row["IsEnabled"]),
                        Valid = Convert.ToBoolean(row["IsValid"]),
                        ActiveDate = Convert.ToDateTime(row["AltActiveDate"].ToString()),
                        InactiveDate = Convert.ToDateTime(row["AltInactiveDate"].ToString()),
                        ReaderGroups = GetReaderGroupsByAccessGroupID(id).ToArray(),
                        Readers = GetReadersByAccessGroupID(id).ToArray()
                    };
                    xml_CardAccessGroups.Add(xml_CardAccessGroup);
                }
            }
            return xml_CardAccessGroups;
        }

        /// <summary>
        /// Builds one SsmsCompany per distinct CompanyID from the GetAllCompany rows and collects
        /// every CustomerCode of that company. Example: rows (5, A, 10) and (5, A, 11) give a
        /// single company 5 named A with codes [10, 11]. The first row seen sets the name; later
        /// rows only add their code, repeats included. Companies keep the order of their first row.
        /// </summary>
        public List<SsmsCompany> GetSsmsCompanies()
        {
            var companies = new List<SsmsCompany>();

            using (SqlDatabase sqlDatabase = _context.Open())
            {
                using (SqlDataReader reader = sqlDatabase.Select(DataConnectQueries.GetAllCompany))
                {
                    while (reader.Read())
                    {
                        var companyTableIdOrdinal = reader.GetOrdinal("CompanyTableID");
                        var companyIdOrdinal = reader.GetOrdinal("CompanyID");
                        var companyNameOrdinal = reader.GetOrdinal("CompanyName");
                        var customerCodeCompany = reader.GetOrdinal("CustomerCode");

                        var ssmsCompany = new SsmsCompany();

                        // GetString and GetInt32 throw on NULL, so the query has to return a name,
                        // an id and a code on every row.
                        ssmsCompany.Name = reader.GetString(companyNameOrdinal);
                        ssmsCompany.Id = reader.GetInt32(companyIdOrdinal);
                        // The new object starts with this row's code. If the id already exists,
                        // the object is dropped and only the code is kept.
                        ssmsCompany.CustomerCodes = new List<int>
                        {
                            reader.GetInt32(customerCodeCompany)
                        };
                        // Each row scans the list built so far to find its company.
                        if (companies.Any(c => c.Id == ssmsCompany.Id))
                        {
                            companies.FirstOrDefault(c => c.Id == ssmsCompany.Id).CustomerCodes.Add(reader.GetInt32(customerCodeCompany));
                        }
                        else
                        {
                            companies.Add(ssmsCompany);
                        }
                    }
                }
            }

            return companies;
        }

        /// <summary>
        /// Returns one CardFormat per row of GetAllCardFormat, in the order the query returns them.
        /// </summary>
        public List<CardFormat> GetCardFormats()
        {
            var cardFormats = new List<CardFormat>();
            using (SqlDatabase sqlDatabase = _context.Open())
            {
                using (SqlDataReader reader = sqlDatabase.Select(DataConnectQueries.GetAllCardFormat))
                {
                    while (reader.Read())
                    {
                        var cardFormatIdOrdinal = reader.GetOrdinal("FormatID");
                        var cardFormatDisplayTextOrdinal = reader.GetOrdinal("DisplayText");

                        var formatId = reader.GetInt32(cardFormatIdOrdinal);

                        // DisplayText is passed as the first constructor argument and FormatID as
                        // the third.
                        var cardFormat = new CardFormat(reader.GetString(cardFormatDisplayTextOrdinal), "", formatId);

                        cardFormats.Add(cardFormat);
                    }
                }
            }

            return cardFormats;
        }

        /// <summary>
        /// Maps each row of GetReaderGroupsTable to an XML_CardReaderGroup, keeping that query's
        /// order by reader-group name.
        /// </summary>
        private List<XML_CardReaderGroup> GetReaderGroupsByAccessGroupID(int AccessGroupID)
        {
            List<XML_CardReaderGroup> readerGroups = new List<XML_CardReaderGroup>();
            foreach (DataRow row in GetReaderGroupsTable(AccessGroupID).Rows)
            {
                XML_CardReaderGroup xml_CardReaderGroup = new XML_CardReaderGroup()
                {
                    ReaderGroupID = int.Parse(row["ReaderGroupID"].ToString()),
                    ReaderGroupDescription = row["ReaderGroupName"].ToString(),
                    TimeCodeID = int.Parse(row["TimeCodeID"].ToString()),
                    TimeCodeDescription = row["TimeCodeName"].ToString()
                };
                readerGroups.Add(xml_CardReaderGroup);
            }
            return readerGroups;
        }

        /// <summary>
        /// Maps each row of GetReadersTable to an XML_CardReader, keeping that query's order by
        /// reader name.
        /// </summary>
        private List<XML_CardReader> GetReadersByAccessGroupID(int AccessGroupID)
        {
            List<XML_CardReader> readers = new List<XML_CardReader>();
            foreach (DataRow row in GetReadersTable(AccessGroupID).Rows)
            {
                XML_CardReader xml_CardReader = new XML_CardReader()
                {
                    ReaderID = int.Parse(row["ReaderID"].ToString()),
                    ReaderDescription = row["ReaderName"].ToString(),
                    TimeCodeID = int.Parse(row["TimeCodeID"].ToString()),
                    TimeCodeDescription = row["TimeCodeName"].ToString()
                };
                readers.Add(xml_CardReader);
            }
            return readers;
        }
        /// <summary>
        /// Loads the reader groups of one access group together with their time codes. The inner
        /// joins drop any link whose reader-group or time-code row is missing.
        /// </summary>
        private DataTable GetReaderGroupsTable(int AccessGroupID)
        {
            string query = $@"declare @AccessGroupIDParam int = {AccessGroupID}
										SELECT  AccessReader.AccessGroupReaderGroupXrID, ReaderGroupTable.ReaderGroupID , ReaderGroupTable.ReaderGroupName, 
											AccessReader.TimeCodeID, TimeCodeTable.TimeCodeName, AccessGroupTable.AccessGroupID, AccessReader.MaintFlag, AccessReader.RegionId		
										FROM multiMAX.dbo.AccessGroupTable 
											INNER JOIN multiMAX.dbo.AccessGroupReaderGroupXrTable AccessReader ON AccessGroupTable.AccessGroupID = AccessReader.AccessGroupID
												INNER JOIN multiMAX.dbo.ReaderGroupTable ON AccessReader.ReaderGroupID = ReaderGroupTable.ReaderGroupID 
													INNER JOIN multiMAX.dbo.TimeCodeTable ON AccessReader.TimeCodeID = TimeCodeTable.TimeCodeID
										WHERE AccessGroupTable.AccessGroupID = @AccessGroupIDParam
										ORDER BY ReaderGroupTable.ReaderGroupName";

            // The table is returned from inside the using block; its rows stay readable after the
            // SqlDatabase is disposed because a DataTable holds them in memory.
            using (SqlDatabase sqlDatabase = _context.Open())
            {
                return sqlDatabase.FillDataTable(query);
            }
        }

        /// <summary>
        /// Loads the readers of one access group with their time codes, ordered by reader name. The
        /// inner joins drop links whose reader or time-code row is missing.
        /// </summary>
        private DataTable GetReadersTable(int AccessGroupID)
        {
            string query = $@"declare @AccessGroupIDParam int = {AccessGroupID}
										SELECT AccessReader.AccessGroupReaderXrID, ReaderTable.ReaderID, ReaderTable.ReaderName, AccessReader.TimeCodeID, 
											TimeCodeTable.TimeCodeName, ReaderTable.CardRelayReader, AccessReader.RelayGroupID,  
											ReaderTable.NodeID, AccessReader.MaintFlag
										FROM multiMAX.dbo.AccessGroupTable 
											INNER JOIN multiMAX.dbo.AccessGroupReaderXrTable AccessReader ON AccessGroupTable.AccessGroupID = AccessReader.AccessGroupID 
												INNER JOIN multiMAX.dbo.ReaderTable ON AccessReader.ReaderID = ReaderTable.ReaderID 
													INNER JOIN multiMAX.dbo.TimeCodeTable ON AccessReader.TimeCodeID = TimeCodeTable.TimeCodeID
										WHERE AccessGroupTable.AccessGroupID = @AccessGroupIDParam
										ORDER BY ReaderTable.ReaderName";

            using (SqlDatabase sqlDatabase = _context.Open())
            {
                return sqlDatabase.FillDataTable(query);
            }
        }
    }
}
