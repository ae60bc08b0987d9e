/*
 * Wraps a remote XML web service contract in a client object that application code can call like a
 * local class. Every operation method fetches the channel exposed by the ClientBase base class and
 * calls the operation of the same name on it, passing the arguments and result through unchanged;
 * nothing is checked, cached or altered here. Each operation comes as a blocking method and a
 * Task-returning twin that hands back the channel's task directly. The only state is the channel
 * and endpoint held by ClientBase, which the constructors configure and every call shares.
 */
namespace Ssms.Driver.Support.SMSHost {
    
    
    /// <summary>
    /// Implements ISMSXMLWebService as well as holding a channel of that type, so code written
    /// against the interface can take this client or any other implementation, such as a test
    /// double. The debugger steps over these one-line forwarders instead of into them. Close the
    /// client when done with it; once its channel has faulted, Abort is the way out, because Close
    /// would throw.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class SMSXMLWebServiceClient : System.ServiceModel.ClientBase<Ssms.Driver.Support.SMSHost.ISMSXMLWebService>, Ssms.Driver.Support.SMSHost.ISMSXMLWebService {
        
        /// <summary>
        /// Uses the endpoint for the ISMSXMLWebService contract in the application's configuration;
        /// ClientBase throws if there is none, or if there are several and no name picks one.
        /// </summary>
        public SMSXMLWebServiceClient() {
        }

