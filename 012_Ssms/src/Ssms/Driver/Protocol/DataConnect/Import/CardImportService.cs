/*
 * Writes one card record into the DataConnect import tables and reads back how that import went.
 * InsertDataImportWithCardNumber builds a positional argument list for
 * DataConnectQueries.InsertDataImportSql and runs it inside a transaction. The identity value the
 * insert returns is used as the record's RecordCount. For card formats that carry the number in a
 * user-defined field, a second row keyed by that RecordCount goes to UserDefinedDataImportTable in
 * the same transaction. GetImportRecord later looks up the row by that RecordCount to report its
 * status and the matching message.
 */
using SSMS.Driver.Protocol.DataConnect.Infrastructure;
using SSMS.Driver.Protocol.DataConnect.Model;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SSMS.Driver.Protocol.DataConnect.Import
{
    public sealed class CardImportService : IDataConnectImporter
    {
        /// <summary>
        /// A new connection is opened in each public method and disposed when it ends, so no
        /// connection or transaction is held between calls.
        /// </summary>
        private readonly DataConnectContext _context;
        /// <summary>
        /// The reference is kept rather than copied, so changes made to the settings object later
        /// affect later imports.
        /// </summary>
        private readonly DataConnectSettings _settings;

        public CardImportService(
            DataConnectContext context,
            DataConnectSettings settings)
        {
            _context = context;
            _settings = settings;
        }

        public int InsertDataImportWithCardNumber(
        DataConnectCardImportModel model,
        ulong realCardNumber)
        {
            using (var db = _context.Open())
            {
                db.BeginTransaction("");
                try
                {
                    // True only when a card-number UDF is configured and the format is between 150
                    // and 254 inclusive; for example, field id 4 with format 200 gives true, while
                    // format 149 or field id 0 gives false.
                    var useSecondaryCardNumberUdf = (_settings.CardNumberFieldId > 0
                        && model.CardFormatId >= 150 && model.CardFormatId <= 254);
                    // Each list index becomes @pN in order, so items must be added exactly in
                    // @p0..@p71 order, not in SQL column order.
                    var args = new List<object>
                    {
                        // ===== String / Identity =====
                        model.LastName,
                        model.FirstName,
                        model.InitLet ?? (object)DBNull.Value,
                        model.CompanyId,
                        model.CardIssueLevel ?? (object)DBNull.Value,
                        model.EmployeeReference ?? (object)DBNull.Value,
                        model.Pin
                    };

                    // ===== PersonalData1 → PersonalData50 =====
                    for (int i = 1; i <= 50; i++)
                    {
                        // Keys 1 to 50 fill PersonalData1 to PersonalData50 (@p7 to @p56), and
                        // other keys are ignored; for example, {3: "x"} puts "x" in @p9 and NULL
                        // in the other 49 slots.
                        if (model.PersonalData != null
                         && model.PersonalData.TryGetValue(i, out var value))
                        {
                            // Insert as NULL if the string is null
                            args.Add(value ?? (object)DBNull.Value);
                        }
                        else
                        {
                            args.Add(DBNull.Value);
                        }
                    }

                    // ===== Dates =====
                    args.Add(model.ActiveDate);
                    args.Add(model.ExpiryDate);

                    // ===== Access / config =====
                    args.Add(model.ReaderGroupId ?? (object)DBNull.Value);
                    args.Add(model.TimeCodeId ?? (object)DBNull.Value);

                    // ===== Import control =====
                    args.Add(model.RecordRequest);
                    args.Add(model.ImportNow ? 1 : 0);
                    args.Add(model.CardFormatId);
                    // When multiple cards are enabled and the number goes to the UDF, CustomerCode
                    // is sent as 0 instead of the model's value.
                    if (_settings.MultipleCardsEnabled && useSecondaryCardNumberUdf)
                    {
                        args.Add(0);
                    }
                    else
                    {
                        args.Add(model.CustomerCode);
                    }
                    args.Add(model.AreaID ?? (object)DBNull.Value);
                    args.Add(model.AccessGroupId ?? (object)DBNull.Value);
                    // An empty string is stored as NULL, the same as a null one.
                    if (string.IsNullOrEmpty(model.Face))
                        args.Add((object)DBNull.Value);
                    else
                        args.Add(model.Face);
                    // This is @p68, the CardNumber column; it is 0 when the real number is written
                    // to the UDF row below.
                    if (useSecondaryCardNumberUdf)
                    {
                        args.Add(0);
                    }
                    else
                    {
                        args.Add(model.CardNumber);
                    }
                    args.Add(model.Lost ? 1 : 0);
                    // A null nullable flag counts as false and is sent as 0.
                    args.Add((model.ExtendedDoorTimes ?? false) ? 1 : 0);
                    args.Add((model.CommandCard ?? false) ? 1 : 0);
                    // The batch ends with SELECT SCOPE_IDENTITY(), so the scalar is the new row's
                    // identity and is returned as RecordCount.
                    var sql = DataConnectQueries.InsertDataImportSql;

                    // returns RecordCount
                    var recordCount = db.SelectScalar<int>(sql, 0, null, args.ToArray());

                    // there could be a number of UDFs to be imported. If we are dealing with a FormatID > = 150 insert the card number
                    // into the UDF
                    // Insert number to UDF
                    if (useSecondaryCardNumberUdf)
                    {
                        // Links to the row just inserted through recordCount and stores
                        // realCardNumber cast to long; the bool, date and string value columns get
                        // 0, SqlDateTime.MinValue and an empty string.
                        db.Exec(
                            DataConnectQueries.InsertUdfNumber,
                            recordCount,
                            _settings.CardNumberFieldId,
                            (long)realCardNumber,
                            0,
                            System.Data.SqlTypes.SqlDateTime.MinValue,
                            string.Empty);
                    }
                    db.CommitTransaction();
                    return recordCount;
                }
                catch
                {
                    // Rolling back means a failed UDF insert also removes the DataImportTable row,
                    // so a record never stays without its card number; the exception is then
                    // rethrown to the caller.
                    db.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// If no row matches, the result keeps its defaults: status 0 and an empty message.
        /// </summary>
        public ImportRecord GetImportRecord(int recordCount)
        {
            using (var db = _context.Open())
            {
                var record = new ImportRecord
                {
                    RecordCount = recordCount,
                    RecordStatus = 0,
                    StatusMessage = string.Empty,
                };

                using (var reader = db.Select(
                    @"SELECT TOP 1
                               dit.RecordStatus,
                               dit.RecordCount,
                               mt.Message
                        FROM multiMAXImport.dbo.DataImportTable dit
                        left join multiMAXImport.dbo.MessageTable mt
                        on dit.RecordStatus = mt.RecordStatus
                        WHERE RecordCount = @p0",
                    recordCount))
                {
                    // Only the first row is read, since the query asks for TOP 1.
                    if (reader.Read())
                    {
                        var ordinalStatus = reader.GetOrdinal("RecordStatus");
                        var ordinalMessage = reader.GetOrdinal("Message");

                        // Convert.ToInt32 accepts any numeric column type, and NULL becomes 0.
                        record.RecordStatus =
                            reader.IsDBNull(ordinalStatus)
                                ? 0
                                : Convert.ToInt32(reader.GetValue(ordinalStatus));

                        // The left join gives NULL Message when the status has no entry in
                        // MessageTable, which is returned as an empty string.
                        record.StatusMessage =
                            reader.IsDBNull(ordinalMessage)
                                ? ""
                                : reader.GetString(ordinalMessage);


                    }


                }
                return record;
            }
        }


        /// <summary>
        /// Gives each action its short code (Add 0, AddOrUpdate 72, Delete 42, ForceInactive 2,
        /// ForceActive 5); any other enum value throws ArgumentOutOfRangeException.
        /// </summary>
        private static short MapRecordRequest(DataConnectCardAction action)
        {
            switch (action)
            {
                case DataConnectCardAction.Add:
                    return 0;
                case DataConnectCardAction.AddOrUpdate:
                    return 72;
                case DataConnectCardAction.Delete:
                    return 42;
                case DataConnectCardAction.ForceInactive:
                    return 2;
                case DataConnectCardAction.ForceActive:
                    return 5;
                default:
                    throw new ArgumentOutOfRangeException(nameof(action), action, null);
            }
        }
    }
}
