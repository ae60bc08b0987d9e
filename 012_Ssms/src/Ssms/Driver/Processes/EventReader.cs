/*
 * Polls a remote management service for activity events and outstanding alarms and turns them into
 * status changes on the driver's nodes. A timer task moves through stages by swapping
 * OnWorkAction. EstablishConnection connects and loads version, company and alarm-definition data.
 * GetHistoricalEvents catches up from the persisted last event id, GetCurrentStatus re-syncs every
 * outstanding alarm, and GetEvents then polls repeatedly. Any failure goes through ConnectionLost
 * back to EstablishConnection. Response codes are mapped to status properties once, in the
 * constructor, by reflecting over SsmsActivity attributes into executor and sync-map tables; the
 * last event id is persisted in root node data so a restart resumes from it.
 */
using Solrovia.Unison.Common;
using Solrovia.Unison.Common.Logger;
using Solrovia.Unison.Common.Reserved;
using Solrovia.Unison.Common.Tasks;
using Solrovia.Unison.Driver;
using Solrovia.Unison.Driver.AccessControl;
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Driver.Node;
using Solrovia.Unison.Driver.Status;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using QUARIRIA.MessageQueues.Constants;
using QUARIRIA.XMLSchemaLibrary;
using Solrovia.Unison.Driver.Alarms;
using SSMS.Driver.Protocol;
using SSMS.Driver.Protocol.DataConnect;
using SSMS.Driver.Protocol.DataConnect.Infrastructure;
using SSMS.Schema.Nodes;
using SSMS.Schema.Properties;
using SSMS.Schema.Statuses;
using Newtonsoft.Json;

namespace SSMS.Driver.Processes
{
    /// <summary>
    /// Performs event processing
    /// </summary>
    public class EventReader : TimerTask
    {
        /// <summary>
        /// Key under which the next event id to request is stored in the root node's data; it is
        /// read in the constructor and rewritten whenever the id advances.
        /// </summary>
        private const string LastEvent = "LastEvent";

        private readonly SsmsWebService _service;

        private readonly INodeDataProvider _rootNodeData;
        
        /// <summary>
        /// Root node taken from the snapshot at construction; status writes for the server itself
        /// go through _statusWriter, which is bound to this node.
        /// </summary>
        private readonly UnisonNode _root;

        private readonly IStatusWriter _statusWriter; 

        /// <summary>
        /// Reassigned at the start of each stage with a channel name that includes the stage, so
        /// log lines show which step produced them.
        /// </summary>
        private ILogChannel _log;

        /// <summary>
        /// Two-level lookup from node type, then response code, to the executor that applies every
        /// status action registered for that pair; filled only by BuildMappings and read by
        /// GetExector.
        /// </summary>
        private readonly Dictionary<SSMNodeType, Dictionary<int, EventExecutor>> _eventMappings;

        /// <summary>
        /// Per node type, one StatusSyncMap for each status property that has Set or Clear
        /// mappings; used only when replaying historical activities so the last relevant event
        /// decides each status.
        /// </summary>
        private readonly Dictionary<SSMNodeType, List<StatusSyncMap>> _syncMappings;

        /// <summary>
        /// Maps a property that carries a Clear activity with synonym events to the other
        /// properties named as its synonyms, so a clear code registered for the key also clears
        /// those properties.
        /// </summary>
        private readonly Dictionary<PropertyInfo, HashSet<PropertyInfo>> cacheSynonymEvents;

        /// <summary>
        /// Number of days back from now that historical catch-up reaches; 7 by default, so the
        /// window starts at UtcNow minus 7 days.
        /// </summary>
        private int _statusSyncWindowSize;

        /// <summary>
        /// Id of the next activity to request. -1 means no stored position, which makes
        /// GetHistoricalEvents search the sync window for a starting point; after processing a
        /// batch it is the last AlarmID plus one.
        /// </summary>
        private int _lastEventId;

        /// <summary>
        /// Set by ConnectionLost and cleared on a successful connect; EstablishConnection uses it
        /// to tell a first failure from repeated ones.
        /// </summary>
        private bool _comError;

        /// <summary>
        /// Only created when the server node enables its data connect option; when null, company
        /// data is gathered by paging through cardholders instead.
        /// </summary>
        private readonly DataConnectHelper _dataConnectHelper;

        /// <summary>
        /// Alarm definitions per node type, used to translate between alarm names and response
        /// codes; built by MapAllDeviceEvents after each successful connect, so alarm syncing must
        /// not run before that.
        /// </summary>
        private DeviceEventMapping _deviceEventMappings;

        public EventReader()
        {
            _service = DriverContext.Current.GetQUARIRIAService();

            _log = DriverContext.Current.Log().GetChannel("EventReader");

            _root = DriverContext.Current.NodeSnapshot().Get().Root;

            _statusWriter = DriverContext.Current.StatusWriter().For(_root);

            _rootNodeData = DriverContext.Current.NodeDataProvider().For(_root);

            // A missing, blank or non-numeric stored value resets the position to -1, which forces
            // the window-based search on the first historical pass.
            var lastEvent = _rootNodeData.Get(LastEvent);

            if (string.IsNullOrWhiteSpace(lastEvent) || !int.TryParse(lastEvent, out _lastEventId))
                _lastEventId = -1;

            _comError = false;
            _eventMappings = new Dictionary<SSMNodeType, Dictionary<int, EventExecutor>>();
            _syncMappings = new Dictionary<SSMNodeType, List<StatusSyncMap>>();
            cacheSynonymEvents = new Dictionary<PropertyInfo, HashSet<PropertyInfo>>();
            // Mappings are built once here from attributes and are not rebuilt on reconnect,
            // unlike the alarm-definition table.
            BuildMappings();

            _statusSyncWindowSize = 7;
            // The first tick runs EstablishConnection almost at once; later stages set slower
            // intervals.
            Interval = 10; // Get startup moving along nice and quick!
            OnWorkAction = EstablishConnection;

            // The cast throws if the root's property data is not an SsmsServer, so construction
            // depends on the root being the server node.
            var rootValue = (SsmsServer)_root.PropertyData;

            if (rootValue.UseDataConnect)
            {
                // Copies the connection, card field and shared folder settings from the server
                // node so the helper can read companies and card formats directly.
                var currentservicesettings = new DataConnectSettings()
                {
                    ConnectionString = rootValue.ConnectionString,
                    CardNumberFieldId = rootValue.CardNumberFieldID,
                    CustomerCodeFieldId = rootValue.CustomerCodeFieldID,
                    MultipleCardsEnabled = rootValue.MultipleCardsEnabled,
                    SharedFolderPathExport = rootValue.SharedFolderPathExport,
                    SharedFolderPathImport = rootValue.SharedFolderPathImport,
                    SharedFolderPassword = rootValue.SharedFolderPassword,
                    SharedFolderUsername = rootValue.SharedFolderUsername
                };
                _dataConnectHelper = new DataConnectHelper(currentservicesettings);
            }
        }


        /// <summary>
        /// Changes the day window used by the next historical pass; it has no effect on a pass
        /// already in progress.
        /// </summary>
        public void SetStatusSyncWindowsSize(int size)
        {
            _statusSyncWindowSize = size;
        }