        /// <summary>
        /// Picks the configured endpoint by its name attribute, so the string must match an
        /// endpoint entry for this contract or construction fails.
        /// </summary>
        public SMSXMLWebServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }

        /// <summary>
        /// Takes binding and behaviors from the named configuration entry but replaces its address
        /// with remoteAddress, parsed as a URI, so one configured entry can point at different
        /// hosts by address alone.
        /// </summary>
        public SMSXMLWebServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }

        /// <summary>
        /// Same as the string overload, but with a ready EndpointAddress, which can also carry
        /// identity and headers that a plain URI string cannot express.
        /// </summary>
        public SMSXMLWebServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }

        /// <summary>
        /// Needs no configuration file at all: binding and address both come from code, which suits
        /// settings built at runtime.
        /// </summary>
        public SMSXMLWebServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public bool QUARIRIALogin() {
            // If the client is still in the Created state, the first call through base.Channel
            // opens it, so whichever operation runs first pays the connection cost; nothing in
            // this class makes a login call a precondition for the other operations.
            return base.Channel.QUARIRIALogin();
        }

        public System.Threading.Tasks.Task<bool> QUARIRIALoginAsync() {
            // The channel's task is returned as is, without await, so this wrapper adds no state
            // machine and captures no synchronization context; completion and failure are whatever
            // that task reports.
            return base.Channel.QUARIRIALoginAsync();
        }
        
        public QUARIRIA.XMLSchemaLibrary.XML_SystemParameters QUARIRIAGetSystemParameters() {
            // A null reply is passed straight through, so callers need their own null check before
            // reading the parameters.
            return base.Channel.QUARIRIAGetSystemParameters();
        }

        public System.Threading.Tasks.Task<QUARIRIA.XMLSchemaLibrary.XML_SystemParameters> QUARIRIAGetSystemParametersAsync() {
            return base.Channel.QUARIRIAGetSystemParametersAsync();
        }
        
        public QUARIRIA.XMLSchemaLibrary.XML_ImportRecordRequest[] QUARIRIAGetImportRecordRequests() {
            // The array is handed back exactly as the channel yields it; this method does not swap
            // a null for an empty array, so check before iterating.
            return base.Channel.QUARIRIAGetImportRecordRequests();
        }

        public System.Threading.Tasks.Task<QUARIRIA.XMLSchemaLibrary.XML_ImportRecordRequest[]> QUARIRIAGetImportRecordRequestsAsync() {
            return base.Channel.QUARIRIAGetImportRecordRequestsAsync();
        }
        
        /// <summary>
        /// Takes and returns the same document type. The status document returned by
        /// QUARIRIAImportCardHolderData has this type, so it can be passed straight back in.
        /// </summary>
        public QUARIRIA.XMLSchemaLibrary.XML_ImportDataCardHolderStatusDocument QUARIRIAGetImportCardHolderDataStatus(QUARIRIA.XMLSchemaLibrary.XML_ImportDataCardHolderStatusDocument importCardHolderStatusDoc) {
            // Because input and output share a type, a caller can poll in a loop: pass the
            // document from QUARIRIAImportCardHolderData, then pass each reply back. This class
            // sets no interval, limit or stop condition for such a loop.
            return base.Channel.QUARIRIAGetImportCardHolderDataStatus(importCardHolderStatusDoc);
        }

        public System.Threading.Tasks.Task<QUARIRIA.XMLSchemaLibrary.XML_ImportDataCardHolderStatusDocument> QUARIRIAGetImportCardHolderDataStatusAsync(QUARIRIA.XMLSchemaLibrary.XML_ImportDataCardHolderStatusDocument importCardHolderStatusDoc) {
            // Awaiting this inside a polling loop keeps the calling thread free between polls, but
            // the delay and the end test of that loop still belong to the caller.
            return base.Channel.QUARIRIAGetImportCardHolderDataStatusAsync(importCardHolderStatusDoc);
        }
        
        public QUARIRIA.XMLSchemaLibrary.XML_ImportDataCardHolderStatusDocument QUARIRIAImportCardHolderData(QUARIRIA.XMLSchemaLibrary.XML_ImportDataCardHolderDocument importCardHolder) {
            // The whole cardholder document travels as one request message, so the message size
            // limits configured on the binding and on the service apply to it as a whole.
            return base.Channel.QUARIRIAImportCardHolderData(importCardHolder);
        }

        public System.Threading.Tasks.Task<QUARIRIA.XMLSchemaLibrary.XML_ImportDataCardHolderStatusDocument> QUARIRIAImportCardHolderDataAsync(QUARIRIA.XMLSchemaLibrary.XML_ImportDataCardHolderDocument importCardHolder) {
            return base.Channel.QUARIRIAImportCardHolderDataAsync(importCardHolder);
        }
        
        public QUARIRIA.XMLSchemaLibrary.XML_AccessGroup[] QUARIRIAGetAccessGroups() {
            // Lookup lists such as access groups, time codes and badge formats take no arguments.
            // Each call fetches the full list the service returns, and repeated calls repeat the
            // round trip because nothing is cached here.
            return base.Channel.QUARIRIAGetAccessGroups();
        }

        public System.Threading.Tasks.Task<QUARIRIA.XMLSchemaLibrary.XML_AccessGroup[]> QUARIRIAGetAccessGroupsAsync() {
            return base.Channel.QUARIRIAGetAccessGroupsAsync();
        }
        
        public QUARIRIA.XMLSchemaLibrary.XML_TimeCode[] QUARIRIAGetTimeCodes() {
            return base.Channel.QUARIRIAGetTimeCodes();
        }

        public System.Threading.Tasks.Task<QUARIRIA.XMLSchemaLibrary.XML_TimeCode[]> QUARIRIAGetTimeCodesAsync() {
            return base.Channel.QUARIRIAGetTimeCodesAsync();
        }
        
        public QUARIRIA.XMLSchemaLibrary.XML_BadgeFormat[] QUARIRIAGetBadgeFormats() {
            return base.Channel.QUARIRIAGetBadgeFormats();
        }

        public System.Threading.Tasks.Task<QUARIRIA.XMLSchemaLibrary.XML_BadgeFormat[]> QUARIRIAGetBadgeFormatsAsync() {
            return base.Channel.QUARIRIAGetBadgeFormatsAsync();
        }
        
        public QUARIRIA.XMLSchemaLibrary.XML_DataTitle[] QUARIRIAGetPersonalDataTitles(QUARIRIA.XMLSchemaLibrary.XML_DataTitleRequest DataTitleRequest) {
            // The request object is sent as given; any filtering it describes happens on the
            // service, not in this class.
            return base.Channel.QUARIRIAGetPersonalDataTitles(DataTitleRequest);
        }

        public System.Threading.Tasks.Task<QUARIRIA.XMLSchemaLibrary.XML_DataTitle[]> QUARIRIAGetPersonalDataTitlesAsync(QUARIRIA.XMLSchemaLibrary.XML_DataTitleRequest DataTitleRequest) {
            return base.Channel.QUARIRIAGetPersonalDataTitlesAsync(DataTitleRequest);
        }
        
        public QUARIRIA.XMLSchemaLibrary.XML_DeviceType[] QUARIRIAGetDeviceTypes() {
            return base.Channel.QUARIRIAGetDeviceTypes();
        }

        public System.Threading.Tasks.Task<QUARIRIA.XMLSchemaLibrary.XML_DeviceType[]> QUARIRIAGetDeviceTypesAsync() {
            return base.Channel.QUARIRIAGetDeviceTypesAsync();
        }
        
        /// <summary>
        /// Admin types come back as XML_DeviceType, the same type QUARIRIAGetDeviceTypes returns, so
        /// merged lists cannot be told apart by type alone.
        /// </summary>
        public QUARIRIA.XMLSchemaLibrary.XML_DeviceType[] QUARIRIAGetAdminTypes() {
            return base.Channel.QUARIRIAGetAdminTypes();
        }

        public System.Threading.Tasks.Task<QUARIRIA.XMLSchemaLibrary.XML_DeviceType[]> QUARIRIAGetAdminTypesAsync() {
            return base.Channel.QUARIRIAGetAdminTypesAsync();
        }
        
        public QUARIRIA.XMLSchemaLibrary.XML_Company[] QUARIRIAGetCompanies() {
            return base.Channel.QUARIRIAGetCompanies();
        }

        public System.Threading.Tasks.Task<QUARIRIA.XMLSchemaLibrary.XML_Company[]> QUARIRIAGetCompaniesAsync() {
            return base.Channel.QUARIRIAGetCompaniesAsync();
        }
        
        public QUARIRIA.XMLSchemaLibrary.XML_CommandType[] QUARIRIAGetCommandTypes() {
            return base.Channel.QUARIRIAGetCommandTypes();
        }

        public System.Threading.Tasks.Task<QUARIRIA.XMLSchemaLibrary.XML_CommandType[]> QUARIRIAGetCommandTypesAsync() {
            return base.Channel.QUARIRIAGetCommandTypesAsync();
        }
        
        /// <summary>
        /// Array form of the alarm query. QUARIRIAGetOutstandingAlarmsDocument takes the same request
        /// and returns one document instead.
        /// </summary>
        public QUARIRIA.XMLSchemaLibrary.XML_Alarm[] QUARIRIAGetOutstandingAlarms(QUARIRIA.XMLSchemaLibrary.XML_AlarmRequest AlarmRequest) {
            return base.Channel.QUARIRIAGetOutstandingAlarms(AlarmRequest);
        }

        public System.Threading.Tasks.Task<QUARIRIA.XMLSchemaLibrary.XML_Alarm[]> QUARIRIAGetOutstandingAlarmsAsync(QUARIRIA.XMLSchemaLibrary.XML_AlarmRequest AlarmRequest) {
            return base.Channel.QUARIRIAGetOutstandingAlarmsAsync(AlarmRequest);
        }
        
        public QUARIRIA.XMLSchemaLibrary.XML_AlarmDocument QUARIRIAGetOutstandingAlarmsDocument(QUARIRIA.XMLSchemaLibrary.XML_AlarmRequest AlarmRequest) {
            return base.Channel.QUARIRIAGetOutstandingAlarmsDocument(AlarmRequest);
        }

        public System.Threading.Tasks.Task<QUARIRIA.XMLSchemaLibrary.XML_AlarmDocument> QUARIRIAGetOutstandingAlarmsDocumentAsync(QUARIRIA.XMLSchemaLibrary.XML_AlarmRequest AlarmRequest) {
            return base.Channel.QUARIRIAGetOutstandingAlarmsDocumentAsync(AlarmRequest);
        }
        
        /// <summary>
        /// Array form of the cardholder query. QUARIRIAGetCardHolderInformationDocument takes the same
        /// request and returns a single document.
        /// </summary>
        public QUARIRIA.XMLSchemaLibrary.XML_CardHolder[] QUARIRIAGetCardHolderInformation(QUARIRIA.XMLSchemaLibrary.XML_CardHolderRequest cardHolderRequest) {
            return base.Channel.QUARIRIAGetCardHolderInformation(cardHolderRequest);
        }

        public System.Threading.Tasks.Task<QUARIRIA.XMLSchemaLibrary.XML_CardHolder[]> QUARIRIAGetCardHolderInformationAsync(QUARIRIA.XMLSchemaLibrary.XML_CardHolderRequest cardHolderRequest) {
            return base.Channel.QUARIRIAGetCardHolderInformationAsync(cardHolderRequest);
        }
        
        public QUARIRIA.XMLSchemaLibrary.XML_CardHolderDocument QUARIRIAGetCardHolderInformationDocument(QUARIRIA.XMLSchemaLibrary.XML_CardHolderRequest cardHolderRequest) {
            return base.Channel.QUARIRIAGetCardHolderInformationDocument(cardHolderRequest);
        }

        public System.Threading.Tasks.Task<QUARIRIA.XMLSchemaLibrary.XML_CardHolderDocument> QUARIRIAGetCardHolderInformationDocumentAsync(QUARIRIA.XMLSchemaLibrary.XML_CardHolderRequest cardHolderRequest) {
            return base.Channel.QUARIRIAGetCardHolderInformationDocumentAsync(cardHolderRequest);
        }
        
        public QUARIRIA.XMLSchemaLibrary.XML_AlarmStatus[] QUARIRIAClearOutstandingAlarm(QUARIRIA.XMLSchemaLibrary.XML_AlarmClearRequest[] AlarmClearRequest) {
            // Takes an array of clear requests and returns an array of XML_AlarmStatus. This
            // wrapper does no pairing between the two, so any match of a status to its request
            // rests on the service's reply.
            return base.Channel.QUARIRIAClearOutstandingAlarm(AlarmClearRequest);
        }

        public System.Threading.Tasks.Task<QUARIRIA.XMLSchemaLibrary.XML_AlarmStatus[]> QUARIRIAClearOutstandingAlarmAsync(QUARIRIA.XMLSchemaLibrary.XML_AlarmClearRequest[] AlarmClearRequest) {
            return base.Channel.QUARIRIAClearOutstandingAlarmAsync(AlarmClearRequest);
        }
        
        public QUARIRIA.XMLSchemaLibrary.XML_Device[] QUARIRIAGetDevices(QUARIRIA.XMLSchemaLibrary.XML_DeviceRequest DeviceRequest) {
            // Takes a single XML_DeviceRequest. QUARIRIAGetDeviceStatus and QUARIRIAGetDoorStatus
            // take arrays of the same type, so a request built for this call can be wrapped in an
            // array and reused there.
            return base.Channel.QUARIRIAGetDevices(DeviceRequest);
        }

        public System.Threading.Tasks.Task<QUARIRIA.XMLSchemaLibrary.XML_Device[]> QUARIRIAGetDevicesAsync(QUARIRIA.XMLSchemaLibrary.XML_DeviceRequest DeviceRequest) {
            return base.Channel.QUARIRIAGetDevicesAsync(DeviceRequest);
        }
        
        public QUARIRIA.XMLSchemaLibrary.XML_DeviceCommand[] QUARIRIAGetCommands(QUARIRIA.XMLSchemaLibrary.XML_GetDeviceCommandRequest DeviceCommandRequest) {
            // Its request type is XML_GetDeviceCommandRequest, distinct from the
            // XML_SendDeviceCommandRequest used by QUARIRIASendDeviceCommand, so a read request
            // cannot be passed to the send call by mistake.
            return base.Channel.QUARIRIAGetCommands(DeviceCommandRequest);
        }

        public System.Threading.Tasks.Task<QUARIRIA.XMLSchemaLibrary.XML_DeviceCommand[]> QUARIRIAGetCommandsAsync(QUARIRIA.XMLSchemaLibrary.XML_GetDeviceCommandRequest DeviceCommandRequest) {
            return base.Channel.QUARIRIAGetCommandsAsync(DeviceCommandRequest);
        }
        
        public QUARIRIA.XMLSchemaLibrary.XML_Version[] QUARIRIAGetVersionInformation() {
            // Returns an array rather than one value, so a single reply can carry several version
            // entries.
            return base.Channel.QUARIRIAGetVersionInformation();
        }

        public System.Threading.Tasks.Task<QUARIRIA.XMLSchemaLibrary.XML_Version[]> QUARIRIAGetVersionInformationAsync() {
            return base.Channel.QUARIRIAGetVersionInformationAsync();
        }
        
        public void QUARIRIAAddAlarms(QUARIRIA.XMLSchemaLibrary.XML_Alarm[] alarm) {
            // Void operation: no status comes back, so returning without an exception is the only
            // sign of success, and a failure reaches the caller as an exception thrown by the
            // channel.
            base.Channel.QUARIRIAAddAlarms(alarm);
        }

        public System.Threading.Tasks.Task QUARIRIAAddAlarmsAsync(QUARIRIA.XMLSchemaLibrary.XML_Alarm[] alarm) {
            // The non-generic Task carries no result, only the completion or failure of the send.
            return base.Channel.QUARIRIAAddAlarmsAsync(alarm);
        }
        
        public void QUARIRIAAddAlarmsWithCommandLine(QUARIRIA.XMLSchemaLibrary.XML_AlarmCommandLine[] alarm) {
            // Its element type is XML_AlarmCommandLine rather than XML_Alarm, so alarms for this
            // call and for QUARIRIAAddAlarms are built as different objects and cannot share one
            // array.
            base.Channel.QUARIRIAAddAlarmsWithCommandLine(alarm);
        }

        public System.Threading.Tasks.Task QUARIRIAAddAlarmsWithCommandLineAsync(QUARIRIA.XMLSchemaLibrary.XML_AlarmCommandLine[] alarm) {
            return base.Channel.QUARIRIAAddAlarmsWithCommandLineAsync(alarm);
        }
        
        /// <summary>
        /// Takes an array of XML_DeviceRequest, while QUARIRIAGetDevices takes a single one.
        /// </summary>
        public QUARIRIA.XMLSchemaLibrary.XML_DeviceAlarmDef[] QUARIRIAGetDeviceAlarms(QUARIRIA.XMLSchemaLibrary.XML_DeviceRequest[] DeviceAlarmRequest) {
            return base.Channel.QUARIRIAGetDeviceAlarms(DeviceAlarmRequest);
        }

        public System.Threading.Tasks.Task<QUARIRIA.XMLSchemaLibrary.XML_DeviceAlarmDef[]> QUARIRIAGetDeviceAlarmsAsync(QUARIRIA.XMLSchemaLibrary.XML_DeviceRequest[] DeviceAlarmRequest) {
            return base.Channel.QUARIRIAGetDeviceAlarmsAsync(DeviceAlarmRequest);
        }
        
        public void QUARIRIASendDeviceCommand(QUARIRIA.XMLSchemaLibrary.XML_SendDeviceCommandRequest[] SendCommandRequest) {
            // Sends a batch of command requests in one call and returns nothing, so the caller
            // gets no per-command outcome. Learning the resulting state takes a separate read
            // call.
            base.Channel.QUARIRIASendDeviceCommand(SendCommandRequest);
        }

        public System.Threading.Tasks.Task QUARIRIASendDeviceCommandAsync(QUARIRIA.XMLSchemaLibrary.XML_SendDeviceCommandRequest[] SendCommandRequest) {
            return base.Channel.QUARIRIASendDeviceCommandAsync(SendCommandRequest);
        }
        
        public QUARIRIA.XMLSchemaLibrary.XML_DeviceStatus[] QUARIRIAGetDeviceStatus(QUARIRIA.XMLSchemaLibrary.XML_DeviceRequest[] DeviceStatusRequest) {
            // One call covers every request in the array, which saves one round trip per device
            // compared with calling once per request.
            return base.Channel.QUARIRIAGetDeviceStatus(DeviceStatusRequest);
        }

        public System.Threading.Tasks.Task<QUARIRIA.XMLSchemaLibrary.XML_DeviceStatus[]> QUARIRIAGetDeviceStatusAsync(QUARIRIA.XMLSchemaLibrary.XML_DeviceRequest[] DeviceStatusRequest) {
            return base.Channel.QUARIRIAGetDeviceStatusAsync(DeviceStatusRequest);
        }
        
        /// <summary>
        /// Same request and result types as QUARIRIAGetDeviceStatus, so one request array can feed
        /// either call.
        /// </summary>
        public QUARIRIA.XMLSchemaLibrary.XML_DeviceStatus[] QUARIRIAGetDoorStatus(QUARIRIA.XMLSchemaLibrary.XML_DeviceRequest[] DeviceStatusRequest) {
            return base.Channel.QUARIRIAGetDoorStatus(DeviceStatusRequest);
        }

        public System.Threading.Tasks.Task<QUARIRIA.XMLSchemaLibrary.XML_DeviceStatus[]> QUARIRIAGetDoorStatusAsync(QUARIRIA.XMLSchemaLibrary.XML_DeviceRequest[] DeviceStatusRequest) {
            return base.Channel.QUARIRIAGetDoorStatusAsync(DeviceStatusRequest);
        }
        
        /// <summary>
        /// The setter and QUARIRIAGetAlarmActivityCategory share XML_AlarmActivityCategory, so values
        /// read can be sent back unchanged.
        /// </summary>
        public void QUARIRIASetAlarmActivityCategory(QUARIRIA.XMLSchemaLibrary.XML_AlarmActivityCategory[] AlarmActivityCategory) {
            base.Channel.QUARIRIASetAlarmActivityCategory(AlarmActivityCategory);
        }

        public System.Threading.Tasks.Task QUARIRIASetAlarmActivityCategoryAsync(QUARIRIA.XMLSchemaLibrary.XML_AlarmActivityCategory[] AlarmActivityCategory) {
            return base.Channel.QUARIRIASetAlarmActivityCategoryAsync(AlarmActivityCategory);
        }
        
        public QUARIRIA.XMLSchemaLibrary.XML_AlarmActivityCategory[] QUARIRIAGetAlarmActivityCategory() {
            return base.Channel.QUARIRIAGetAlarmActivityCategory();
        }

        public System.Threading.Tasks.Task<QUARIRIA.XMLSchemaLibrary.XML_AlarmActivityCategory[]> QUARIRIAGetAlarmActivityCategoryAsync() {
            return base.Channel.QUARIRIAGetAlarmActivityCategoryAsync();
        }
        
        public QUARIRIA.XMLSchemaLibrary.XML_Activity[] QUARIRIAGetActivity(QUARIRIA.XMLSchemaLibrary.XML_ActivityRequest ActivityRequest) {
            // Array form of the activity query. The request goes through untouched, so any limit
            // on the result lives only in what the XML_ActivityRequest carries.
            return base.Channel.QUARIRIAGetActivity(ActivityRequest);
        }

        public System.Threading.Tasks.Task<QUARIRIA.XMLSchemaLibrary.XML_Activity[]> QUARIRIAGetActivityAsync(QUARIRIA.XMLSchemaLibrary.XML_ActivityRequest ActivityRequest) {
            return base.Channel.QUARIRIAGetActivityAsync(ActivityRequest);
        }
        
        /// <summary>
        /// Same request as QUARIRIAGetActivity, returned as a single document instead of an array.
        /// </summary>
        public QUARIRIA.XMLSchemaLibrary.XML_ActivityDocument QUARIRIAGetActivityDocument(QUARIRIA.XMLSchemaLibrary.XML_ActivityRequest ActivityRequest) {
            return base.Channel.QUARIRIAGetActivityDocument(ActivityRequest);
        }

        public System.Threading.Tasks.Task<QUARIRIA.XMLSchemaLibrary.XML_ActivityDocument> QUARIRIAGetActivityDocumentAsync(QUARIRIA.XMLSchemaLibrary.XML_ActivityRequest ActivityRequest) {
            return base.Channel.QUARIRIAGetActivityDocumentAsync(ActivityRequest);
        }
        
        /// <summary>
        /// Singular form returns one record. QUARIRIAGetLastReadersUsedForCardHolder uses its own
        /// request type and returns an array.
        /// </summary>
        public QUARIRIA.XMLSchemaLibrary.XML_LastReaderUsedForCardHolder QUARIRIAGetLastReaderUsedForCardHolder(QUARIRIA.XMLSchemaLibrary.XML_LastReaderUsedForCardHolderRequest lastReaderUsedForCardHolderRequest) {
            return base.Channel.QUARIRIAGetLastReaderUsedForCardHolder(lastReaderUsedForCardHolderRequest);
        }

        public System.Threading.Tasks.Task<QUARIRIA.XMLSchemaLibrary.XML_LastReaderUsedForCardHolder> QUARIRIAGetLastReaderUsedForCardHolderAsync(QUARIRIA.XMLSchemaLibrary.XML_LastReaderUsedForCardHolderRequest lastReaderUsedForCardHolderRequest) {
            return base.Channel.QUARIRIAGetLastReaderUsedForCardHolderAsync(lastReaderUsedForCardHolderRequest);
        }
        
        public QUARIRIA.XMLSchemaLibrary.XML_LastReaderUsedForCardHolder[] QUARIRIAGetLastReadersUsedForCardHolder(QUARIRIA.XMLSchemaLibrary.XML_LastReadersUsedForCardHolderRequest lastReadersUsedForCardHolderRequest) {
            // Its request type, XML_LastReadersUsedForCardHolderRequest, differs from the singular
            // call's request type by one letter, so the compiler rejects a swapped request.
            return base.Channel.QUARIRIAGetLastReadersUsedForCardHolder(lastReadersUsedForCardHolderRequest);
        }

        public System.Threading.Tasks.Task<QUARIRIA.XMLSchemaLibrary.XML_LastReaderUsedForCardHolder[]> QUARIRIAGetLastReadersUsedForCardHolderAsync(QUARIRIA.XMLSchemaLibrary.XML_LastReadersUsedForCardHolderRequest lastReadersUsedForCardHolderRequest) {
            return base.Channel.QUARIRIAGetLastReadersUsedForCardHolderAsync(lastReadersUsedForCardHolderRequest);
        }
        
        public QUARIRIA.XMLSchemaLibrary.XML_CardTransaction[] QUARIRIAGetLastCardTransactionsForAReader(QUARIRIA.XMLSchemaLibrary.XML_LastCardTransactionsForAReaderRequest lastCardTransactionsForAReaderRequest) {
            // Returns XML_CardTransaction elements, the same type the reader-group call returns,
            // so results from single readers and from reader groups can be merged into one list.
            return base.Channel.QUARIRIAGetLastCardTransactionsForAReader(lastCardTransactionsForAReaderRequest);
        }

        public System.Threading.Tasks.Task<QUARIRIA.XMLSchemaLibrary.XML_CardTransaction[]> QUARIRIAGetLastCardTransactionsForAReaderAsync(QUARIRIA.XMLSchemaLibrary.XML_LastCardTransactionsForAReaderRequest lastCardTransactionsForAReaderRequest) {
            return base.Channel.QUARIRIAGetLastCardTransactionsForAReaderAsync(lastCardTransactionsForAReaderRequest);
        }
        
        /// <summary>
        /// Reader-group counterpart of QUARIRIAGetLastCardTransactionsForAReader, with its own request
        /// type and the same XML_CardTransaction result.
        /// </summary>
        public QUARIRIA.XMLSchemaLibrary.XML_CardTransaction[] QUARIRIAGetLastCardTransactionsForAReaderGroup(QUARIRIA.XMLSchemaLibrary.XML_LastCardTransactionsForAReaderGroupRequest lastCardTransactionsForAReaderGroupRequest) {
            return base.Channel.QUARIRIAGetLastCardTransactionsForAReaderGroup(lastCardTransactionsForAReaderGroupRequest);
        }

        public System.Threading.Tasks.Task<QUARIRIA.XMLSchemaLibrary.XML_CardTransaction[]> QUARIRIAGetLastCardTransactionsForAReaderGroupAsync(QUARIRIA.XMLSchemaLibrary.XML_LastCardTransactionsForAReaderGroupRequest lastCardTransactionsForAReaderGroupRequest) {
            return base.Channel.QUARIRIAGetLastCardTransactionsForAReaderGroupAsync(lastCardTransactionsForAReaderGroupRequest);
        }
        
        public void QUARIRIASendPCDoorControlAccessCommand(QUARIRIA.XMLSchemaLibrary.XML_PCDoorControlRequest PCDoorControlRequest) {
            // Takes one XML_PCDoorControlRequest rather than an array, unlike
            // QUARIRIASendDeviceCommand, so sending several requests takes several calls.
            base.Channel.QUARIRIASendPCDoorControlAccessCommand(PCDoorControlRequest);
        }

        public System.Threading.Tasks.Task QUARIRIASendPCDoorControlAccessCommandAsync(QUARIRIA.XMLSchemaLibrary.XML_PCDoorControlRequest PCDoorControlRequest) {
            return base.Channel.QUARIRIASendPCDoorControlAccessCommandAsync(PCDoorControlRequest);
        }
        
        public void QUARIRIAAddExtendedAlarms(QUARIRIA.XMLSchemaLibrary.XML_ExtendedAlarm[] alarm) {
            // A third way to add alarms, with XML_ExtendedAlarm elements; like QUARIRIAAddAlarms
            // it returns nothing, so only an exception signals failure.
            base.Channel.QUARIRIAAddExtendedAlarms(alarm);
        }

        public System.Threading.Tasks.Task QUARIRIAAddExtendedAlarmsAsync(QUARIRIA.XMLSchemaLibrary.XML_ExtendedAlarm[] alarm) {
            return base.Channel.QUARIRIAAddExtendedAlarmsAsync(alarm);
        }
        
        public void QUARIRIAEditReaderGroup(QUARIRIA.XMLSchemaLibrary.XML_EditReaderGroupDocument EditReaderGroupDocument) {
            // The edit operations each take a whole document and return nothing; completing
            // without an exception is the only sign the edit was accepted.
            base.Channel.QUARIRIAEditReaderGroup(EditReaderGroupDocument);
        }

        public System.Threading.Tasks.Task QUARIRIAEditReaderGroupAsync(QUARIRIA.XMLSchemaLibrary.XML_EditReaderGroupDocument EditReaderGroupDocument) {
            return base.Channel.QUARIRIAEditReaderGroupAsync(EditReaderGroupDocument);
        }
        
        public void QUARIRIAEditFloorGroup(QUARIRIA.XMLSchemaLibrary.XML_EditFloorGroupDocument EditFloorGroupDocument) {
            // Same pattern as QUARIRIAEditReaderGroup but with its own document type, so a
            // reader-group document cannot be sent here.
            base.Channel.QUARIRIAEditFloorGroup(EditFloorGroupDocument);
        }

        public System.Threading.Tasks.Task QUARIRIAEditFloorGroupAsync(QUARIRIA.XMLSchemaLibrary.XML_EditFloorGroupDocument EditFloorGroupDocument) {
            return base.Channel.QUARIRIAEditFloorGroupAsync(EditFloorGroupDocument);
        }
        
        public void QUARIRIAEditAccessCode(QUARIRIA.XMLSchemaLibrary.XML_EditAccessCodeDocument EditAccessCodeDocument) {
            // Same void pattern as the other edit calls, with XML_EditAccessCodeDocument as its
            // only input.
            base.Channel.QUARIRIAEditAccessCode(EditAccessCodeDocument);
        }

        public System.Threading.Tasks.Task QUARIRIAEditAccessCodeAsync(QUARIRIA.XMLSchemaLibrary.XML_EditAccessCodeDocument EditAccessCodeDocument) {
            return base.Channel.QUARIRIAEditAccessCodeAsync(EditAccessCodeDocument);
        }
        
        public void QUARIRIARename(QUARIRIA.XMLSchemaLibrary.XML_RenameRequest RenameRequest) {
            // Takes a single XML_RenameRequest; what gets renamed is decided by that request and
            // the service, not by this wrapper.
            base.Channel.QUARIRIARename(RenameRequest);
        }

        public System.Threading.Tasks.Task QUARIRIARenameAsync(QUARIRIA.XMLSchemaLibrary.XML_RenameRequest RenameRequest) {
            return base.Channel.QUARIRIARenameAsync(RenameRequest);
        }
        
        /// <summary>
        /// Shares its request type with QUARIRIASetCardHoldersAntipassbackToNeutral, so the same request
        /// object can be sent to either operation.
        /// </summary>
        public void QUARIRIASetCardHoldersAntipassbackZone(QUARIRIA.XMLSchemaLibrary.XML_CardholderAntipassbackRequest CardholderAntipassbackRequest) {
            base.Channel.QUARIRIASetCardHoldersAntipassbackZone(CardholderAntipassbackRequest);
        }

        public System.Threading.Tasks.Task QUARIRIASetCardHoldersAntipassbackZoneAsync(QUARIRIA.XMLSchemaLibrary.XML_CardholderAntipassbackRequest CardholderAntipassbackRequest) {
            return base.Channel.QUARIRIASetCardHoldersAntipassbackZoneAsync(CardholderAntipassbackRequest);
        }
        
        public QUARIRIA.XMLSchemaLibrary.XML_CurrentAntiPassbackForCardHolder QUARIRIAGetCurrentAntiPassbackZone(QUARIRIA.XMLSchemaLibrary.XML_GetCurrentAntiPassbackZoneRequest GetCurrentAntiPassbackZoneRequest) {
            // Uses XML_GetCurrentAntiPassbackZoneRequest, not the
            // XML_CardholderAntipassbackRequest of the two setters, so a setter's request object
            // cannot be passed here. It returns one XML_CurrentAntiPassbackForCardHolder rather
            // than an array.
            return base.Channel.QUARIRIAGetCurrentAntiPassbackZone(GetCurrentAntiPassbackZoneRequest);
        }

        public System.Threading.Tasks.Task<QUARIRIA.XMLSchemaLibrary.XML_CurrentAntiPassbackForCardHolder> QUARIRIAGetCurrentAntiPassbackZoneAsync(QUARIRIA.XMLSchemaLibrary.XML_GetCurrentAntiPassbackZoneRequest GetCurrentAntiPassbackZoneRequest) {
            return base.Channel.QUARIRIAGetCurrentAntiPassbackZoneAsync(GetCurrentAntiPassbackZoneRequest);
        }
        
        public void QUARIRIASetCardHoldersAntipassbackToNeutral(QUARIRIA.XMLSchemaLibrary.XML_CardholderAntipassbackRequest CardholderAntipassbackRequest) {
            // Its forwarding matches the zone setter exactly; only the remote operation invoked
            // differs, and like that setter it returns nothing.
            base.Channel.QUARIRIASetCardHoldersAntipassbackToNeutral(CardholderAntipassbackRequest);
        }

        public System.Threading.Tasks.Task QUARIRIASetCardHoldersAntipassbackToNeutralAsync(QUARIRIA.XMLSchemaLibrary.XML_CardholderAntipassbackRequest CardholderAntipassbackRequest) {
            return base.Channel.QUARIRIASetCardHoldersAntipassbackToNeutralAsync(CardholderAntipassbackRequest);
        }
        
        public void QUARIRIAVerifyLicense(QUARIRIA.XMLSchemaLibrary.XML_VerifyLicense verifyLicense) {
            // Returns nothing, so a failed check can reach the caller only as an exception from
            // the channel, and a normal return is the only positive result.
            base.Channel.QUARIRIAVerifyLicense(verifyLicense);
        }

        public System.Threading.Tasks.Task QUARIRIAVerifyLicenseAsync(QUARIRIA.XMLSchemaLibrary.XML_VerifyLicense verifyLicense) {
            // Like every async method here, it forwards the channel's task without awaiting it.
            return base.Channel.QUARIRIAVerifyLicenseAsync(verifyLicense);
        }
    }
}
