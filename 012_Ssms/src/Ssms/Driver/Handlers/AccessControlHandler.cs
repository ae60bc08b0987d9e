/*
 * Changes reach the host in two ordered passes inside one access-control database context: access
 * groups first, then the cardholders built from changed users and cards. The cardholder pass reads
 * the group-to-access-code mapping that the group pass has just committed. Problems that are not
 * lost communication are gathered in a shared failure list, logged, and written as one
 * DownloadFailure status on the root server node, which is cleared when the list is empty. Host
 * imports run in the background, so both cardholder routes poll the host until it reports a result
 * or the timeout runs out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using QUARIRIA.MessageQueues.Constants;
using QUARIRIA.XMLSchemaLibrary;
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Common.Logger;
using Solrovia.Unison.Driver;
using Solrovia.Unison.Driver.AccessControl;
using Solrovia.Unison.Driver.Node;
using Solrovia.Unison.Model.Entities;
using SSMS.Driver.Protocol;
using SSMS.Driver.Protocol.DataConnect;
using SSMS.Driver.Protocol.DataConnect.Infrastructure;
using SSMS.Driver.Protocol.DataConnect.Model;
using SSMS.Schema;
using SSMS.Schema.Nodes;
using SSMS.Schema.Properties;
using SSMS.Schema.Statuses;

namespace SSMS.Driver.Handlers
{
    /// <summary>
    /// Sends Unison's access groups (as SSMS access codes) and users with their cards (as SSMS
    /// cardholders) to the host, through DataConnect when the server uses it, else through the
    /// web service. Failures other than lost communication set the download failure status and
    /// still return true; a lost connection returns false so the changes are offered again.
    /// </summary>
    public class AccessControlHandler : IAccessControlChangeHandler<SsmsServer>
    {
        /// <summary>
        /// With these values each import wait sleeps at most 30 times (waited 0, 1000 … 29000)
        /// before giving up.
        /// </summary>
        private const int ImportTimeoutMs = 30000;
        private const int PollIntervalMs = 1000;

        private readonly ILogChannel _log;

        public AccessControlHandler()
        {
            _log = DriverContext.Current.Log().GetChannel("AccessControlHandler");
        }

        /// <summary>
        /// Nothing is sent while a user-access import holds the download lock.
        /// </summary>
        public bool Synchronize(INodeContext nc, IEnumerable<AccessControlChange> allData)
        {
            // long.MaxValue is the lock marker. The && short-circuits, so Send is never reached
            // and false is returned while the lock is held.
            return DriverContext.Current.DownloadUserAccessFromVersion() != long.MaxValue && Send(allData.ToList());
        }

        public bool Update(INodeContext nc, AccessControlChangeSet changeSet)
        {
            // Any change set older than the version to download from returns false without
            // sending. While the version is long.MaxValue, practically no set passes.
            return changeSet.Version >= DriverContext.Current.DownloadUserAccessFromVersion() && Send(changeSet.ToList());
        }

        private bool Send(List<AccessControlChange> changes)
        {
            var context = DriverContext.Current;
            var service = context.GetQUARIRIAService();
            // A missing service is reported as false, the same as lost communication.
            if (service == null) return false;

            var root = context.NodeSnapshot().Get().Root;
            var status = context.StatusWriter().For(root);
            // Cards are exported to the first company chosen for the server.
            var companyId = service.CompanyIds.FirstOrDefault();
            if (companyId == 0)
            {
                status.Set<SsmsServerStatuses>(s => s.DownloadFailure, true, Resource.DownloadFail_CompanyNameNotSelected);
                // Returning true lets the changes count as handled; the status carries the reason
                // instead.
                return true;
            }

            var failures = new List<string>();
            bool sent;
            using (var db = context.AccessControlContextFactory().New())
            {
                // The && skips the cardholder pass if the group pass returned false. The group
                // pass runs first because ToCardHolder looks up access code ids that it may just
                // have mapped.
                sent = SendAccessGroups(db, service, changes, companyId, failures)
                    && SendCardHolders(db, service, (SsmsServer)root.PropertyData, changes, companyId, failures);
            }

            failures.ForEach(f => _log.Warning(f));
            // Writing false when nothing failed clears a failure left by an earlier send.
            status.Set<SsmsServerStatuses>(s => s.DownloadFailure, failures.Count > 0, string.Join(Environment.NewLine, failures));
            return sent;
        }

        private bool SendAccessGroups(IAccessControlContext db, SsmsWebService service, List<AccessControlChange> changes, int companyId, List<string> failures)
        {
            // FindAccesCodeId returns a negative value when a Unison group has no SSMS access code
            // yet, as the < 0 checks below rely on.
            var idMap = DriverContext.Current.GetAccessGroupIdMapper();
            var nodes = DriverContext.Current.NodeSnapshot().Get().WithType<SsmsNode>().ToList();
            foreach (var change in changes.Where(c => c.EntityType == AccessControlEntityType.AccessGroup))
            {
                var group = db.AccessGroups.FirstOrDefault(g => g.Pk == change.EntityPk);
                var accessCodeId = idMap.FindAccesCodeId(change.EntityPk);
                // A group counts as removed when it no longer exists, is soft-deleted, or the
                // change itself is a removal.
                var remove = group == null || group.IsDeleted || change.ChangeType == AccessControlChangeType.Removed;
                // A group the host never had needs no removal.
                if (remove && accessCodeId < 0) continue;

                // Members that do not resolve to an SSMS node in the current snapshot are dropped.
                // A removal sends empty reader and reader-group lists.
                var members = remove
                    ? new List<UnisonNode<SsmsNode>>()
                    : group.AccessGroupMembers.Where(m => !m.IsDeleted).Select(m => nodes.FirstOrDefault(n => n.Pk == m.AccessNodeFk)).Where(n => n != null).ToList();
                // Math.Max sends 0 as the id of a code the host does not have yet, e.g. -1 becomes
                // 0.
                var document = new XML_EditAccessCodeDocument
                {
                    EditModeEnumerated = remove ? enEditMode.DELETE_ALL : enEditMode.NEW_OR_SAVE,
                    AccessCodeID = Math.Max(accessCodeId, 0),
                    AccessCodeName = group?.Name,
                    Readers = members.Where(n => n.PropertyData.NodeType == SSMNodeType.READER_DEVICE).Select(n => new XML_EditReader { ReaderID = n.PropertyData.Id }).ToArray(),
                    ReaderGroups = members.Where(n => n.PropertyData.NodeType == SSMNodeType.READER_GROUP_DEVICE).Select(n => new XML_EditReaderGroup { ReaderGroupID = n.PropertyData.Id }).ToArray()
                };

                var ack = service.EditAccessCodes(document, companyId);
                if (!ack)
                {
                    // Returning here skips idMap.Commit below, so mappings changed earlier in this
                    // pass are not committed by this method.
                    if (ack.IsCommunicationError) return false;
                    failures.Add(string.Format(Resource.SSMS_AccessGroupID, group?.Name ?? change.EntityPk.ToString()) + " " + ack.FailureReason);
                }
                else if (remove)
                {
                    // The mapping is dropped only after the host confirmed the delete.
                    idMap.DeleteMap(change.EntityPk);
                }
                else if (accessCodeId < 0)
                {
                    // The host numbers a new access code itself: it is found by its name among the
                    // company's codes that no group maps yet.
                    var created = service.GetAccessCodes().Data?.LastOrDefault(a => a.CompanyID == companyId && a.AccessGroupDescription == group.Name && idMap.FindReverse(a.AccessGroupID) == null);
                    // If no match is found, the group stays unmapped, and its next change is again
                    // sent as a new code with id 0.
                    if (created != null) idMap.UpdateOrCreateMap(change.EntityPk, created.AccessGroupID);
                }
            }

            idMap.Commit();
            return true;
        }

        private bool SendCardHolders(IAccessControlContext db, SsmsWebService service, SsmsServer server, List<AccessControlChange> changes, int companyId, List<string> failures)
        {
            // The set takes users changed directly plus owners of changed cards. A user reached
            // both ways is sent once.
            var userPks = new HashSet<int>(changes.Where(c => c.EntityType == AccessControlEntityType.User).Select(c => c.EntityPk));
            var cardPks = changes.Where(c => c.EntityType == AccessControlEntityType.Card).Select(c => c.EntityPk).ToList();
            foreach (var userFk in db.Cards.Where(c => cardPks.Contains(c.Pk)).Select(c => c.UserFk).ToList())
                userPks.Add(userFk);
            // With no affected users, nothing is sent and the pass counts as done.
            if (userPks.Count == 0) return true;

            var root = DriverContext.Current.NodeSnapshot().Get().Root;
            // The card-profile mappings are read from data stored on the root node under
            // ALL_MAP_CARD_PROFILES.
            var profiles = MapCardProfile.DeserializeList(DriverContext.Current.NodeDataProvider().For(root).Get(Constants.ALL_MAP_CARD_PROFILES));
            var accessMap = DriverContext.Current.GetAccessGroupIdMapper();
            var users = db.Users.Where(u => userPks.Contains(u.Pk)).ToList();
            var records = new List<(XML_ImportDataCardHolder holder, MapCardProfile profile, ulong number)>();
            foreach (var user in users)
            {
                foreach (var card in user.Cards)
                {
                    // Only cards on a profile mapped to an SSMS card format are SSMS cards.
                    var profile = profiles.FirstOrDefault(p => p.CardProfilePk == card.CardProfileFk);
                    // Cards on unmapped profiles are skipped for every request, deletions
                    // included.
                    if (profile == null) continue;

                    // The number is decoded with the profile's non-deleted CardNumber field; a
                    // profile without one yields 0.
                    var number = card.CardProfile?.CardProfileFields.FirstOrDefault(f => f.FieldType == (int)CardProfileFieldType.CardNumber && !f.IsDeleted)?.FromByteString(card.CardNumber) ?? 0;
                    // Deletion wins over inactivity. For example, an active card of a deleted user
                    // is sent as DeleteTheCard, and a non-active card of a live user as
                    // MakeCardInactive.
                    var request = user.IsDeleted || card.IsDeleted ? enImportRecordRequest.DeleteTheCard
                        : card.Status != (int)CardStatus.Active ? enImportRecordRequest.MakeCardInactive
                        : enImportRecordRequest.AddCardToExistingCardHolder;
                    // The profile and decoded number travel with each record because the
                    // DataConnect route needs them beside the XML cardholder.
                    records.Add((ToCardHolder(user, card, profile, number, request, server, accessMap), profile, number));
                }
            }

            var sent = server.UseDataConnect
                ? SendByDataConnect(server, records, companyId, failures)
                : SendByWebService(service, records.Select(r => r.holder).ToArray(), companyId, failures);

            var idMap = DriverContext.Current.GetCardHolderIdMapper();
            // Mappings of deleted users are removed and committed whatever the send result was.
            foreach (var user in users.Where(u => u.IsDeleted))
                idMap.RemoveUserPk(user.Pk);
            idMap.Commit();
            return sent;
        }

        private static XML_ImportDataCardHolder ToCardHolder(User user, Card card, MapCardProfile profile, ulong number, enImportRecordRequest request, SsmsServer server, AccessCodeIdMapping accessMap)
        {
            // A PIN that does not parse as an int is sent as 0. Access groups without a mapped
            // access code are left out of the access rights.
            return new XML_ImportDataCardHolder
            {
                ImportRequest = request,
                FirstName = user.FirstName,
                LastName = user.LastName,
                // As on import: the Unison user id is the employee reference unless a user field holds it.
                EmployeeReference = server.EmployeeReferenceFieldPk == 0
                    ? user.UserId
                    : user.UserDatas?.FirstOrDefault(d => d.UserDataFieldFk == server.EmployeeReferenceFieldPk)?.Value,
                ImportDataCardInfo = new[]
                {
                    new XML_ImportDataCardInfo
                    {
                        // The unsigned number is cast to int here, while the DataConnect route
                        // sends the full value as a long.
                        CardNumber = (int)number,
                        CustomerCode = profile.CustomerCode,
                        CardFormat = (enCardFormat)profile.CardFormat,
                        ActiveDate = user.ValidFromUtc.ToLocalTime().QualifyForSsms(),
                        ExpiryDate = user.ValidUntilUtc.ToLocalTime().QualifyForSsms(),
                        PIN = int.TryParse(user.PinCode, out var pin) ? pin : 0,
                        Lost = card.Status == (int)CardStatus.Lost
                    }
                },
                ImportDataAccessRights = (user.AccessGroupUsers ?? new List<AccessGroupUser>())
                    .Where(a => !a.IsDeleted)
                    .Select(a => accessMap.FindAccesCodeId(a.AccessGroupFk))
                    .Where(id => id >= 0)
                    .Select(id => new XML_ImportDataAccessRights { AccessGroupID = id })
                    .ToArray()
            };
        }

        private bool SendByWebService(SsmsWebService service, XML_ImportDataCardHolder[] holders, int companyId, List<string> failures)
        {
            // An empty batch needs no call and counts as done.
            if (holders.Length == 0) return true;

            // Each poll replaces ack with the status for the batch reference. Polling stops on a
            // failed call, when no status is still ImportRecord, or at the timeout.
            var ack = service.SendCardHolderData(holders, companyId);
            // The host imports in the background: its statuses stay at ImportRecord until done.
            for (var waited = 0; ack && Pending(ack.Data) && waited < ImportTimeoutMs; waited += PollIntervalMs)
            {
                Thread.Sleep(PollIntervalMs);
                ack = service.GetSendCardHolderStatus(ack.Data.BatchReference);
            }

            if (!ack)
            {
                // Returning false leaves the changes to be offered again. Other call failures are
                // recorded and count as handled.
                if (ack.IsCommunicationError) return false;
                failures.Add(string.Format(Resource.DownloadFail_UsersExport, ack.FailureReason));
                return true;
            }

            // Entries still pending at the timeout fall under this one message, not per user.
            if (Pending(ack.Data))
                failures.Add(Resource.DownloadFail_AllBatchTimedOut);
            // ImportRecord entries are excluded here because the timeout message above already
            // covers them.
            failures.AddRange((ack.Data?.CardHolderImportStatus ?? new XML_ImportDataCardHolderStatus[0])
                .Where(s => s.ImportResult != enImportRecordResult.ImportSuccessful && s.ImportResult != enImportRecordResult.ImportRecord)
                .Select(s => string.Format(Resource.DownLoadFail_User, s.FirstName + " " + s.LastName) + " " + s.ImportResultDescription));
            return true;
        }

        private static bool Pending(XML_ImportDataCardHolderStatusDocument document)
        {
            // A missing document or status array counts as not pending, which ends the poll loop.
            return document?.CardHolderImportStatus != null && document.CardHolderImportStatus.Any(s => s.ImportResult == enImportRecordResult.ImportRecord);
        }

        private bool SendByDataConnect(SsmsServer server, List<(XML_ImportDataCardHolder holder, MapCardProfile profile, ulong number)> records, int companyId, List<string> failures)
        {
            // A new DataConnect helper is built from the server's current connection and
            // shared-folder settings on every send.
            var helper = new DataConnectHelper(new DataConnectSettings
            {
                ConnectionString = server.ConnectionString,
                CardNumberFieldId = server.CardNumberFieldID,
                CustomerCodeFieldId = server.CustomerCodeFieldID,
                MultipleCardsEnabled = server.MultipleCardsEnabled,
                SharedFolderPathExport = server.SharedFolderPathExport,
                SharedFolderPathImport = server.SharedFolderPathImport,
                SharedFolderUsername = server.SharedFolderUsername,
                SharedFolderPassword = server.SharedFolderPassword
            });

            foreach (var (holder, profile, number) in records)
            {
                var name = holder.FirstName + " " + holder.LastName;
                // ToCardHolder always builds exactly one card info, so index 0 is that card.
                var cardInfo = holder.ImportDataCardInfo[0];
                try
                {
                    // Only the first mapped access right is written, or null when the user has
                    // none. The returned value is used below as the id of the inserted import row.
                    var recordCount = helper.Importer.InsertDataImportWithCardNumber(new DataConnectCardImportModel
                    {
                        FirstName = holder.FirstName,
                        LastName = holder.LastName,
                        EmployeeReference = holder.EmployeeReference,
                        CompanyId = companyId,
                        CardFormatId = profile.CardFormat,
                        CardNumber = (long)number,
                        CustomerCode = profile.CustomerCode,
                        Pin = cardInfo.PIN,
                        ActiveDate = cardInfo.ActiveDate,
                        ExpiryDate = cardInfo.ExpiryDate,
                        AccessGroupId = holder.ImportDataAccessRights.Select(a => (int?)a.AccessGroupID).FirstOrDefault(),
                        RecordRequest = (short)holder.ImportRequest,
                        Lost = cardInfo.Lost == true
                    }, number);

                    // The import table's status stays at ImportRecord (0) until the host has read the row.
                    var record = helper.Importer.GetImportRecord(recordCount);
                    // Each record is polled on its own, so a slow host can add up to the full
                    // timeout per card.
                    for (var waited = 0; record.RecordStatus == (int)enImportRecordResult.ImportRecord && waited < ImportTimeoutMs; waited += PollIntervalMs)
                    {
                        Thread.Sleep(PollIntervalMs);
                        record = helper.Importer.GetImportRecord(recordCount);
                    }

                    // A row still at ImportRecord timed out; any other non-success status is
                    // reported with the host's message.
                    if (record.RecordStatus == (int)enImportRecordResult.ImportRecord)
                        failures.Add(string.Format(Resource.DownloadFail_Record_Timeout, recordCount, name));
                    else if (record.RecordStatus != (int)enImportRecordResult.ImportSuccessful)
                        failures.Add(string.Format(Resource.SSMS_UserBatchIsInvalid, recordCount, name, record.StatusMessage));
                }
                catch (Exception e)
                {
                    // An exception affects only this record; the loop goes on with the next one.
                    failures.Add(string.Format(Resource.DownLoadFail_User, name) + " " + e.Message);
                }
            }

            // This route always returns true, so its failures never cause the changes to be
            // offered again.
            return true;
        }
    }
}