        /// <summary>
        /// Establish connection with the Database.
        /// </summary>
        private void EstablishConnection()
        {
            try
            {
                _log = DriverContext.Current.Log().GetChannel("EventReader (EstablishConnection)");

                var error = string.Empty;
                // Connect reports its failure text through the ref argument, which is passed on to
                // the log or to ConnectionLost.
                if (_service.Connect(ref error))
                {
                    _log.Info("Successfully established connection...");

                    // Clears the communication error status that ConnectionLost raised.
                    _statusWriter.Set<GlobalNodeStatuses>(s => s.ComError, false);

                    var root = DriverContext.Current.NodeSnapshot().Get().Root;
                    // Statuses are marked defined without the sync flag for the root and for its
                    // direct children only; GetCurrentStatus defines them again with the flag once
                    // alarms are synced.
                    var definer = DriverContext.Current.StatusDefiner();

                    // Set the status for root node
                    definer.For(root).DefineAll(false);

                    // Set the status for child nodes
                    foreach (var node in DriverContext.Current.NodeSnapshot().Get().Where(n => n.Parent?.Pk == root.Pk))
                        definer.For(node).DefineAll(false);

                    // The order matters: the company update rethrows on error, which lands in the
                    // catch below and restarts the connection cycle, and MapAllDeviceEvents must
                    // finish before any alarm sync because SyncAllAlarms and BuildAlarmData read
                    // _deviceEventMappings.
                    UpdateVersionInformation();
                    UpdateCompanyInformation(); 
                    MapAllDeviceEvents();

                    // We have completed all the startup checks - we can go back to our normal event processing
                    Interval = 500;
                    // Switching the work action moves the task to the catch-up stage on the next
                    // tick.
                    OnWorkAction = GetHistoricalEvents;
                    _comError = false;
                }
                else if (_comError)
                {
                    _log.Info("Connection attempt failed: " + error + "Please ensure the time is syncronized between the Unison Server and the SSMS Server.");
                    Interval = 20000; // slow down checks if we experience persistent connection errors
                }
                else
                {
                    // The first failure raises the communication error status, and ConnectionLost
                    // sets _comError so later failures take the branch above.
                    ConnectionLost(error);
                }
            }
            catch (Exception ex)
            {
                // Prefers the inner exception's message because wrapped service errors carry the
                // useful text there; the same pattern is used in every stage's catch.
                string message = ex.InnerException != null ?
                    ex.InnerException.Message : ex.Message;

                _log.Error("Failed to EstablishConnection: " + message + "\n" + ex.StackTrace);
                ConnectionLost(message);
            }
        }

        /// <summary>
        /// Builds the company list with customer codes, the card format list and the personal data
        /// title mappings, and stores them as serialized strings in the root node data. Any failed
        /// service call returns before anything is saved, and exceptions are rethrown so the caller
        /// restarts the connection.
        /// </summary>
        private void UpdateCompanyInformation()
        {
            try
            {
                // Default card format list used when cardholders are paged; the data connect path
                // replaces it entirely with the formats read from the database.
                var allCardFormats = new List<CardFormat>
                                     {
                                         new CardFormat("Standard", string.Empty, 0),
                                         new CardFormat("SeiwgV1","Obsolete", 0),
                                         new CardFormat("SeiwgGSC2_1", "Obsolete", 1),
                                         new CardFormat("Legacy", string.Empty, 0),
                                         new CardFormat("PIV_FASC_N", string.Empty, 1),
                                         new CardFormat("AMAG_32", string.Empty, 11),
                                         new CardFormat("AMAG_62", string.Empty, 10),
                                         new CardFormat("AMAG_63", string.Empty, 12),
                                         new CardFormat("Barcode_37", string.Empty, 8),
                                         new CardFormat("HID_SE_Card", string.Empty, 6),
                                         new CardFormat("SRSeries_15Digit", string.Empty, 2),
                                         new CardFormat("SRSeries_10And12Digit", string.Empty, 3),
                                         new CardFormat("Corporate_1000_48", string.Empty, 7),
                                         new CardFormat("NXP_Desfire_56", string.Empty, 9),
                                         new CardFormat("Corporate_1000_35", string.Empty, 13)
                                     };

                _log = DriverContext.Current.Log().GetChannel("EventReader (UpdateCompanyInformation)");
                _log.Info("Start updating: SSMS Company, Customer Codes, Personal Data Titles Information...");
                var svc = DriverContext.Current.GetQUARIRIAService();

                var companies = new List<SsmsCompany>();
                var allCustomerCodes = new Dictionary<int, HashSet<int>>();
                var mapUserFields = new List<MapUserField>();
                
                // Company data is required on both paths: its failure aborts the update, and its
                // ids are used further down to fill the server's CompanyIds property.
                var companiesAck = svc.GetCompanies();
                if (!companiesAck.Successful)
                {
                    _log.Error("Update Company, Customer Codes, Personal Data Titles Information is failed: " + companiesAck.FailureReason);
                    return;
                }

                _log.Info("Start updating: get Customer Codes. At most 200 card holders will be fetched at a time.");
                var bookmark = string.Empty;
                var i = 1;
                // With data connect, companies already carry their customer codes;
                // allCustomerCodes is filled here but only the company list and card formats are
                // used afterwards.
                if(_dataConnectHelper != null)
                {
                    companies = _dataConnectHelper.Reader.GetSsmsCompanies();
                    if (companies != null)
                        foreach (var comp in companies)
                        {
                            allCustomerCodes[comp.Id] = new HashSet<int>(comp.CustomerCodes);
                        }

                    allCardFormats = _dataConnectHelper.Reader.GetCardFormats();
                }
                else
                {
                    // Pages through all cardholders using the bookmark returned by each response;
                    // the loop stops as soon as a response carries an empty bookmark, and a failed
                    // page aborts the whole update without saving.
                    while (true)
                    {
                        var cardholderAck = svc.GetCardHolderInformationDocument(true, false, false, bookmark);
                        if (!cardholderAck.Successful)
                        {
                            _log.Error("Get Customer Code failed:" + Environment.NewLine + cardholderAck.FailureReason);
                            return;
                        }
                        bookmark = cardholderAck.Data.Bookmark;
                        if (string.IsNullOrEmpty(bookmark)) break;

                        // The bookmark is split on '&' only to log its parts as the position of
                        // the last fetched cardholder.
                        var tokens = bookmark.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries);
                        _log.Info(string.Format(@"Time {0}: fetched {1} card holders. The last one is {2}", i++, cardholderAck.Data.CardHolders.Count(),
                            string.Join(" ", tokens)), false);
                        foreach (var cardHolder in cardholderAck.Data.CardHolders)
                        {
                            foreach (var cardInfo in cardHolder.CardInfo)
                            {
                                // Each card's format is converted to its enum name and appended
                                // with the enum's numeric value when no known format name contains
                                // it, so formats seen on cards are kept even when missing from the
                                // default list.
                                var format = System.Enum.GetName(typeof(enCardFormat), cardInfo.CardFormat);
                                if (!allCardFormats.Where(k => k.Name.Contains(format)).Any())
                                    allCardFormats.Add(new CardFormat(format, string.Empty, (int)cardInfo.CardFormat));

                                // Customer codes are collected per company id into a set, so a
                                // code shared by several cards or cardholders is kept once; for
                                // example cards with codes 12, 12 and 40 in company 3 give {12,
                                // 40}.
                                if (allCustomerCodes.ContainsKey(cardHolder.CompanyID))
                                {
                                    var existingCustomerCodes = allCustomerCodes[cardHolder.CompanyID];
                                    foreach (var customerCode in cardHolder.CardInfo.Select(m => m.CustomerCode))
                                        existingCustomerCodes.Add(customerCode);

                                    allCustomerCodes[cardHolder.CompanyID] = existingCustomerCodes;
                                }
                                else
                                {
                                    allCustomerCodes[cardHolder.CompanyID] =
                                        new HashSet<int>(cardHolder.CardInfo.Select(m => m.CustomerCode));
                                }
                            }
                        }
                    }

                    if (!allCustomerCodes.Any()) _log.Info("There is NO CARDHOLDER in SSM server");

                    // Extend the company information with customer codes
                    companies.AddRange(companiesAck.Data.Select(comp => new SsmsCompany
                    {
                        Id = comp.CompanyID,
                        Name = comp.CompanyDescription,
                        CustomerCodes = allCustomerCodes.ContainsKey(comp.CompanyID) ? allCustomerCodes[comp.CompanyID].ToList() : new List<int>()
                    }));
                    _log.Info("End updating: achieved Customer Codes successfully");
                }

                _log.Info("Start updating: get Personal Data Titles");
                // One request per company; a single failure returns before the card format,
                // company and field mappings are saved.
                foreach (var company in companies)
                {
                    var ack = _service.GetPersonalDataTitles(company.Id);
                    if (!ack)
                    {
                        _log.Error("Update Personal Data Titles is failed:" + ack.FailureReason);
                        return;
                    }

                    if (ack.Data != null)
                    {
                        foreach (var personalDataTitle in ack.Data)
                        {
                            // One mapping row per personal data title per company, carrying that
                            // company's customer codes; the Unison field link on each row starts
                            // empty and is filled from the saved rows below.
                            mapUserFields.Add(new MapUserField
                            {
                                CompanyName = company.Name,
                                CompanyId = company.Id,
                                CustomerCodes = company.CustomerCodes,
                                PersonalDataTitle = personalDataTitle.DataTitle,
                                PersonalDataTitleId = personalDataTitle.DataTitleID,
                                IsMandatory =  personalDataTitle.Mandatory,
                                FieldType =  personalDataTitle.FieldType.ToString(),
                                CategoryType =  personalDataTitle.CategoryType.ToString(),
                                Mask =  personalDataTitle.Mask
                            });
                        }
                    }
                }
                _log.Info("End updating: get Personal Data Titles successfully");

                // Re-reads the root from a fresh snapshot; when it cannot be cast to the server
                // type nothing is saved.
                var ssmsRoot = DriverContext.Current.NodeSnapshot().Get().Root.CastOrCloneTo<SsmsServer>();
                if (ssmsRoot == null)
                {
                    _log.Info("SSMS Company, Customer Codes, Personal Data Titles Information is not updated: SSMS server node is not available!");
                    return;
                }

                _rootNodeData.Set("AllCardFormatsInfo", CardFormat.SerializeList(allCardFormats));
                _rootNodeData.Set("AllCompanyInfo", SsmsCompany.SerializeCompanies(companies.ToArray()));

                // CompanyIds is only filled when still empty, so a value already on the node is
                // never overwritten; ids 1 and 4 give "1, 4".
                if (string.IsNullOrEmpty(ssmsRoot.PropertyData.CompanyIds) && companiesAck.Data.Any())
                {
                    DriverContext.Current.NodeModifier().For(ssmsRoot).Properties.Set(p => p.CompanyIds, string.Join(", ", companiesAck.Data.Select(m => m.CompanyID))).Commit();
                }

                var mappedUsers = _rootNodeData.Get("AllMapUserFields");

                // Check for local saved user mapped data. If existed, load data to compare with updated data from devices and then local saved data in update Unison data by linking 
                if (!string.IsNullOrEmpty(mappedUsers))
                {
                    var localSavedData = MapUserField.DeserializeList(mappedUsers);
                    foreach (MapUserField localMapField in localSavedData)
                    {
                        var matchedMapUser = mapUserFields.FirstOrDefault(
                                m => m.CompanyId == localMapField.CompanyId && m.PersonalDataTitleId == localMapField.PersonalDataTitleId);
                        if (matchedMapUser != null)
                        {
                            UpdateMapUserField(matchedMapUser, localMapField);
                        }
                    }
                }

                var data = MapUserField.SerializeList(mapUserFields);
                _rootNodeData.Set("AllMapUserFields", data);

                _log.Info("End updating: SSMS Company, Customer Codes, Personal Data Titles Information...");
            }
            catch (Exception ex)
            {
                _log.Error("Company, Customer Codes, Personal Data Titles Information has not been updated.." + ex.Message);
                // Rethrows after logging so EstablishConnection's catch treats the failure as a
                // lost connection.
                throw;
            }
        }


