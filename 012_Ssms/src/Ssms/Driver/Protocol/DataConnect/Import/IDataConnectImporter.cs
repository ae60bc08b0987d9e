/*
 * Contract for writing a card import row with its real card number and reading import records back
 * by record count.
 */
using SSMS.Driver.Protocol.DataConnect.Model;

namespace SSMS.Driver.Protocol.DataConnect.Import
{
    public interface IDataConnectImporter
    {
        int InsertDataImportWithCardNumber(DataConnectCardImportModel model, ulong realCardNumber);
        ImportRecord GetImportRecord(int recordCount);
    }
}
