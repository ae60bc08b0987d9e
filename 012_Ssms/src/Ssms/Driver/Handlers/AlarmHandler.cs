/*
 * Pushes operator alarm actions for this driver's root device to the service returned by
 * GetQUARIRIAService. Synchronise and Update both feed a sequence of alarms into
 * AlarmChangeHandle; Update first takes the alarm out of each change. For each alarm it chooses an
 * action, reads alarm ids from the alarm's cookie, and sends one clear request per id. The result
 * is false only when the service reports a communication error. Other failures are logged, or
 * recorded as an AlarmFailure status on the root node, and the result stays true.
 */
using System.Linq;
using QUARIRIA.MessageQueues.Constants;
using Solrovia.Unison.Driver;
using Solrovia.Unison.Driver.Node;
using Solrovia.Unison.Driver.Alarms;
using SSMS.Driver.Protocol;
using SSMS.Schema.Statuses;
using SSMS.Schema.Nodes;
using System;
using System.Collections.Generic;

namespace SSMS.Driver.Handlers
{
    public static class AlarmHandler
    {
        /// <summary>
        /// Returns true unless a clear request fails with a communication error. That case returns
        /// at once, so later ids and alarms in the same call are not sent. The sync flag is not
        /// read in the body.
        /// </summary>
        static bool AlarmChangeHandle(INodeContext nc, IEnumerable<AlarmInfo> alarms, bool sync = false)
        {
            var log = DriverContext.Current.Log().GetChannel("AlarmReset");

            var root = DriverContext.Current.NodeSnapshot().Get().Root;
            
            try
            {
                // Keeps only alarms whose node belongs to the root's device and which are not
                // deleted. Alarms from other devices are ignored.
                var alarmList = alarms.Where(a => a.Node.DeviceFk == root.DeviceFk && !a.IsDeleted).ToList();
            
                // An empty input, or one with no matching alarms, counts as success.
                if (alarmList.Count == 0) return true;
            
                var service = DriverContext.Current.GetQUARIRIAService();
                var status = DriverContext.Current.StatusWriter().For(root);
                foreach (var alarm in alarmList)
                {
                    // Alarms without a cookie carry no alarm ids to send, so they are skipped.
                    if (string.IsNullOrEmpty(alarm.Cookie)) continue;
                
                    // Only reset or acknowledged alarms are passed on; any other alarm is skipped.
                    enAlarmAction action;
                    // Reset is checked first, so an alarm that is both reset and acknowledged is
                    // sent as Clear.
                    if (alarm.IsReset)
                        action = enAlarmAction.Clear;
                    else if (alarm.IsAcknowledged)
                        action = enAlarmAction.Acknowledge;
                    else continue;
                
                    AlarmData data;
                    try
                    {
                        // Only InvalidOperationException is caught here. Any other parse exception
                        // falls through to the outer catch, which ends the whole loop.
                        data = AlarmData.FromString(alarm.Cookie);
                    }
                    catch (InvalidOperationException e)
                    {
                        log.Error($"Alarm Data deserialize error Alarm Node:{alarm?.Node?.Name}, Cookie {alarm.Cookie}", e);
                        continue;
                    }

                    // A cookie that parses to null or to an empty id list is logged and skipped.
                    if (data == null || data.AlarmIds.Count <= 0)
                    {
                        log.Error("Alarm {0} has invalid cookie information.", alarm?.Node?.Name);
                        continue;
                    }
                
                    foreach (var alarmId in data.AlarmIds)
                    {
                        log.Debug("Processing Alarm {0} reset by op {1} with alarm id <{2}>", alarm.Pk, alarm.ResetOperatorName, alarmId);

                        var msg = alarm.EventText;
                        try
                        {
                            // One cookie can hold several ids. For example, ids 7 and 9 produce
                            // two requests, each with the same event text and action.
                            var result = service.SendAlarmClearRequest(alarmId, msg, action);
                            if (result.Successful)
                            {
                                foreach (var r in result.Data)
                                {
                                    if (r == null) log.Debug("Processed Alarm {0} without result data received", alarmId);
                                    else if (r.AlarmActionStatus == enAlarmActionStatus.Locked) log.Warning("** LOCKED ** Processed Alarm {0} with current status {1}", r.AlarmID, r.AlarmActionStatus);
                                    else log.Debug("Processed Alarm {0} with current status {1}", r.AlarmID, r.AlarmActionStatus);
                                }
                            }
                            else
                            {
                                log.Error("Alarm {0} failed AlarmClearRequest ({1})", alarm.Pk, result.FailureReason);
                                // Non-communication failures are only logged and the loop moves on
                                // to the next id. A communication error aborts the call so the
                                // caller sees false.
                                if (result.IsCommunicationError) return false;
                            }
                        }
                        catch (Exception e)
                        {
                            // An exception from a single request toggles AlarmFailure on the root
                            // status with the exception text, and processing continues with the
                            // next id.
                            status.Toggle<SsmsServerStatuses>(s => s.AlarmFailure, e.Message);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions outside the per-request catch are logged only, and the method still
                // returns true.
                log.Error("Alarm Synchronise Exception ", e);
            }

            return true;
        }
        
        /// <summary>
        /// Synchronise Alarm State based on Alarm List Supplied.
        /// </summary>
        public static bool Synchronise(INodeContext nc, IEnumerable<AlarmInfo> alarms) => AlarmChangeHandle(nc, alarms, true);

        /// <summary>
        /// Called when the Alarm Change Set is later written to the database.
        /// This method can then be used to push the alarm changes to SMS.
        /// </summary>
        public static bool Update(INodeContext nc, AlarmChangeSet alarmChanges) => AlarmChangeHandle(nc, alarmChanges.Select(ac => ac.Alarm), false);
    }
}