        /// <summary>
        /// Copies only the link to the Unison field from the saved row onto the freshly built row;
        /// all other values keep their newly fetched state.
        /// </summary>
        private void UpdateMapUserField(MapUserField newOne, MapUserField oldOne)
        {
            newOne.UnisonFieldName = oldOne.UnisonFieldName;
            newOne.UnisonFieldPk = oldOne.UnisonFieldPk;
        }
        /// <summary>
        /// Writes OS, library, SQL and database version details onto the server node. Errors are
        /// logged and swallowed, so a version failure does not stop the connection sequence.
        /// </summary>
        private void UpdateVersionInformation()
        {
            try
            {
                _log = DriverContext.Current.Log().GetChannel("EventReader (UpdateVersionInformation)");
                _log.Info("Start updating: SSMS Version Information...");

                var svc = DriverContext.Current.GetQUARIRIAService();
                var ack = svc.GetVersionInformation();
                if (!ack.Successful)
                {
                    _log.Error("Update SSMS Version Information was not successful:" + ack.FailureReason);
                    return;
                }

                var ssmsRoot = DriverContext.Current.NodeSnapshot().Get().Root.CastOrCloneTo<SsmsServer>();
                if (ssmsRoot == null)
                {
                    _log.Info("SSMS Version Information is not updated: SSMS server node is not available!");
                    return;
                }

                // Each entry is tested in order and only the first matching branch applies; an
                // entry with OS data sets OsInfo from What even if What would match a later
                // branch. Each update is committed on its own.
                foreach (var versionInfo in ack.Data)
                {
                    if (versionInfo.OS != null)
                    {
                        DriverContext.Current.NodeModifier().For(ssmsRoot).Properties.Set(p => p.OsInfo, versionInfo.What).Commit();
                    }
                    else if (versionInfo.What.Contains("Application Library"))
                    {
                        DriverContext.Current.NodeModifier().For(ssmsRoot).Properties.Set(p => p.DeviceLibInfo, versionInfo.ReleaseVersion).Commit();
                    }
                    else if (versionInfo.What.Contains("SQL Server"))
                    {
                        DriverContext.Current.NodeModifier().For(ssmsRoot).Properties.Set(p => p.SqlInfo, versionInfo.ReleaseVersion).Commit();
                    }
                    else if (versionInfo.What.Contains("SMS Database"))
                    {
                        // The database entry joins release version and build level with a space,
                        // for example "12.0 SP1".
                        DriverContext.Current.NodeModifier().For(ssmsRoot).Properties.Set(p => p.DbInfo,
                            versionInfo.ReleaseVersion + " " + versionInfo.BuildLevel).Commit();
                    }
                }
                _log.Info("SSMS Version Information received.");
            }
            catch (Exception ex)
            {
                _log.Info("SSMS Version Information is not updated: " + ex.Message);
            }
            finally
            {
                _log.Info("End updating: SSMS Version Information...");
            }
        }

