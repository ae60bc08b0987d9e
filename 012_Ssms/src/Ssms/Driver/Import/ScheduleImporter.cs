/*
 * Imports SSMS time codes as Unison timetable nodes, covering progress from 1 to 20 percent.
 * Import fetches the time codes, then MergeWithUnisonSchedules makes two passes in one node
 * repository. The first pass soft-deletes existing SSMS-described schedules that no longer match
 * any time code. The second updates or creates a node per time code, copying type, device, tree
 * position and parent from the first configured access schedule. All changes are saved together at
 * the end, and any failure is reported as an error before being rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Solrovia.Unison.Driver;
using Solrovia.Unison.Driver.Node;
using Solrovia.Unison.Model.Entities;
using SSMS.Driver.Protocol;
using SSMS.Schema;
using SSMS.Schema.Properties;
using Node = Solrovia.Unison.Model.Entities.Node;

namespace SSMS.Driver.Import
{
    public class ScheduleImporter : ISsmsImporter
    {
        private readonly UnisonNode _server;
        private readonly SsmsWebService _service;
        private readonly ImportProgressReport _report;
        private const int StartProgress = 1;
        private const int EndProgress = 20;
        
        public ScheduleImporter(ImportProgressReport report, UnisonNode server, SsmsWebService service)
        {
            _service = service;
            _server = server;
            _report = report;
        }

        public void Import()
        {
            try
            {
                _report.SetProgress(StartProgress);
                _report.ReportMessage(Resource.ScheduleImporter_Start);
                var schedules = GetSsmsSchedules();
                MergeWithUnisonSchedules(schedules);
                _report.ReportMessage(Resource.ScheduleImporter_End);
            }
            catch (SsmsException ex)
            {
                // SsmsException carries the service's own failure reason, which is shown instead
                // of the exception message.
                _report.ReportMessage(string.Format(Resource.ScheduleImporter_Error, ex.FailureReason), true);
                throw;
            }
            catch (Exception ex)
            {
                _report.ReportMessage(string.Format(Resource.ScheduleImporter_Error, ex.Message), true);
                throw;
            }
        }
        public List<object> ImportWithReturns()
        {
            return null;
        }

        /// <summary>
        /// Any service failure throws, so callers only receive a list built from the returned time
        /// codes.
        /// </summary>
        private List<SsmsSchedule> GetSsmsSchedules()
        {
            var timeCodes = _service.GetTimeCodes();
            if (!timeCodes.Successful)
            {
                throw new SsmsException(string.Format(Resource.ScheduleImporter_GetSsmsSchedulesFail, timeCodes.FailureReason), timeCodes.IsCommunicationError);
            }
            return timeCodes.Successful ? timeCodes.Data.Select(xmlTimeCode => new SsmsSchedule(xmlTimeCode)).ToList() : new List<SsmsSchedule>();
        }

        private void MergeWithUnisonSchedules(List<SsmsSchedule> schedules)
        {
            if (schedules == null) throw new ArgumentNullException("schedules");
            int countDelete = 0;
            int countNew = 0;

            string description = Schema.Constants.GetDescriptionForAccessSchedule();
            string prefix = Schema.Constants.GetPrefixDescriptionAccessSchedule();

            using (var nodeRep = DriverContext.Current.RepositoryFactory.GetNodeRepository(true))
            {
                //Definim qui es el node que pensem copiar a la resta d'schedules
                var alwaysSchedule = DriverContext.Current.Schedules().GetAccessSchedules().FirstOrDefault();

                var alwaysScheduleNode = nodeRep.Query(p => p.Pk == alwaysSchedule.Pk).ToList().FirstOrDefault();
                
                // Existing SSMS schedules are non-deleted nodes of the template's type whose Label
                // or Description equals the access-schedule description.
                var currentSchedules = nodeRep.Query(p => (p.Label.Equals(description)||p.Description.Equals(description)) && p.NodeTypeFk == alwaysScheduleNode.NodeTypeFk && p.IsDeleted == false).ToList();
                
                var schedulesUpdated = new List<string>();

                //Comprovem tots els schedules que tenim al Unison abans de començar a refrescar-los
                foreach (var currentNode in currentSchedules)
                {
                    // A node survives if some time code matches it by description as name or by
                    // prefix plus time code ID as label; otherwise it is soft-deleted. Surviving
                    // names go into schedulesUpdated so the creation pass does not duplicate them.
                    if (!schedules.Any(x => x.TimeCodeDescription == currentNode.Name || string.Format("{0}{1}", prefix, x.TimeCodeId) == currentNode.Label))
                    {
                        nodeRep.MarkAsDeleted(currentNode);
                        countDelete++;

                        _report.ReportMessage(string.Format(Resource.ScheduleImporter_Delete, currentNode.Name));
                    }
                    else
                    {
                        schedulesUpdated.Add(currentNode.Name);
                    }
                }

                var count = 0;

                //Despres de refrescar els que ja exsisteixen, creem els que no existeixen
                foreach (var sched in schedules)
                {
                    var ssmsName = sched.TimeCodeDescription;
                    var labelNode = prefix + sched.TimeCodeId.ToString();

                    // Matching by name or by label lets a time code whose description changed
                    // still find its node through the ID-based label.
                    var currentNode = nodeRep.Query(p => (p.Name == ssmsName || p.Label == labelNode) && p.NodeTypeFk == alwaysScheduleNode.NodeTypeFk && p.IsDeleted == false).ToList().FirstOrDefault();

                    if (currentNode != null)
                    {
                        //Es del SSMS, ESTA ACTUALITZAT
                        if (currentNode.Description.StartsWith(prefix))
                        {
                            _report.ReportMessage(string.Format(Resource.ScheduleImporter_Exists, sched.TimeCodeDescription));
                            currentNode.Name = ssmsName;
                            currentNode.Description = description;
                            currentNode.Label = labelNode;
                            continue;

                        }

                        //No es del SSMS, afegim " - SSM" al nom
                        ssmsName += " - SSM";
                    }
                        
                    //Comprovem que no existeixi ja
                    if (alwaysScheduleNode != null && ssmsName != string.Empty && !schedulesUpdated.Contains(ssmsName))
                    {
                        // A name clash with a schedule not owned by SSMS gives the new node a ' -
                        // SSM' suffix. Example: time code 7 'Weekdays', where a local 'Weekdays'
                        // exists, creates 'Weekdays - SSM' labelled with the prefix plus 7.
                        // Creation is skipped when the template node is missing, the name is
                        // empty, or the name is already in schedulesUpdated.
                        var node = new Node
                        {
                            Name = ssmsName,
                            NodeTypeFk = alwaysScheduleNode.NodeTypeFk,
                            DeviceFk = alwaysScheduleNode.DeviceFk,
                            Description = description,
                            Label = labelNode,
                            FullName = ssmsName,
                            TreePath = alwaysScheduleNode.TreePath,
                            DesignerGroup = alwaysScheduleNode.DesignerGroup,
                            ParentFk = alwaysScheduleNode.ParentFk,
                            NodeFlags = 53,
                            Enabled = true,
                            Init = true
                        };
                            
                        nodeRep.Add(node);

                        count++;

                        // Progress counts only newly created nodes, so it reaches 20 only if every
                        // time code was created. Example, 5th of 19: 500/19 = 26, 26*19/100 = 4,
                        // plus 1 gives 5.
                        int percentage = ((count * 100) / schedules.Count * (EndProgress - StartProgress) / 100) + StartProgress;
                        _report.SetProgress(percentage);
                        _report.ReplaceMessage(string.Format(Resource.ScheduleImporter_Progress, count, schedules.Count));

                        countNew++;
                    }
                }
                
                // Deletions, in-place updates and new nodes from both passes are saved in this
                // single call.
                nodeRep.SaveChanges();

                _report.ReportMessage(string.Format(Resource.ScheduleImporter_DeleteCount, countDelete));
                _report.ReportMessage(string.Format(Resource.ScheduleImporter_CreateCount, countNew));
            }

            
        }
    }
}
