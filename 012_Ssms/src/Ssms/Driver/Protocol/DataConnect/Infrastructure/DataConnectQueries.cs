/*
 * Holds the SQL text used by the DataConnect import code. Every query uses positional @pN
 * parameters, so the caller's argument order decides which value goes to which placeholder. The
 * insert into DataImportTable returns the new identity, and the UDF and face inserts use that
 * value as RecordCount to link their rows to the card record. Most statements name the
 * multiMAXImport database, but the card-format query reads from multiMAX. The card-info XML query
 * names no database, so it runs against the connection's default one.
 */
namespace SSMS.Driver.Protocol.DataConnect.Infrastructure
{
    internal static class DataConnectQueries
    {
        public const string InsertDataImportSql = @"
INSERT INTO multiMAXImport.dbo.DataImportTable
(
    LastName,
    FirstName,
    InitLet,
    CardNumber,
    CompanyID,
    CardIssueLevel,
    EmployeeReference,
    PIN,

    PersonalData1,  PersonalData2,  PersonalData3,  PersonalData4,  PersonalData5,
    PersonalData6,  PersonalData7,  PersonalData8,  PersonalData9,  PersonalData10,
    PersonalData11, PersonalData12, PersonalData13, PersonalData14, PersonalData15,
    PersonalData16, PersonalData17, PersonalData18, PersonalData19, PersonalData20,
    PersonalData21, PersonalData22, PersonalData23, PersonalData24, PersonalData25,
    PersonalData26, PersonalData27, PersonalData28, PersonalData29, PersonalData30,
    PersonalData31, PersonalData32, PersonalData33, PersonalData34, PersonalData35,
    PersonalData36, PersonalData37, PersonalData38, PersonalData39, PersonalData40,
    PersonalData41, PersonalData42, PersonalData43, PersonalData44, PersonalData45,
    PersonalData46, PersonalData47, PersonalData48, PersonalData49, PersonalData50,

    ActiveDate,
    ExpiryDate,

    ReaderGroupID,
    TimeCodeID,

    RecordRequest,
    RecordStatus,
    ImportNow,
    CardFormat,
    CustomerCode,
	AreaID,
	AccessCodeID,
	FaceFile,
	Lost,
	CIT.ExtendedAccess, -- ExtendedDoorTimes
	CIT.CommandCard
)
VALUES
(
    @p0,   -- LastName
    @p1,   -- FirstName
    @p2,   -- InitLet
    @p68,     -- CardNumber
    @p3,   -- CompanyID
    @p4,   -- CardIssueLevel
    @p5,   -- EmployeeReference
    @p6,   -- PIN

    -- ===== PersonalData1 → PersonalData50 =====
    @p7,  @p8,  @p9,  @p10, @p11,
    @p12, @p13, @p14, @p15, @p16,
    @p17, @p18, @p19, @p20, @p21,
    @p22, @p23, @p24, @p25, @p26,
    @p27, @p28, @p29, @p30, @p31,
    @p32, @p33, @p34, @p35, @p36,
    @p37, @p38, @p39, @p40, @p41,
    @p42, @p43, @p44, @p45, @p46,
    @p47, @p48, @p49, @p50, @p51,
    @p52, @p53, @p54, @p55, @p56,

    -- ===== Dates =====
    @p57, -- ActiveDate
    @p58, -- ExpiryDate

    -- ===== Access =====
    @p59, -- ReaderGroupID
    @p60, -- TimeCodeID

    -- ===== Import control =====
    @p61, -- RecordRequest
    0,    -- RecordStatus
    @p62, -- ImportNow
    @p63, -- CardFormat
    @p64,  -- CustomerCode
	@p65, --AreaID
	@p66, --AccessGroupId
	@p67, --FaceFile
	@p69, --Lost
	@p70, --ExtendedDoorTimes
	@p71  --CommandCard
);

SELECT SCOPE_IDENTITY();
";

        public static readonly string InsertUdfNumber = @"
INSERT INTO [MultiMAXImport].dbo.UserDefinedDataImportTable
(
	RecordCount,
	UserDefinedFieldId,
	ImportNumberValue,
	ImportBoolValue,
	ImportDateTimeValue,
	ImportStringValue
)
VALUES
(
	@p0,
	@p1,
	@p2,
	@p3,
	@p4,
	@p5
);
";
        /// <summary>
        /// Keyed by RecordCount like the UDF rows, so it must run after the parent insert has
        /// returned its identity.
        /// </summary>
        public static readonly string InsertFaceImage = @"
INSERT INTO [MultiMAXImport].dbo.[CardFaceImportTable]
(
	RecordCount,
	Face
)
VALUES
(
	@p0,
	@p1
);
";
        // Expects a single column result set with the raw XML in the first column
        public static readonly string GetCardInfoXmlByCardInfoId = @"
SELECT XmlProperties
FROM CardInfoXmlPropertiesTable
WHERE CardInfoID = @p0;
";

        /// <summary>
        /// Rows come back sorted by CompanyID.
        /// </summary>
        public static readonly string GetAllCompany =
                @"
SELECT [CompanyTableID]
      ,[CompanyID]
      ,[CompanyName]
      ,[CustomerCode]
FROM [multiMAXImport].[dbo].[CompanyTable]
ORDER BY CompanyID
";

        /// <summary>
        /// This query has no ORDER BY, so row order is not defined.
        /// </summary>
        public static readonly string GetAllCardFormat =
            @"
SELECT [CardTypeID]
      ,[FormatID]
      ,[DisplayText]
      ,[Type]
      ,[Enabled]
      ,[AID]
      ,[Mask]
      ,[System]
      ,[USN]
      ,[CompanyID]
      ,[CardDataLayoutId]
  FROM [multiMAX].[dbo].[CardTypeTable]
";
    }
}