        /// <summary>
        /// Called to pick up historical events.
        /// </summary>
        private void GetHistoricalEvents()
        {
            try
            {
                _log = DriverContext.Current.Log().GetChannel("EventReader (GetHistoricalEvents)");

                _log.Info("Synchronising Historical Events ");
                var bookmark = string.Empty;
                var i = 1;

                // Attempt to retrieve the latest event to determine the starting event id
                if (_lastEventId < 0)
                {
                    var lastActivities = new List<XML_Activity>();
                    while (true)
                    {
                        // The window start is recomputed for each page; a window of 7 gives UtcNow
                        // minus 7 days.
                        var timeOfEvent = DateTime.UtcNow.AddDays(_statusSyncWindowSize * -1);
                        var ack = _service.GetActivityDocuments(timeOfEvent, bookmark);
                        if (!ack.Successful)
                        {
                            _log.Warning("Failed to retrieve recent activities to determine starting id: {0}", ack.FailureReason);
                            ConnectionLost(ack.FailureReason);
                            return;
                        }
                        bookmark = ack.Data.Bookmark;
                        if (string.IsNullOrEmpty(bookmark)) break;

                        var tokens = bookmark.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries);

                        _log.Info(string.Format(@"Time {0}: fetched {1} activities. The last one is {2}", i++,
                            ack.Data.Activities.Count(),
                            string.Join(" ", tokens)), false);

                        lastActivities.AddRange(ack.Data.Activities);
                    }

                    var last = lastActivities.LastOrDefault();

                    if (last != null)
                    {
                        // Starting one past the newest id means only activities that arrive later
                        // are processed; for example a newest AlarmID of 1234 makes 1235 the next
                        // id requested.
                        _lastEventId = last.AlarmID + 1;
                        // New Events not Historical Events. So not need sync flag.
                    }
                    else
                    {
                        // With nothing in the window the position becomes 0 and the method returns
                        // without changing the work action, so the next tick runs this stage again
                        // and takes the stored-position branch below, starting from id 0.
                        _lastEventId = 0;
                        _log.Info(string.Format("No historical events found in the log within the configured {0}-day window.", _statusSyncWindowSize));
                        Interval = 5000;
                        return;
                    }

                    // Persisted with the invariant culture so the constructor's int.TryParse reads
                    // it back on restart.
                    _rootNodeData.Set(LastEvent, _lastEventId.ToString(CultureInfo.InvariantCulture));
                }
                else
                {
                    // Check that we didn't just get a flood of events - only want the last X days events only (default is 7)
                    var check = _service.GetActivityDocuments(_lastEventId, "");
                    if (!check.Successful)
                    {
                        _log.Warning("Failed to retrieve historical activities: {0}", check.FailureReason);
                        ConnectionLost(check.FailureReason);
                        return;
                    }

                    var chkFirst = check.Data.Activities.FirstOrDefault();
                    // Check if the date of last activity in bookmarked section is outside of the window or not.
                    // If yes, need sync data because the missing events are events we should be matching the status of current status.
                    if (chkFirst != null && DateTime.Compare(chkFirst.When, DateTime.UtcNow.AddDays(_statusSyncWindowSize * -1)) < 0)
                    {
                        bookmark = string.Empty;
                        var timeOfEvent = DateTime.UtcNow.AddDays(_statusSyncWindowSize * -1);
                        check = _service.GetActivityDocuments(timeOfEvent, string.Empty);
                        if (!check.Successful)
                        {
                            _log.Warning("Failed to retrieve historical activities: {0}", check.FailureReason);
                            ConnectionLost(check.FailureReason);
                            return;
                        }
                        var lastValid = check.Data.Activities.FirstOrDefault();

                        if (lastValid != null)
                        {
                            _lastEventId = lastValid.AlarmID;
                        }
                    }
                }

                // A position of 0 or less skips replay; otherwise all activities from the position
                // onward are paged in and applied.
                if (_lastEventId > 0)
                {
                    bookmark = string.Empty;
                    var activities = new List<XML_Activity>();
                    i = 1;
                    while (true)
                    {
                        var ack = _service.GetActivityDocuments(_lastEventId, bookmark);
                        if (!ack.Successful)
                        {
                            _log.Warning("Failed to retrieve historical activities: {0}", ack.FailureReason);
                            ConnectionLost(ack.FailureReason);
                            return;
                        }

                        bookmark = ack.Data.Bookmark;
                        if (string.IsNullOrEmpty(bookmark)) break;

                        var tokens = bookmark.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries);
                        _log.Info(string.Format(@"Time {0}: fetched {1} activities. The last one is {2}", i++,
                            ack.Data.Activities.Count(),
                            string.Join(" ", tokens)), false);

                        activities.AddRange(ack.Data.Activities);
                    }
                    // Events are applied first, which also advances _lastEventId to the last
                    // AlarmID plus one; the sync pass then relies on that raised value in its
                    // AlarmID filter.
                    ProcessEventActivities(activities);
                    ProcessSyncActivities(activities);
                }
                  
