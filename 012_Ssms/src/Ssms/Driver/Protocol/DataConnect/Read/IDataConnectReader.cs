/*
 * Read-side contract for the connect database: resolving a card info ID to its real card number,
 * paging through export cards with a bookmark, and listing access groups, companies and card
 * formats.
 */
using System.Collections.Generic;
using QUARIRIA.XMLSchemaLibrary;
using SSMS.Driver.Import;
using SSMS.Driver.Protocol.DataConnect.Model;
using SSMS.Schema.Nodes;

namespace SSMS.Driver.Protocol.DataConnect.Read
{
    public interface IDataConnectReader
    {
        bool TryGetRealCardNumber(int cardInfoId, out ulong realCardNumber);
        IReadOnlyList<DcExportCardRaw> GetAllExportCards(int pageSize, long bookmark, out long nextBookmark, out long maxRecordCount);
        List<XML_CardAccessGroup> GetAccessGroups(int cardholderId, int CompanyId);
        List<SsmsCompany> GetSsmsCompanies();
        List<CardFormat> GetCardFormats();
    }
}
