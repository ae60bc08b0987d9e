/*
 * Imports SSMS access groups into Unison access groups, reporting progress from 20 to 50 percent.
 * ImportWithReturns fetches the SSMS access groups and every page of card holders, then merges
 * each access group in turn. For each group it resolves or creates the matching Unison group
 * through the shared ID map, rebuilds that group's members on this driver's nodes, and saves. A
 * failure on one group is reported and the loop moves on, while a failure during fetching aborts
 * the whole run; the ID map is committed once after the loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Solrovia.Unison.Common.Logger;
using Solrovia.Unison.Driver;
using Solrovia.Unison.Driver.Command;
using Solrovia.Unison.Driver.Node;
using QUARIRIA.XMLSchemaLibrary;
using SSMS.Driver.Protocol;
using SSMS.Schema;
using SSMS.Schema.Commands;
using SSMS.Schema.Properties;
using SSMS.Schema.Statuses;
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Model.Interfaces;

namespace SSMS.Driver.Import
{
    public class AccessGroupImporter : ISsmsImporter
    {
        /// <summary>
        /// Two-way map between Unison access group primary keys and SSMS access group IDs; pending
        /// changes from the merge are committed once after the loop.
        /// </summary>
        private readonly AccessCodeIdMapping _accessGroupIdMap;
        /// <summary>
        /// Snapshot taken once at construction; TryCreateMember looks up SSMS readers and reader
        /// groups in it, so nodes added later in the run are not seen.
        /// </summary>
        private readonly INodeSnapshot _ourNodes;
        /// <summary>
        /// Primary keys of the snapshot's non-deleted nodes; MergeAccessGroupMembers clears only
        /// members pointing at one of these, leaving members on other nodes untouched.
        /// </summary>
        private readonly List<int> _ourNodePks;
        private readonly SsmsWebService _service;
        private readonly ImportProgressReport _report;
        /// <summary>
        /// ImportWithReturns scales its per-group progress into the range from StartProgress to
        /// EndProgress percent.
        /// </summary>
        private const int StartProgress = 20;
        private const int EndProgress = 50;

        public AccessGroupImporter(ImportProgressReport report, SsmsWebService service)
        {
            _report = report;
            _service = service;
            _accessGroupIdMap = DriverContext.Current.GetAccessGroupIdMapper();
            _ourNodes = DriverContext.Current.NodeSnapshot().Get();
            _ourNodePks = _ourNodes.Where(n => !n.IsDeleted).Select(p => p.Pk).ToList();
        }

        public void Import()
        {
        }

        public List<object> ImportWithReturns()
        {
            try
            {
                _report.SetProgress(StartProgress);
                _report.ReportMessage(Resource.AccessGroupImporter_Start, false);

                var accessCodesPack = GetAccessCodesFromSsms();
                var accessCodes = accessCodesPack.Item1;

                _report.ReportMessage(string.Format(Resource.AccessGroupImporter_StartCount, accessCodes.Count), false);

                int count = 0;

                foreach (var ssmsAccessGroup in accessCodes)
                {
                    try
                    {
                        MergeAccessCodeIntoUnison(ssmsAccessGroup);
                        count++;
                        // Integer arithmetic: percent of groups done, scaled into the 20 to 50
                        // range. Example with 10 access codes, after the third: 3*100/10 = 30,
                        // 30*30/100 = 9, plus 20 gives 29. Count is nonzero here because the loop
                        // body only runs when the list has items.
                        int progress = ((count * 100) / accessCodes.Count * (EndProgress - StartProgress) / 100) + StartProgress;
                        _report.SetProgress(progress);
                        _report.ReplaceMessage(string.Format(Resource.AccessGroupsImporter_Progress, count, accessCodes.Count));
                    }
                    catch (Exception ex)
                    {
                        // A failing group is logged with its description and exception and does
                        // not stop the rest; count is not incremented, so later progress values
                        // lag by one per failure.
                        _report.ReportMessage(string.Format(Resource.AccessGroupImporter_ItemError, ssmsAccessGroup.AccessGroupDescription, ex), true);
                    }
                }

                // Map entries created or changed by MergeAccessCodeIntoUnison are persisted here
                // in one step, even when some groups failed.
                if (_accessGroupIdMap.IsDirty)
                {
                    _accessGroupIdMap.Commit();
                }

                _report.ReportMessage(Resource.AccessGroupImporter_End, false);
                // The card holders fetched alongside the access groups are the result, boxed as
                // objects to fit the ISsmsImporter signature.
                return accessCodesPack.Item2.Cast<object>().ToList();
            }
            catch (Exception e)
            {
                _report.ReportMessage(string.Format(Resource.AccessGroupImporter_Error, e.Message), true);
                throw;
            }
        }

        /// <summary>
        /// Returns all SSMS access groups paired with their first matching card access group entry,
        /// plus the fetched card holders. A missing or empty access group list returns two empty
        /// lists before any card holders are requested.
        /// </summary>
        private Tuple<List<SsmsAccessCode>, List<XML_CardHolder>> GetAccessCodesFromSsms()
        {
            Ack<XML_AccessGroup[]> ack = _service.GetAccessCodes();
            if (!ack)
            {
                throw new SsmsException(string.Format(Resource.AccessGroupImporter_GetAccessCodesFail, ack.FailureReason), ack.IsCommunicationError);
            }

            if (ack.Data == null || ack.Data.Length == 0)
            {
                _report.ReportMessage(Resource.AccessGroupImporter_NoAccessGroups, false);
                return new Tuple<List<SsmsAccessCode>, List<XML_CardHolder>>(new List<SsmsAccessCode>(), new List<XML_CardHolder>());
            }

            string bookmark = string.Empty;
            int time = 1;
            List<XML_CardHolder> cardHolders = new List<XML_CardHolder>();

            // Pages through card holder documents: each response's bookmark is passed into the
            // next request, and the loop ends when the service returns a null or empty bookmark.
            while (true)
            {
                Ack<XML_CardHolderDocument> ack2 = _service.GetCardHolderInformationDocument(true, true, true, bookmark);
                if (!ack2.Successful)
                {
                    throw new SsmsException(string.Format(Resource.AccessGroupImporter_GetCardHolderInformationFail, ack2.FailureReason), ack2.IsCommunicationError);
                }

                bookmark = ack2.Data.Bookmark;
                if (string.IsNullOrEmpty(bookmark))
                {
                    break;
                }

                var splitBookmark = bookmark.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries);

                _report.Log.Info(string.Format("Time {0}: fetched {1} card holders. The last one is {2}",
                    time++,
                    ack2.Data.CardHolders.Count(),
                    string.Join(" ", splitBookmark)), false);

                cardHolders.AddRange(ack2.Data.CardHolders);
            }

            // Keyed by access group ID, keeping the first card access group entry found in card
            // holder order; later entries for the same group are ignored.
            Dictionary<int, XML_CardAccessGroup> accessCodeDic = new Dictionary<int, XML_CardAccessGroup>();
            foreach (XML_CardHolder cardHolder in cardHolders)
            {
                if (cardHolder.AccessGroups != null)
                {
                    // The inner join keeps only card holder entries whose access group is in the
                    // SSMS list and belongs to one of the service's company IDs.
                    foreach (XML_CardAccessGroup item in from cardHolderAccessCode in cardHolder.AccessGroups
                                                         join accessCode in ack.Data.Where(m => _service.CompanyIds.Contains(m.CompanyID)) on cardHolderAccessCode.AccessGroupID equals accessCode.AccessGroupID
                                                         select cardHolderAccessCode)
                    {
                        if (!accessCodeDic.ContainsKey(item.AccessGroupID))
                        {
                            accessCodeDic.Add(item.AccessGroupID, item);
                        }
                    }
                }
            }

            // Every SSMS access group is returned, including those outside the service's
            // companies; groups without a matching card holder entry get null as the third
            // constructor argument.
            return new Tuple<List<SsmsAccessCode>, List<XML_CardHolder>>(ack.Data.Select(accCode => new SsmsAccessCode(accCode.AccessGroupID, accCode.AccessGroupDescription, accessCodeDic.ContainsKey(accCode.AccessGroupID) ? accessCodeDic[accCode.AccessGroupID] : null)).ToList(), cardHolders);
        }
        

        /// <summary>
        /// Lookup order: the group the ID map already points to, if it exists and is not deleted;
        /// otherwise a non-deleted group with the same name, unless that group is already mapped to
        /// an SSMS ID, in which case a new group is created.
        /// </summary>
        private void MergeAccessCodeIntoUnison(SsmsAccessCode ssmsAccessGroup)
        {
            using (IAccessGroupRepository repository = DriverContext.Current.RepositoryFactory.GetAccessGroupRepository(true))
            {
                AccessGroup unisonAccessGroup = null;

                _report.Log.Debug("Processing Access Code '{0}'", ssmsAccessGroup.AccessGroupDescription);

                int? accessGroupPk = _accessGroupIdMap.FindReverse(ssmsAccessGroup.AccessGroupId);
                if (accessGroupPk.HasValue)
                {
                    unisonAccessGroup = repository.Query(ag => ag.Pk == accessGroupPk.Value && !ag.IsDeleted).FirstOrDefault();
                }

                if (unisonAccessGroup == null)
                {
                    unisonAccessGroup = repository.Query(ag => ag.Name == ssmsAccessGroup.AccessGroupDescription && !ag.IsDeleted).FirstOrDefault();
                    // Example: SSMS group 12 'Staff' has no map entry, and Unison's 'Staff' is
                    // already mapped to SSMS group 9; Find returns a value, so a second 'Staff'
                    // group is created and mapped to 12.
                    if (unisonAccessGroup == null || _accessGroupIdMap.Find(unisonAccessGroup.Pk).HasValue)
                    {
                        _report.Log.Debug("Creating new Access Group '{0}' to map to SSMS Access Code with ID {1}", ssmsAccessGroup.AccessGroupDescription, ssmsAccessGroup.AccessGroupId);
                        unisonAccessGroup = repository.Add(new AccessGroup { Name = ssmsAccessGroup.AccessGroupDescription });
                        // Saved at once so the new group has a Pk to store in the ID map below.
                        repository.SaveChanges();
                    }

                    _accessGroupIdMap.UpdateOrCreateMap(unisonAccessGroup.Pk, ssmsAccessGroup.AccessGroupId);
                }

                // The name always follows the SSMS description, so renames in SSMS carry over to
                // groups found through the map.
                unisonAccessGroup.Name = ssmsAccessGroup.AccessGroupDescription;
                MergeAccessGroupMembers(ssmsAccessGroup, unisonAccessGroup);
                repository.SaveChanges();
                
                _report.Log.Info("AccessGroup '{0}' is imported.", unisonAccessGroup.Name);
            }
        }

        /// <summary>
        /// Soft-deletes every current member on this driver's nodes, then adds fresh members for
        /// the SSMS readers and reader groups; members on other nodes are kept as they are.
        /// </summary>
        private void MergeAccessGroupMembers(SsmsAccessCode ssmsAccessGroup, AccessGroup unisonAccessGroup)
        {

            foreach (AccessGroupMember accessGroupsMember in unisonAccessGroup.AccessGroupMembers.Where(a => _ourNodePks.Contains(a.AccessNodeFk)))
            {
                accessGroupsMember.IsDeleted = true;
            }

            TryCreateMember(ssmsAccessGroup.AccessGroupMembersReaders, unisonAccessGroup);
            TryCreateMember(ssmsAccessGroup.AccessGroupMembersReaderGroups, unisonAccessGroup);
        }

        /// <summary>
        /// Adds one member per SSMS entry whose node is in the snapshot and whose time code matches
        /// a non-deleted program timetable node named after the time code description and carrying
        /// the access-schedule description; other entries are logged as warnings and skipped.
        /// </summary>
        private void TryCreateMember(IEnumerable<SsmsAccessGroupMember> ssmsAccessGroupMembers, AccessGroup accessGroup)
        {
            string description = Constants.GetDescriptionForAccessSchedule();

            // This repository is only queried for timetable nodes; new members go into the access
            // group's collection and are saved by the caller's repository.
            using (INodeRepository nodeRepository = DriverContext.Current.RepositoryFactory.GetNodeRepository(true))
            {
                foreach (var agm in ssmsAccessGroupMembers)
                {
                    var node = _ourNodes
                        .WithType<Schema.Nodes.SsmsNode>(false)
                        .FirstOrDefault(n => n.PropertyData.NodeType == agm.NodeType && n.PropertyData.Id == agm.NodeId);

                    if (node == null)
                    {
                        _report.Log.Warning("  Cannot map {0} (ID: {1}) as can not locate in node snapshot", agm.NodeType, agm.NodeId);
                        continue;
                    }

                    var scheduleName = agm.TimeCodeDescription;
                    var sampleTimeCode = nodeRepository.Query(
                        n => n.NodeType.Category == (int)Solrovia.Unison.Abstractions.Enums.NodeTypeCategory.ProgramTimeTable &&
                            n.Description == description &&
                            n.Name == scheduleName &&
                            n.IsDeleted == false)
                        .FirstOrDefault();

                    if (sampleTimeCode == null)
                    {
                        _report.Log.Warning("  Cannot map {0} (ID: {1}) as can not locate schedule with Name '{2}' and Description '{3}'", agm.NodeType, agm.NodeId, agm.TimeCodeDescription, description);
                        continue;
                    }

                    accessGroup.AccessGroupMembers.Add(new AccessGroupMember
                    {
                        AccessNodeFk = node.Pk,
                        TimeTableInFk = sampleTimeCode.Pk,
                        ValidFromUtc = agm.ActivateTime.ToUniversalTime(),
                        ValidUntilUtc = agm.InactivateTime.ToUniversalTime()
                    });

                    _report.Log.Debug("  Mapped Node {0} with Schedule {1}", node.Name, agm.TimeCodeDescription);
                }
            }

        }
    }
}