                // We've got our last event - now we can continue on with our normal processing of events
                OnWorkAction = GetCurrentStatus;
            }
            catch (Exception ex)
            {
                string message = ex.InnerException != null ?
                    ex.InnerException.Message : ex.Message;

                _log.Error("Failed to GetHistoricalEvents: " + message + "\n" + ex.StackTrace);
                ConnectionLost(message);
            }
        }

        /// <summary>
        /// Get the current status of all nodes.
        /// </summary>
        private void GetCurrentStatus()
        {
            try
            {
                _log = DriverContext.Current.Log().GetChannel("EventReader (GetCurrentStatus)");

                _log.Info("Synchronising Current Status");

                SyncAllAlarms(true);

                // Revalidate that all nodes are defined now that we have synced the status
                var root = DriverContext.Current.NodeSnapshot().Get().Root;
                // Defining statuses only after the alarm replay means they are reported as defined
                // once they reflect the server's current alarms.
                DriverContext.Current.StatusDefiner().For(root).DefineAll(true);

                // All done
                OnWorkAction = GetEvents;
                _log.Info("Status synchronisation complete - will now continue to poll for current events");
            }
            catch (Exception ex)
            {
                string message = ex.InnerException != null ?
                    ex.InnerException.Message : ex.Message;

                _log.Error("Failed to synchronise current status: " + message + "\n" + ex.StackTrace);

                ConnectionLost(message);
            }
        }

        /// <summary>
        /// Performs the polling for event updates.  Called on a regular timer.
        /// </summary>
        private void GetEvents()
        {
            try
            {
                _log = DriverContext.Current.Log().GetChannel("EventReader (GetEvents)");

                var bookmark = string.Empty;
                var activities = new List<XML_Activity>();
                var i = 1;
                while (true)
                {
                    var ack = _service.GetActivityDocuments(_lastEventId, bookmark);
                    if (!ack.Successful)
                    {
                        _log.Warning("Failed to retrieve activities: {0}", ack.FailureReason);
                        ConnectionLost(ack.FailureReason);
                        return;
                    }

                    bookmark = ack.Data.Bookmark;
                    // Paging stops at the first response with an empty bookmark.
                    if (string.IsNullOrEmpty(bookmark)) break;

                    var tokens = bookmark.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries);

                    _log.Info(string.Format(@"Time {0}: fetched {1} activities. The last one is {2}", i++, ack.Data.Activities.Count(),
                        string.Join(" ", tokens)), false);

                    activities.AddRange(ack.Data.Activities);
                }

                ProcessEventActivities(activities);
                // Check current alarms as they could be changing without events - subsequent checks will check alarms instead of events
                SyncAllAlarms(false);
                // Overrides the faster catch-up interval set on connection.
                Interval = 5000;
            }
            catch (Exception ex)
            {
                string message = ex.InnerException != null ?
                    ex.InnerException.Message : ex.Message;

                _log.Error("Failed to GetEvents: " + message + "\n" + ex.StackTrace);
                ConnectionLost(message);
            }
        }

        /// <summary>
        /// Single failure path for every stage: it raises the communication error with the message
        /// on the root, undefines all root statuses, and sets EstablishConnection as the next work
        /// action after a 5000 interval. It does not reset _lastEventId, so reconnection resumes
        /// from the stored position.
        /// </summary>
        private void ConnectionLost(string errorMessage)
        {
            _log.Info("Treating as connection lost - will attempt to reconnect");
            _comError = true;

            // Set node as communication has failed
            var root = DriverContext.Current.NodeSnapshot().Get().Root;
            DriverContext.Current.StatusWriter().For(root).Set<GlobalNodeStatuses>(s => s.ComError, true, errorMessage);
            DriverContext.Current.StatusDefiner().For(root).UndefineAll();

            Interval = 5000;
            OnWorkAction = EstablishConnection;
        }

        /// <summary>
        /// Applies each activity in list order through the executor registered for its node type
        /// and response code, then advances and persists the position. An empty list leaves the
        /// position unchanged.
        /// </summary>
        private void ProcessEventActivities(List<XML_Activity> activities)
        {
            foreach (var activity in activities)
            {
                var eventMessages = string.Format(Resource.SSMS_ProcessEventActivity,
                    activity.AlarmID, activity.When, activity.DeviceTypeEnumerated, (int)activity.DeviceTypeEnumerated, activity.DeviceID, activity.ResponseMnemonic);
                UnisonNode node = null;
                var nodeType = activity.DeviceTypeEnumerated.ToSSMNodeType();

                // Activities without a known device type are attributed to the server root node
                // rather than to a device node.
                if (activity.DeviceTypeEnumerated == enDeviceTypes.UNKNOWN_DEVICE)
                {
                    node = DriverContext.Current.NodeSnapshot().Get().Root.CastOrCloneTo<SsmsServer>();
                }
                else
                {
                    // Device nodes are matched on both node type and device id, because ids are
                    // only unique within a type; activities with no matching node are skipped
                    // without a log entry.
                    node = DriverContext.Current.NodeSnapshot().Get().WithType<SsmsNode>()
                        .FirstOrDefault(n => n.PropertyData.NodeType == nodeType
                            && n.PropertyData.Id == activity.DeviceID);
                    _log.Debug(eventMessages); 
                }

                if (node != null)
                {
                    var exec = GetExector(nodeType, activity.ResponseMnemonic);
                    if (exec == null)
                    {
                        // An unmapped code is reported only for unknown-device activities, by
                        // toggling the server's unknown-device error with an alarm cookie holding
                        // the activity's alarm id; unmapped codes on real devices are ignored.
                        if (nodeType == SSMNodeType.UNKNOWN_DEVICE)
                        {
                            _log.Warning(eventMessages);
                            _statusWriter.Toggle<SsmsServerStatuses>(s => s.DeviceUnknownError, activity.When.ToUniversalTime(), eventMessages, JsonConvert.SerializeObject(new AlarmData(activity.AlarmID)));
                        }
                        continue;
                    }

                    // Times are converted to UTC before being written to statuses.
                    exec.Execute(node, activity.When.ToUniversalTime(), activity, false);
                }
            }

            var last = activities.LastOrDefault();
            if (last != null)
            {
                // Taken from the list's last element, not its highest id; for example activities
                // 101, 105 and 103 set the next id to 104.
                _lastEventId = last.AlarmID + 1;
                _rootNodeData.Set(LastEvent, _lastEventId.ToString(CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Returns null when either the node type or the code has no registered executor, which
        /// callers treat as an unmapped event.
        /// </summary>
        private EventExecutor GetExector(SSMNodeType nodeType, int mnemonic)
        {
            if (!_eventMappings.TryGetValue(nodeType, out var activityMap))
                return null;

            if (!activityMap.TryGetValue(mnemonic, out var action))
                return null;

            return action;
        }

        /// <summary>
        /// Queries outstanding alarms by location for each device node by name and writes them to
        /// the debug log; no statuses are changed.
        /// </summary>
        private void GetAllNodeAlarms()
        {
            var nodes = DriverContext.Current.NodeSnapshot().Get().WithType<SsmsNode>();
            foreach (var node in nodes)
            {
                var deviceType = node.PropertyData.NodeType.ToenDeviceType();
                var ack = _service.GetOutstandingAlarms(enAlarmSearchMethod.SearchbyWhere, node.Name, DateTime.MinValue, enAlarmStatus.Ignore, enDeviceTypes.UNKNOWN_DEVICE);
                if (ack.Successful)
                {
                    foreach (var alarm in ack.Data)
                    {
                        _log.Debug($"Alarms for {node.Name} [{deviceType}] - AlarmID:{alarm.AlarmID}, Where:{alarm.Where}, AlarmStatus:{alarm.AlarmStatus}, What:{alarm.What}");
                    }
                }
            }
        }

        /// <summary>
        /// Fetches all outstanding alarms in one request and applies each one through the same
        /// executors as events, by building a synthetic activity. Alarms with no node, no known
        /// code or no executor go to the unknown-alarm reporters. With isSyncing false, only alarms
        /// whose id no existing alarm cookie contains are handled.
        /// </summary>
        private void SyncAllAlarms(bool isSyncing)
        {
            var alarmAck = _service.GetOutstandingAlarms(enAlarmSearchMethod.IncludeAll, string.Empty, DateTime.MinValue, enAlarmStatus.Ignore, enDeviceTypes.UNKNOWN_DEVICE);
            if (!alarmAck.Successful)
            {
                _log.Warning("Failed to retrieve alarms: " + alarmAck.FailureReason);
                return;
            }

            // An empty alarm list returns before any node is touched, so statuses already set by
            // earlier alarms are not cleared here.
            if (alarmAck.Data.Count() == 0)
            {
                _log.Debug("No alarms to process");
                return;
            }

            var nodes = DriverContext.Current.NodeSnapshot().Get().WithType<SsmsNode>();
            bool noOutdatedData = true;
            foreach (var alarm in alarmAck.Data)
            {
                // The alarm id is formatted as a plain decimal string to search existing alarm
                // cookies, which are built from AlarmData holding the same ids.
                var alarms = DriverContext.Current.Alarms().WhereCookieContains(alarm.AlarmID.ToString("d"));
                if (isSyncing || !alarms.Any())
                {
                    noOutdatedData = false;
                    var eventMessages = string.Format(Resource.SSMS_ProcessAlarmActivity,
                        alarm.AlarmID, alarm.When, alarm.DeviceTypeEnumerated, (int)alarm.DeviceTypeEnumerated, alarm.Where, alarm.AlarmStatus, alarm.What);

                    UnisonNode node = null;

                    var nodeType = alarm.DeviceTypeEnumerated.ToSSMNodeType();

                    int nodeId = -1;
                    if (alarm.DeviceTypeEnumerated == enDeviceTypes.UNKNOWN_DEVICE)
                    {
                        node = DriverContext.Current.NodeSnapshot().Get().Root.CastOrCloneTo<SsmsServer>();
                    }
                    else
                    {
                        _log.Debug(eventMessages);
                        // Alarms carry the device's location name instead of its id, so nodes are
                        // matched by type, by name equal to Where, and by not being deleted; the
                        // node's id is then copied into the synthetic activity.
                        node = nodes.Where(n => n.PropertyData.NodeType == alarm.DeviceTypeEnumerated.ToSSMNodeType() && n.Name == alarm.Where && n.IsDeleted == false).FirstOrDefault()?.CastOrCloneTo<SsmsNode>();
                        if (node != null)
                        {
                            var ssmsNode = node.CastOrCloneTo<SsmsNode>();
                            nodeId = ssmsNode.PropertyData.Id;
                        }

                    }

                    if (node == null)
                    {
                        _log.Warning(eventMessages);
                        ReportUnknownNodeAlarm(alarm, isSyncing);
                        continue;
                    }
                    // Alarms identify their event by name, so the name is translated back to a
                    // response code through the definitions loaded at connect time; -1 means the
                    // name is not in the table for that node type.
                    int responseMnemonic = _deviceEventMappings.GetAlarmCodeFromName(alarm.DeviceTypeEnumerated.ToSSMNodeType(), alarm.What);
                    if(responseMnemonic == -1)
                    {
                        _log.Warning("Failed to retrieve alarm code " + eventMessages);
                        ReportUnknownNodeAlarm(alarm, isSyncing);
                        continue;
                    }
                    var exec = GetExector(nodeType, responseMnemonic);
                    if (exec == null)
                    {
                        if (nodeType == SSMNodeType.UNKNOWN_DEVICE)
                        {
                            _log.Warning(eventMessages);
                            ReportUnknownNodeAlarm(alarm, isSyncing);
                            continue;
                        }

                        // A known code with no status mapping on a real device is reported on that
                        // device instead of on the server.
                        _log.Warning($"No syncable statuses found for node:{node.Name} [{alarm.DeviceTypeEnumerated}], Alarm:{alarm.What}, CodeID:{responseMnemonic}");
                        ReportUnknownEventAlarm(node, alarm, responseMnemonic, isSyncing);
                        continue; // Cannot sync the state of the node - no available statuses
                    }

                    // The alarm status is turned into flags. NotInAlarm sets Cleared and Reset,
                    // AcknowledgedButNotReset sets only Acked, and AcknowledgedAndReset sets Acked
                    // and Reset. Set mappings read ResetFlag to clear the status straight after
                    // setting it.
                    var activity = new XML_Activity()
                    {
                        AlarmID = alarm.AlarmID,
                        DeviceTypeEnumerated = alarm.DeviceTypeEnumerated,
                        DeviceID = nodeId,
                        ResponseMnemonic = responseMnemonic,
                        When = alarm.When,
                        Where = alarm.Where,
                        Who = alarm.Who,
                        ClearedFlag = alarm.AlarmStatus == enAlarmStatus.NotInAlarm,
                        AckedFlag = alarm.AlarmStatus == enAlarmStatus.AcknowledgedButNotReset || alarm.AlarmStatus == enAlarmStatus.AcknowledgedAndReset,
                        ResetFlag = alarm.AlarmStatus == enAlarmStatus.AcknowledgedAndReset || alarm.AlarmStatus == enAlarmStatus.NotInAlarm
                    };

                    // isSyncing is passed through, so during the full replay the mapped actions
                    // reset the status before applying it.
                    exec.Execute(node, activity.When.ToUniversalTime(), activity, isSyncing);
                }
            }
            if (noOutdatedData)
                _log.Debug("No new alarms to process");
        }

        /// <summary>
        /// Toggles the unknown-device-event status on the device node itself, with a report text
        /// that includes the resolved alarm code; the cookie holds the alarm id so repeat polls can
        /// find it.
        /// </summary>
        private void ReportUnknownEventAlarm(UnisonNode node, XML_Alarm alarm, int alarmCode, bool isSyncing)
        {
            if (node == null)
            {
                _log.Error("Cannot report general alarm - no SSMS node found!");
                return;
            }

            var statusWriter = DriverContext.Current.StatusWriter().For(node);
            string reportText = string.Format(Resource.SSMS_ProcessGeneralAlarmActivity,
                alarm.AlarmID, alarm.When, (int)alarm.DeviceTypeEnumerated,
                alarm.DeviceTypeEnumerated, alarm.Where, alarm.What, alarmCode);

            var cookie = new AlarmData(alarm.AlarmID);
            string description = cookie?.ToString() ?? string.Empty;

            var duplicatedAlarms = cookie == null ? Enumerable.Empty<AlarmInfo>() :
                    DriverContext.Current.Alarms().WhereCookieContains(description).ToList();

            // Outside a full sync, an alarm already present in an existing cookie is not toggled
            // again, so the same outstanding alarm is reported only once.
            if (isSyncing || !duplicatedAlarms.Any())
                statusWriter.Toggle<DeviceStatuses>(s => s.UnknownDeviceEvent, alarm.When, reportText, description);
        }

        /// <summary>
        /// Reports an alarm that could not be tied to a node or to a known code as a general system
        /// alarm on the server node. The code is looked up again only for the report text and may
        /// be -1 there.
        /// </summary>
        private void ReportUnknownNodeAlarm(XML_Alarm alarm, bool isSyncing)
        {
            var ssmsRoot = DriverContext.Current.NodeSnapshot().Get().Root.CastOrCloneTo<SsmsServer>();
            if (ssmsRoot == null)
            {
                _log.Error("Cannot report general alarm - no SSMS server node found!");
                return;
            }

            var statusWriter = DriverContext.Current.StatusWriter().For(ssmsRoot);
            int alarmCode = _deviceEventMappings.GetAlarmCodeFromName(alarm.DeviceTypeEnumerated.ToSSMNodeType(), alarm.What);
            string reportText = string.Format(Resource.SSMS_ProcessGeneralAlarmActivity,
                alarm.AlarmID, alarm.When, (int)alarm.DeviceTypeEnumerated,
                alarm.DeviceTypeEnumerated, alarm.Where, alarm.What, alarmCode);

            var cookie = new AlarmData(alarm.AlarmID);
            string description = cookie?.ToString() ?? string.Empty;

            var duplicatedAlarms = cookie == null ? Enumerable.Empty<AlarmInfo>() :
                    DriverContext.Current.Alarms().WhereCookieContains(description).ToList();

            // The same duplicate rule as ReportUnknownEventAlarm applies: outside a full sync, an
            // alarm id already present in a cookie is skipped.
            if (isSyncing || !duplicatedAlarms.Any())
                statusWriter.Toggle<SsmsServerStatuses>(s => s.GeneralSystemAlarm, alarm.When, reportText, description);
        }
        /// <summary>
        /// Adds one EVENT-mode alarm definition under the unknown-device type for every
        /// SsmsActivity attribute with a description on the server status class. This lets
        /// server-level alarms be translated between name and code like device alarms.
        /// </summary>
        private void BuildUnknownDeviceEventsByAttributes(DeviceEventMapping deviceEventMappings)
        {
            // Searches the status class's own assembly for that same type; a null result stops the
            // build with an error log.
            var ssmsServerStatusType = Assembly.GetAssembly(typeof(SsmsServerStatuses)).GetTypes()
                .Where(t => t.IsClass && t.IsEquivalentTo(typeof(SsmsServerStatuses))).FirstOrDefault();

            if (ssmsServerStatusType == null)
            {
                _log.Error("Failed to find SsmsServerStatuses class in assembly - cannot build unknown device events");
                return;
            }

            PropertyInfo[] properties = ssmsServerStatusType.GetProperties();
            foreach (PropertyInfo property in properties)
            {
                var attrs = property.GetCustomAttributes<SsmsActivity>();
                foreach (var attr in attrs)
                {
                    if (!string.IsNullOrEmpty(attr.Description))
                    {
                        var alarmDefs = new XML_AlarmDef[]
                        {
                            new XML_AlarmDef
                            {
                                AlarmCode = attr.ResponseCode,
                                AlarmDescription = attr.Description,
                                AlarmMode = enAlarmMode.EVENT
                            }
                        };

                        deviceEventMappings.Add(SSMNodeType.UNKNOWN_DEVICE, alarmDefs);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the alarm-definition table from scratch on each successful connect: first
        /// server-level definitions from attributes, then one service request per device node type.
        /// </summary>
        private void MapAllDeviceEvents()
        {
            _deviceEventMappings = new DeviceEventMapping();

            BuildUnknownDeviceEventsByAttributes(_deviceEventMappings);


            var nodes = DriverContext.Current.NodeSnapshot().Get().WithType<SsmsNode>();
            foreach (var node in nodes)
            {
                // Only the first node of each type whose request returns data fills the table;
                // when a request fails or returns nothing, the next node of the same type tries
                // again because the type is still missing.
                if (!_deviceEventMappings.ContainsKey(node.PropertyData.NodeType))
                {
                    var deviceType = node.PropertyData.NodeType.ToenDeviceType();
                    var ack = _service.GetDeviceAlarms(deviceType, node.PropertyData.Id);
                    if (ack.Successful)
                    {
                        if (ack.Data == null || ack.Data.Count() == 0)
                        {
                            _log.Debug($"No events found for node {node.Name} [{deviceType}]");
                            continue;
                        }

                        // We should only have a single device definition returned for a specific node
                        _deviceEventMappings.Add(node.PropertyData.NodeType, ack.Data.First().Alarms);
                    }
                }
            }

        }

        /// <summary>
        /// Replays only the newest relevant activity per status property for each node, so a batch
        /// containing set, clear, set for one alarm leaves it set. It runs after
        /// ProcessEventActivities in the historical pass, on the same activity list.
        /// </summary>
        private void ProcessSyncActivities(List<XML_Activity> activities)
        {
            var nodes = DriverContext.Current.NodeSnapshot().Get().WithType<SsmsNode>();
            foreach (var node in nodes)
            {
                if (_syncMappings.TryGetValue(node.PropertyData.NodeType, out var mappings))
                {
                    var deviceType = node.PropertyData.NodeType.ToenDeviceType();
                    foreach (var statusMap in mappings)
                    {
                        // Matches on the node's device type and id and on any code registered for
                        // this property, whether set or clear.
                        var lastActivityForStatus = activities.LastOrDefault(a => a.DeviceTypeEnumerated == deviceType
                            && a.DeviceID == node.PropertyData.Id
                            && a.AlarmID < this._lastEventId // Check that the activity happened before the current _lastEventId - since there could be out of order events with a higher id, but they would have happened after this one
                            && statusMap.Mnemonics.Contains(a.ResponseMnemonic));

                        if (lastActivityForStatus != null)
                            statusMap.TryExecute(lastActivityForStatus.ResponseMnemonic, node, lastActivityForStatus.When.ToUniversalTime(), lastActivityForStatus, false);
                    }
                }
            }
        }

        /// <summary>
        /// Reflects over every subclass of SsmsBaseStatuses in its assembly and creates a mapping
        /// for each SsmsActivity attribute on each property, once for every SsmsDeviceTypeStatuses
        /// attribute on the class. Clear attributes that name synonym events also link other
        /// properties, so one clear code can clear several statuses.
        /// </summary>
        private void BuildMappings()
        {
            // Declared outside the loop so synonym names collected on one class are also matched
            // against properties of later classes.
            var dictionaryCacheSynonymEvents = new Dictionary<PropertyInfo, HashSet<string>>();
            var derivedTypes = Assembly.GetAssembly(typeof(SsmsBaseStatuses)).GetTypes()
                .Where(t => t.IsClass && t.IsSubclassOf(typeof(SsmsBaseStatuses))).ToList();

            foreach (var system in derivedTypes)
            {
                foreach (SsmsDeviceTypeStatuses ssmsDevice in system.GetCustomAttributes<SsmsDeviceTypeStatuses>())
                {
                    PropertyInfo[] properties = system.GetProperties();
                    foreach (PropertyInfo property in properties)
                    {
                        var attrs = property.GetCustomAttributes<SsmsActivity>();
                        foreach (var attr in attrs)
                        {
                            switch (attr.ActivityType)
                            {
                                case ActivityType.Toggle:
                                    CreateToggleMapping(ssmsDevice.NodeType, property, attr.ResponseCode);
                                    break;
                                case ActivityType.ToggleAccess:
                                    CreateToggleAccessMapping(ssmsDevice.NodeType, property, attr.ResponseCode);
                                    break;
                                case ActivityType.Set:
                                    CreateSetMapping(ssmsDevice.NodeType, property, attr.ResponseCode);
                                    break;
                                case ActivityType.Clear:
                                    // The synonym names are recorded before CreateClearMapping
                                    // runs, but cacheSynonymEvents is only filled in the second
                                    // pass below, so this clear code reaches synonym properties
                                    // only if they were registered earlier.
                                    if (attr.SynonymEvents?.Count > 0)
                                    {
                                        HashSet<string> synonymEvents = new HashSet<string>();
                                        foreach (var evt in attr.SynonymEvents)
                                        {
                                            synonymEvents.Add(evt);
                                        }
                                        dictionaryCacheSynonymEvents[property] = synonymEvents;
                                    }
                                    CreateClearMapping(ssmsDevice.NodeType, property, attr.ResponseCode);
                                    break;
                            }
                        }
                    }

                    // Define synonyms for several status and source action
                    foreach (var item in properties)
                    {
                        if (dictionaryCacheSynonymEvents.Any(m => m.Value.Contains(item.Name)))
                        {
                            var pairs = dictionaryCacheSynonymEvents.Where(m => m.Value.Contains(item.Name)).FirstOrDefault();
                            HashSet<PropertyInfo> properties2 = new HashSet<PropertyInfo>();
                            if (cacheSynonymEvents.ContainsKey(pairs.Key))
                            {
                                properties2 = cacheSynonymEvents[pairs.Key];
                            }
                            properties2.Add(item);
                            cacheSynonymEvents[pairs.Key] = properties2;
                            // Define new clear events for synonym event
                            foreach (var attr in item.GetCustomAttributes<SsmsActivity>())
                            {
                                if (attr.ActivityType == ActivityType.Clear)
                                    CreateClearMapping(ssmsDevice.NodeType, item, attr.ResponseCode);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Registers a toggle action on the executor for this node type and code. During sync the
        /// status is first set false, so the toggle starts from a known state. The alarm cookie
        /// built for the activity is stored as the status description so later alarm clears can be
        /// linked to it.
        /// </summary>
        private void CreateToggleMapping(SSMNodeType nodeType, PropertyInfo property, int responseMnemonic)
        {
            var exec = GetOrDefaultExector(nodeType, responseMnemonic);
            exec.Add((n, d, a, sync) =>
            {
                var alarmdata = BuildAlarmData(a, n.Name, nodeType);
                var description = alarmdata?.ToString() ?? string.Empty;
                var statusWriter = DriverContext.Current.StatusWriter().For(n);
                if (sync)
                    statusWriter.Set(property, false, d, string.Empty, description);

                statusWriter.Toggle(property, d, string.Empty, description);

                _log.Info("Node {0} - Toggled {1} ({2})", n.Name, property.Name, d.ToString("HH:mm:ss.fff"));
            });
        }

        /// <summary>
        /// Registers a toggle for access events that also resolves the cardholder and card and logs
        /// the access. Each execution opens and disposes its own access-control context.
        /// </summary>
        private void CreateToggleAccessMapping(SSMNodeType nodeType, PropertyInfo property, int responseMnemonic)
        {
            var exec = GetOrDefaultExector(nodeType, responseMnemonic);
            exec.Add((node, date, activity, sync) =>
            {
                var alarmdata = BuildAlarmData(activity, node.Name, nodeType);
                using (var context = DriverContext.Current.AccessControlContextFactory().New())
                {
                    Card card = null;
                    // The cardholder id is mapped to a user key first; with no key the user stays
                    // null and the card lookup is skipped.
                    var userPk = DriverContext.Current.GetCardHolderIdMapper().FindUser(activity.CardHolderID);
                    var user = userPk.HasValue ? context.Users.FirstOrDefault(u => u.Pk == userPk) : null;
                    if (user != null)
                    {
                        var cardNumber = (uint) activity.CardNumber;
                        // The raw card number is converted with the current card number format
                        // before being compared, because stored cards keep their number in that
                        // string form; deleted cards are not matched.
                        var cardNumberStr = DriverContext.Current.CurrentCardNumberFormat().ToByteString(cardNumber);
                        card = user.Cards.FirstOrDefault(c => c.CardNumber == cardNumberStr && !c.IsDeleted);
                    }

                    var sw = DriverContext.Current.StatusWriter().For(node);
                    var description = alarmdata?.ToString() ?? string.Empty;
                    var statusChange = sw.Toggle(property, date, GetCardUserStr(activity, card, user), description);

                    _log.Info("Node {0} - Toggled Access {1} ({2})", node.Name, property.Name, date.ToString("HH:mm:ss.fff"));

                    // Log the access
                    if (card != null)
                    {
                        DriverContext.Current.AccessLogger().LogAccess(statusChange, card, user, date, "");
                        _log.Debug("Node {0} - Log access for {1} {2}", node.Name, user.FirstName, user.LastName);
                    }
                    else
                    {
                        DriverContext.Current.AccessLogger().LogAccess(statusChange, activity.CardNumber.ToString(), activity.Who.FirstName + activity.Who.LastName, date, "");
                        _log.Debug("Node {0} - Log access for unmatched card {1} {2}", node.Name, activity.Who.FirstName, activity.Who.LastName);
                    }
                    
                }
            });
        }

        /// <summary>
        /// Builds the status text as card then user, falling back to the activity's raw number and
        /// names; for example card "1234" and user "First Last" give "1234 - First Last".
        /// </summary>
        private string GetCardUserStr(XML_Activity a, Card card, User user)
        {
            var userName = user != null ? user.Name : a.Who.FirstName + " " + a.Who.LastName;
            var cardNumber = card != null ? card.Name : a.CardNumber.ToString();
            return cardNumber + " - " + userName;
        }

        /// <summary>
        /// Registers an action that raises the status, and also adds it to the property's sync map
        /// so the historical pass can replay it. During sync the status is reset first; when the
        /// activity carries ResetFlag it is set and immediately cleared, which records the event
        /// without leaving the status raised.
        /// </summary>
        private void CreateSetMapping(SSMNodeType nodeType, PropertyInfo property, int responseMnemonic)
        {

            var action = new Action<UnisonNode, DateTime, XML_Activity, bool>((n, d, a, sync) =>
            {
                var alarmdata = BuildAlarmData(a, n.Name, nodeType)?.ToString() ?? string.Empty;
                var statusWriter = DriverContext.Current.StatusWriter().For(n);
                if (sync)
                    statusWriter.Set(property, false, d, string.Empty, alarmdata);
                statusWriter.Set(property, true, d, string.Empty, alarmdata);
                if (a.ResetFlag)
                {
                    statusWriter.Set(property, false, d, string.Empty, alarmdata);
                }

                _log.Info("Node {0} - Set {1} ({2})", n.Name, property.Name, d.ToString("HH:mm:ss.fff"));
            });

            GetOrDefaultExector(nodeType, responseMnemonic).Add(action);

            // In the case of a sync we want to set the alarm - make sure both the exector and sync are aware
            var syncMap = GetOrDefaultSyncMap(nodeType, property);
            syncMap.Add(responseMnemonic, action);
        }

        /// <summary>
        /// Registers the clear for the property itself, then for every synonym already linked to it
        /// in cacheSynonymEvents.
        /// </summary>
        private void CreateClearMapping(SSMNodeType nodeType, PropertyInfo property, int responseMnemonic)
        {
            ClearMappingHelper(nodeType, property, responseMnemonic);
            // Define synonyms for several status and source action
            if (cacheSynonymEvents.ContainsKey(property))
            {
                HashSet<PropertyInfo> properties2 = cacheSynonymEvents[property];
                foreach (var item in properties2)
                {
                    ClearMappingHelper(nodeType, item, responseMnemonic);
                }
            }
        }

        /// <summary>
        /// The clear action writes no description, so any alarm cookie on the status is replaced
        /// with an empty one. Only the code is added to the sync map, so a clear code still counts
        /// as the newest relevant activity in ProcessSyncActivities.
        /// </summary>
        private void ClearMappingHelper(SSMNodeType nodeType, PropertyInfo property, int responseMnemonic)
        {
            var action = new Action<UnisonNode, DateTime, XML_Activity, bool>((n, d, a, sync) =>
            {
                DriverContext.Current.StatusWriter().For(n).Set(property, false, d, string.Empty, string.Empty);

                _log.Info("Node {0} - Cleared {1} ({2})", n.Name, property.Name, d.ToString("HH:mm:ss.fff"));
            });

            GetOrDefaultExector(nodeType, responseMnemonic).Add(action);

            // In the case of a sync we want to clear the alarm - make sure both the excetor and sync are aware
            var syncMap = GetOrDefaultSyncMap(nodeType, property);
            syncMap.Add(responseMnemonic);
        }

        /// <summary>
        /// Creates the inner dictionary and the executor on first use, so several properties mapped
        /// to the same type and code share one executor.
        /// </summary>
        private EventExecutor GetOrDefaultExector(SSMNodeType nodeType, int mnemonic)
        {
            if (!_eventMappings.TryGetValue(nodeType, out var mnemonicMapping))
            {
                mnemonicMapping = new Dictionary<int, EventExecutor>();
                _eventMappings.Add(nodeType, mnemonicMapping);
            }

            if (!mnemonicMapping.TryGetValue(mnemonic, out var exector))
            {
                exector = new EventExecutor(nodeType, mnemonic);
                mnemonicMapping.Add(mnemonic, exector);
            }

            return exector;
        }

        /// <summary>
        /// Returns the existing map whose property IsEquivalent to the given one, so Set and Clear
        /// codes for one status end up in a single map.
        /// </summary>
        private StatusSyncMap GetOrDefaultSyncMap(SSMNodeType nodeType, PropertyInfo status)
        {
            if (!_syncMappings.TryGetValue(nodeType, out var map))
            {
                map = new List<StatusSyncMap>();
                _syncMappings.Add(nodeType, map);
            }

            var syncTask = map.FirstOrDefault(s => s.Property.IsEquivalent(status));
            if (syncTask == null)
            {
                syncTask = new StatusSyncMap(nodeType, status);
                map.Add(syncTask);
            }

            return syncTask;
        }

        /// <summary>
        /// Builds the cookie that ties a status to outstanding alarm ids. Activities with their own
        /// alarm id use it directly. For the rest, the service's outstanding alarms are paged and
        /// filtered by device type, location and name prefix. It returns null when the code has no
        /// name or nothing matches.
        /// </summary>
        private AlarmData BuildAlarmData(XML_Activity activity, string nodeName, SSMNodeType nodeType)
        {
            // If an activity has an alarm id, then all we need to do is create an alarm data object to store in the cookie to tell us to map to it when we receive an alarm clear
            if (activity.AlarmID != 0)
                return new AlarmData(new HashSet<int>{ activity.AlarmID});

            // If this is a device activity, we need to find all of the alarm ids to store in a cookie associated with the alarm now
            // Get all of the outstanding alarms - we need to find all associated ones (can't just guess and assume all 'times' are the same unfortunately)
            List<XML_Alarm> alarms = new List<XML_Alarm>();
            var bookmark = string.Empty;
            int i = 1;

            // An unknown code cannot be turned into the alarm name used for matching, so no cookie
            // is built.
            var what = _deviceEventMappings.GetAlarmNameFromCode(nodeType, activity.ResponseMnemonic);
            if (string.IsNullOrEmpty(what))
            {
                _log.Warning($"No status found for mnemonic {activity.ResponseMnemonic} - cannot build alarm data for {nodeType}");
                return null;
            }

            // Start with the cheaper 'Where' query
            while (true)
            {
                Ack<XML_AlarmDocument> ack = null;
                if (nodeType == SSMNodeType.UNKNOWN_DEVICE)
                {
                    // SSMS Server Errors are reported against unknown devices (due to header issues) - we search by what to find the alarms
                    ack = _service.GetOutstandingAlarmsDocument(enAlarmSearchMethod.SearchbyWhat, what, DateTime.MinValue, enAlarmStatus.Ignore, enDeviceTypes.UNKNOWN_DEVICE, bookmark);
                }
                else
                {
                    // Search by name
                    ack = _service.GetOutstandingAlarmsDocument(enAlarmSearchMethod.SearchbyWhere, nodeName, DateTime.MinValue, enAlarmStatus.Ignore, nodeType.ToenDeviceType(), bookmark);
                }
                if (!ack.Successful)
                {
                    _log.Error("Get outstanding alarms failed:" + Environment.NewLine + ack.FailureReason);
                    break;
                }
                bookmark = ack.Data.Bookmark;
                if (string.IsNullOrEmpty(bookmark)) break;

                var tokens = bookmark.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries);
                _log.Info(string.Format(@"Time {0}: fetched {1} alarms. The last one is {2}", i++, ack.Data.Alarms.Count(), string.Join(" ", tokens)), false);
                alarms.AddRange(ack.Data.Alarms);
            }

            // added codes compare only with What so eliminate 0xff00
            var results = alarms.Where(a => a.DeviceTypeEnumerated == nodeType.ToenDeviceType()
                                                        && a.Where == activity.Where
                                                        && a.What.StartsWith(what)).Select(alarm => alarm.AlarmID);

            var alarmIds = new HashSet<int>(results);

            // An empty set yields null, which the mapping actions turn into an empty description.
            return alarmIds.Any() ? new AlarmData(alarmIds) : null;
        }

        /// <summary>
        /// Resolves the status property from the lambda through PropertyHelper and registers a
        /// toggle for it; MapSetEvent and MapClearEvent below do the same for set and clear
        /// mappings.
        /// </summary>
        private void MapToggleEvent<T>(Expression<Func<T, bool>> property, SSMNodeType nodeType, int mnemonic)
        {
            var statusInfo = PropertyHelper.FindProperty(property);
            CreateToggleMapping(nodeType, statusInfo, mnemonic);
        }

        private void MapSetEvent<T>(Expression<Func<T, bool>> property, SSMNodeType nodeType, int mnemonic)
        {
            var statusInfo = PropertyHelper.FindProperty(property);
            CreateSetMapping(nodeType, statusInfo, mnemonic);
        }

        private void MapClearEvent<T>(Expression<Func<T, bool>> property, SSMNodeType nodeType, int mnemonic)
        {
            var statusInfo = PropertyHelper.FindProperty(property);
            CreateClearMapping(nodeType, statusInfo, mnemonic);
        }
    }
}
