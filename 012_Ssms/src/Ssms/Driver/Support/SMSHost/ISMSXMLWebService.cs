/*
 * Declares the request-reply operations that a WCF channel or proxy uses to talk to the SSMS host,
 * passing and returning types from QUARIRIA.XMLSchemaLibrary. Client endpoint configuration finds
 * this contract through its ConfigurationName string, so that string, not the interface's CLR
 * namespace or name, must match the endpoint's contract setting. Each operation is named after its
 * method and each body element after its parameter, so renaming either changes the messages on the
 * wire and breaks binding with the host. No operation is marked one-way and none declares a fault
 * contract, so a caller waits for every reply and receives host errors as untyped fault
 * exceptions.
 */
namespace Ssms.Driver.Support.SMSHost {
    
    /// <summary>
    /// Service contract of the SSMS host's XML web service, which SMSXMLWebServiceClient calls; each
    /// operation has a Task-based twin that WCF pairs with it by name.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="SMSHost.ISMSXMLWebService")]
    public interface ISMSXMLWebService {
        
        /// <summary>
        /// Takes no arguments and answers only true or false, so the request body carries nothing;
        /// the blocking call returns when the host replies, throws when a fault comes back, and
        /// throws a timeout exception once the binding's send timeout passes.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        bool QUARIRIALogin();
        
        /// <summary>
        /// Sends the same message as QUARIRIALogin without blocking; the task completes with the
        /// host's bool or faults with the exception the blocking call would have thrown.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<bool> QUARIRIALoginAsync();
        
        /// <summary>
        /// Returns a single XML_SystemParameters object, unlike most operations here that return a
        /// value, which return arrays.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        QUARIRIA.XMLSchemaLibrary.XML_SystemParameters QUARIRIAGetSystemParameters();
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<QUARIRIA.XMLSchemaLibrary.XML_SystemParameters> QUARIRIAGetSystemParametersAsync();
        
        /// <summary>
        /// Takes no filter, so the array holds whatever import record requests the host chooses to
        /// send.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        QUARIRIA.XMLSchemaLibrary.XML_ImportRecordRequest[] QUARIRIAGetImportRecordRequests();
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<QUARIRIA.XMLSchemaLibrary.XML_ImportRecordRequest[]> QUARIRIAGetImportRecordRequestsAsync();
        
        /// <summary>
        /// Sends a status document and gets the same type back; the argument is serialized, not
        /// passed by reference, so the answer is in the returned instance and the caller's own
        /// object is left unchanged.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        QUARIRIA.XMLSchemaLibrary.XML_ImportDataCardHolderStatusDocument QUARIRIAGetImportCardHolderDataStatus(QUARIRIA.XMLSchemaLibrary.XML_ImportDataCardHolderStatusDocument importCardHolderStatusDoc);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<QUARIRIA.XMLSchemaLibrary.XML_ImportDataCardHolderStatusDocument> QUARIRIAGetImportCardHolderDataStatusAsync(QUARIRIA.XMLSchemaLibrary.XML_ImportDataCardHolderStatusDocument importCardHolderStatusDoc);
        
        /// <summary>
        /// Replies with the status document type that QUARIRIAGetImportCardHolderDataStatus takes
        /// and returns, so the immediate answer to an import has the same shape as a later status
        /// query.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        QUARIRIA.XMLSchemaLibrary.XML_ImportDataCardHolderStatusDocument QUARIRIAImportCardHolderData(QUARIRIA.XMLSchemaLibrary.XML_ImportDataCardHolderDocument importCardHolder);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<QUARIRIA.XMLSchemaLibrary.XML_ImportDataCardHolderStatusDocument> QUARIRIAImportCardHolderDataAsync(QUARIRIA.XMLSchemaLibrary.XML_ImportDataCardHolderDocument importCardHolder);
        
        /// <summary>
        /// This operation and the list reads after it, up to QUARIRIAGetCommandTypes, take no
        /// arguments except QUARIRIAGetPersonalDataTitles; each reply is the whole list the host
        /// returns.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        QUARIRIA.XMLSchemaLibrary.XML_AccessGroup[] QUARIRIAGetAccessGroups();
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<QUARIRIA.XMLSchemaLibrary.XML_AccessGroup[]> QUARIRIAGetAccessGroupsAsync();
        
        [System.ServiceModel.OperationContractAttribute()]
        QUARIRIA.XMLSchemaLibrary.XML_TimeCode[] QUARIRIAGetTimeCodes();
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<QUARIRIA.XMLSchemaLibrary.XML_TimeCode[]> QUARIRIAGetTimeCodesAsync();
        
        [System.ServiceModel.OperationContractAttribute()]
        QUARIRIA.XMLSchemaLibrary.XML_BadgeFormat[] QUARIRIAGetBadgeFormats();
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<QUARIRIA.XMLSchemaLibrary.XML_BadgeFormat[]> QUARIRIAGetBadgeFormatsAsync();
        
        /// <summary>
        /// The parameter name DataTitleRequest, with its capital letter, names the request's
        /// element in the message, and XML names are case-sensitive, so it must stay exactly as it
        /// is for the host to bind the argument.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        QUARIRIA.XMLSchemaLibrary.XML_DataTitle[] QUARIRIAGetPersonalDataTitles(QUARIRIA.XMLSchemaLibrary.XML_DataTitleRequest DataTitleRequest);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<QUARIRIA.XMLSchemaLibrary.XML_DataTitle[]> QUARIRIAGetPersonalDataTitlesAsync(QUARIRIA.XMLSchemaLibrary.XML_DataTitleRequest DataTitleRequest);
        
        [System.ServiceModel.OperationContractAttribute()]
        QUARIRIA.XMLSchemaLibrary.XML_DeviceType[] QUARIRIAGetDeviceTypes();
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<QUARIRIA.XMLSchemaLibrary.XML_DeviceType[]> QUARIRIAGetDeviceTypesAsync();
        
        /// <summary>
        /// Returns the same XML_DeviceType element type as QUARIRIAGetDeviceTypes; only the
        /// operation name tells the host which list to send, so a caller cannot tell the two
        /// results apart by their type.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        QUARIRIA.XMLSchemaLibrary.XML_DeviceType[] QUARIRIAGetAdminTypes();
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<QUARIRIA.XMLSchemaLibrary.XML_DeviceType[]> QUARIRIAGetAdminTypesAsync();
        
        [System.ServiceModel.OperationContractAttribute()]
        QUARIRIA.XMLSchemaLibrary.XML_Company[] QUARIRIAGetCompanies();
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<QUARIRIA.XMLSchemaLibrary.XML_Company[]> QUARIRIAGetCompaniesAsync();
        
        [System.ServiceModel.OperationContractAttribute()]
        QUARIRIA.XMLSchemaLibrary.XML_CommandType[] QUARIRIAGetCommandTypes();
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<QUARIRIA.XMLSchemaLibrary.XML_CommandType[]> QUARIRIAGetCommandTypesAsync();
        
        /// <summary>
        /// Takes the same XML_AlarmRequest as QUARIRIAGetOutstandingAlarmsDocument; this operation
        /// returns a bare XML_Alarm array and the other an XML_AlarmDocument.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        QUARIRIA.XMLSchemaLibrary.XML_Alarm[] QUARIRIAGetOutstandingAlarms(QUARIRIA.XMLSchemaLibrary.XML_AlarmRequest AlarmRequest);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<QUARIRIA.XMLSchemaLibrary.XML_Alarm[]> QUARIRIAGetOutstandingAlarmsAsync(QUARIRIA.XMLSchemaLibrary.XML_AlarmRequest AlarmRequest);
        
        /// <summary>
        /// The document form of the alarm read above; card holder information and activity follow
        /// the same pattern of an array operation paired with a document operation over one request
        /// type.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        QUARIRIA.XMLSchemaLibrary.XML_AlarmDocument QUARIRIAGetOutstandingAlarmsDocument(QUARIRIA.XMLSchemaLibrary.XML_AlarmRequest AlarmRequest);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<QUARIRIA.XMLSchemaLibrary.XML_AlarmDocument> QUARIRIAGetOutstandingAlarmsDocumentAsync(QUARIRIA.XMLSchemaLibrary.XML_AlarmRequest AlarmRequest);
        
        [System.ServiceModel.OperationContractAttribute()]
        QUARIRIA.XMLSchemaLibrary.XML_CardHolder[] QUARIRIAGetCardHolderInformation(QUARIRIA.XMLSchemaLibrary.XML_CardHolderRequest cardHolderRequest);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<QUARIRIA.XMLSchemaLibrary.XML_CardHolder[]> QUARIRIAGetCardHolderInformationAsync(QUARIRIA.XMLSchemaLibrary.XML_CardHolderRequest cardHolderRequest);
        
        /// <summary>
        /// Shares XML_CardHolderRequest with QUARIRIAGetCardHolderInformation and differs only in
        /// returning one XML_CardHolderDocument instead of an array.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        QUARIRIA.XMLSchemaLibrary.XML_CardHolderDocument QUARIRIAGetCardHolderInformationDocument(QUARIRIA.XMLSchemaLibrary.XML_CardHolderRequest cardHolderRequest);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<QUARIRIA.XMLSchemaLibrary.XML_CardHolderDocument> QUARIRIAGetCardHolderInformationDocumentAsync(QUARIRIA.XMLSchemaLibrary.XML_CardHolderRequest cardHolderRequest);
        
        /// <summary>
        /// Takes an array of clear requests, so one round trip can clear several alarms, and
        /// answers with an XML_AlarmStatus array; nothing in this contract ties the reply's entries
        /// to the requests by position.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        QUARIRIA.XMLSchemaLibrary.XML_AlarmStatus[] QUARIRIAClearOutstandingAlarm(QUARIRIA.XMLSchemaLibrary.XML_AlarmClearRequest[] AlarmClearRequest);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<QUARIRIA.XMLSchemaLibrary.XML_AlarmStatus[]> QUARIRIAClearOutstandingAlarmAsync(QUARIRIA.XMLSchemaLibrary.XML_AlarmClearRequest[] AlarmClearRequest);
        
        /// <summary>
        /// Takes a single XML_DeviceRequest, while QUARIRIAGetDeviceAlarms, QUARIRIAGetDeviceStatus
        /// and QUARIRIAGetDoorStatus take arrays of the same type.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        QUARIRIA.XMLSchemaLibrary.XML_Device[] QUARIRIAGetDevices(QUARIRIA.XMLSchemaLibrary.XML_DeviceRequest DeviceRequest);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<QUARIRIA.XMLSchemaLibrary.XML_Device[]> QUARIRIAGetDevicesAsync(QUARIRIA.XMLSchemaLibrary.XML_DeviceRequest DeviceRequest);
        
        /// <summary>
        /// Uses its own request type, XML_GetDeviceCommandRequest, not the
        /// XML_SendDeviceCommandRequest that QUARIRIASendDeviceCommand sends.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        QUARIRIA.XMLSchemaLibrary.XML_DeviceCommand[] QUARIRIAGetCommands(QUARIRIA.XMLSchemaLibrary.XML_GetDeviceCommandRequest DeviceCommandRequest);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<QUARIRIA.XMLSchemaLibrary.XML_DeviceCommand[]> QUARIRIAGetCommandsAsync(QUARIRIA.XMLSchemaLibrary.XML_GetDeviceCommandRequest DeviceCommandRequest);
        
        [System.ServiceModel.OperationContractAttribute()]
        QUARIRIA.XMLSchemaLibrary.XML_Version[] QUARIRIAGetVersionInformation();
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<QUARIRIA.XMLSchemaLibrary.XML_Version[]> QUARIRIAGetVersionInformationAsync();
        
        /// <summary>
        /// Returns nothing but is still request-reply: the blocking call waits for the host's empty
        /// reply, and a host fault still surfaces as an exception. The same holds for every void
        /// operation below.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        void QUARIRIAAddAlarms(QUARIRIA.XMLSchemaLibrary.XML_Alarm[] alarm);
        
        /// <summary>
        /// The task carries no result; awaiting it only shows that the host replied without a
        /// fault.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task QUARIRIAAddAlarmsAsync(QUARIRIA.XMLSchemaLibrary.XML_Alarm[] alarm);
        
        /// <summary>
        /// Adds alarms as XML_AlarmCommandLine entries instead of XML_Alarm;
        /// QUARIRIAAddExtendedAlarms is a third form, which takes XML_ExtendedAlarm.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        void QUARIRIAAddAlarmsWithCommandLine(QUARIRIA.XMLSchemaLibrary.XML_AlarmCommandLine[] alarm);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task QUARIRIAAddAlarmsWithCommandLineAsync(QUARIRIA.XMLSchemaLibrary.XML_AlarmCommandLine[] alarm);
        
        [System.ServiceModel.OperationContractAttribute()]
        QUARIRIA.XMLSchemaLibrary.XML_DeviceAlarmDef[] QUARIRIAGetDeviceAlarms(QUARIRIA.XMLSchemaLibrary.XML_DeviceRequest[] DeviceAlarmRequest);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<QUARIRIA.XMLSchemaLibrary.XML_DeviceAlarmDef[]> QUARIRIAGetDeviceAlarmsAsync(QUARIRIA.XMLSchemaLibrary.XML_DeviceRequest[] DeviceAlarmRequest);
        
        /// <summary>
        /// Sends a batch of command requests in one message; the reply is empty, so nothing in it
        /// says how each command went.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        void QUARIRIASendDeviceCommand(QUARIRIA.XMLSchemaLibrary.XML_SendDeviceCommandRequest[] SendCommandRequest);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task QUARIRIASendDeviceCommandAsync(QUARIRIA.XMLSchemaLibrary.XML_SendDeviceCommandRequest[] SendCommandRequest);
        
        [System.ServiceModel.OperationContractAttribute()]
        QUARIRIA.XMLSchemaLibrary.XML_DeviceStatus[] QUARIRIAGetDeviceStatus(QUARIRIA.XMLSchemaLibrary.XML_DeviceRequest[] DeviceStatusRequest);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<QUARIRIA.XMLSchemaLibrary.XML_DeviceStatus[]> QUARIRIAGetDeviceStatusAsync(QUARIRIA.XMLSchemaLibrary.XML_DeviceRequest[] DeviceStatusRequest);
        
        /// <summary>
        /// Has the same parameter and return types as QUARIRIAGetDeviceStatus, so the host tells
        /// the two apart by the operation name alone.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        QUARIRIA.XMLSchemaLibrary.XML_DeviceStatus[] QUARIRIAGetDoorStatus(QUARIRIA.XMLSchemaLibrary.XML_DeviceRequest[] DeviceStatusRequest);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<QUARIRIA.XMLSchemaLibrary.XML_DeviceStatus[]> QUARIRIAGetDoorStatusAsync(QUARIRIA.XMLSchemaLibrary.XML_DeviceRequest[] DeviceStatusRequest);
        
        /// <summary>
        /// Writes the XML_AlarmActivityCategory array type that QUARIRIAGetAlarmActivityCategory
        /// reads back without arguments.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        void QUARIRIASetAlarmActivityCategory(QUARIRIA.XMLSchemaLibrary.XML_AlarmActivityCategory[] AlarmActivityCategory);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task QUARIRIASetAlarmActivityCategoryAsync(QUARIRIA.XMLSchemaLibrary.XML_AlarmActivityCategory[] AlarmActivityCategory);
        
        [System.ServiceModel.OperationContractAttribute()]
        QUARIRIA.XMLSchemaLibrary.XML_AlarmActivityCategory[] QUARIRIAGetAlarmActivityCategory();
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<QUARIRIA.XMLSchemaLibrary.XML_AlarmActivityCategory[]> QUARIRIAGetAlarmActivityCategoryAsync();
        
        /// <summary>
        /// Shares XML_ActivityRequest with QUARIRIAGetActivityDocument; this operation returns an
        /// array and the other a single XML_ActivityDocument.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        QUARIRIA.XMLSchemaLibrary.XML_Activity[] QUARIRIAGetActivity(QUARIRIA.XMLSchemaLibrary.XML_ActivityRequest ActivityRequest);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<QUARIRIA.XMLSchemaLibrary.XML_Activity[]> QUARIRIAGetActivityAsync(QUARIRIA.XMLSchemaLibrary.XML_ActivityRequest ActivityRequest);
        
        [System.ServiceModel.OperationContractAttribute()]
        QUARIRIA.XMLSchemaLibrary.XML_ActivityDocument QUARIRIAGetActivityDocument(QUARIRIA.XMLSchemaLibrary.XML_ActivityRequest ActivityRequest);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<QUARIRIA.XMLSchemaLibrary.XML_ActivityDocument> QUARIRIAGetActivityDocumentAsync(QUARIRIA.XMLSchemaLibrary.XML_ActivityRequest ActivityRequest);
        
        /// <summary>
        /// Returns one XML_LastReaderUsedForCardHolder, while
        /// QUARIRIAGetLastReadersUsedForCardHolder takes its own request type and returns an array
        /// of the same element type.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        QUARIRIA.XMLSchemaLibrary.XML_LastReaderUsedForCardHolder QUARIRIAGetLastReaderUsedForCardHolder(QUARIRIA.XMLSchemaLibrary.XML_LastReaderUsedForCardHolderRequest lastReaderUsedForCardHolderRequest);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<QUARIRIA.XMLSchemaLibrary.XML_LastReaderUsedForCardHolder> QUARIRIAGetLastReaderUsedForCardHolderAsync(QUARIRIA.XMLSchemaLibrary.XML_LastReaderUsedForCardHolderRequest lastReaderUsedForCardHolderRequest);
        
        [System.ServiceModel.OperationContractAttribute()]
        QUARIRIA.XMLSchemaLibrary.XML_LastReaderUsedForCardHolder[] QUARIRIAGetLastReadersUsedForCardHolder(QUARIRIA.XMLSchemaLibrary.XML_LastReadersUsedForCardHolderRequest lastReadersUsedForCardHolderRequest);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<QUARIRIA.XMLSchemaLibrary.XML_LastReaderUsedForCardHolder[]> QUARIRIAGetLastReadersUsedForCardHolderAsync(QUARIRIA.XMLSchemaLibrary.XML_LastReadersUsedForCardHolderRequest lastReadersUsedForCardHolderRequest);
        
        /// <summary>
        /// The single-reader and reader-group operations return the same XML_CardTransaction array
        /// and differ only in their request types.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        QUARIRIA.XMLSchemaLibrary.XML_CardTransaction[] QUARIRIAGetLastCardTransactionsForAReader(QUARIRIA.XMLSchemaLibrary.XML_LastCardTransactionsForAReaderRequest lastCardTransactionsForAReaderRequest);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<QUARIRIA.XMLSchemaLibrary.XML_CardTransaction[]> QUARIRIAGetLastCardTransactionsForAReaderAsync(QUARIRIA.XMLSchemaLibrary.XML_LastCardTransactionsForAReaderRequest lastCardTransactionsForAReaderRequest);
        
        [System.ServiceModel.OperationContractAttribute()]
        QUARIRIA.XMLSchemaLibrary.XML_CardTransaction[] QUARIRIAGetLastCardTransactionsForAReaderGroup(QUARIRIA.XMLSchemaLibrary.XML_LastCardTransactionsForAReaderGroupRequest lastCardTransactionsForAReaderGroupRequest);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<QUARIRIA.XMLSchemaLibrary.XML_CardTransaction[]> QUARIRIAGetLastCardTransactionsForAReaderGroupAsync(QUARIRIA.XMLSchemaLibrary.XML_LastCardTransactionsForAReaderGroupRequest lastCardTransactionsForAReaderGroupRequest);
        
        /// <summary>
        /// Takes one XML_PCDoorControlRequest, not an array like QUARIRIASendDeviceCommand, so each
        /// door control request costs a separate round trip.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        void QUARIRIASendPCDoorControlAccessCommand(QUARIRIA.XMLSchemaLibrary.XML_PCDoorControlRequest PCDoorControlRequest);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task QUARIRIASendPCDoorControlAccessCommandAsync(QUARIRIA.XMLSchemaLibrary.XML_PCDoorControlRequest PCDoorControlRequest);
        
        [System.ServiceModel.OperationContractAttribute()]
        void QUARIRIAAddExtendedAlarms(QUARIRIA.XMLSchemaLibrary.XML_ExtendedAlarm[] alarm);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task QUARIRIAAddExtendedAlarmsAsync(QUARIRIA.XMLSchemaLibrary.XML_ExtendedAlarm[] alarm);
        
        /// <summary>
        /// Each of the three edit operations from here on takes one whole document and returns
        /// nothing, so a caller gets no edited copy back to compare with what it sent.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        void QUARIRIAEditReaderGroup(QUARIRIA.XMLSchemaLibrary.XML_EditReaderGroupDocument EditReaderGroupDocument);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task QUARIRIAEditReaderGroupAsync(QUARIRIA.XMLSchemaLibrary.XML_EditReaderGroupDocument EditReaderGroupDocument);
        
        [System.ServiceModel.OperationContractAttribute()]
        void QUARIRIAEditFloorGroup(QUARIRIA.XMLSchemaLibrary.XML_EditFloorGroupDocument EditFloorGroupDocument);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task QUARIRIAEditFloorGroupAsync(QUARIRIA.XMLSchemaLibrary.XML_EditFloorGroupDocument EditFloorGroupDocument);
        
        [System.ServiceModel.OperationContractAttribute()]
        void QUARIRIAEditAccessCode(QUARIRIA.XMLSchemaLibrary.XML_EditAccessCodeDocument EditAccessCodeDocument);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task QUARIRIAEditAccessCodeAsync(QUARIRIA.XMLSchemaLibrary.XML_EditAccessCodeDocument EditAccessCodeDocument);
        
        /// <summary>
        /// Takes a single XML_RenameRequest and returns nothing; the new name can only be confirmed
        /// through a later read.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        void QUARIRIARename(QUARIRIA.XMLSchemaLibrary.XML_RenameRequest RenameRequest);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task QUARIRIARenameAsync(QUARIRIA.XMLSchemaLibrary.XML_RenameRequest RenameRequest);
        
        /// <summary>
        /// Takes the same XML_CardholderAntipassbackRequest as
        /// QUARIRIASetCardHoldersAntipassbackToNeutral, so the operation name alone decides which
        /// of the two actions the host carries out.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        void QUARIRIASetCardHoldersAntipassbackZone(QUARIRIA.XMLSchemaLibrary.XML_CardholderAntipassbackRequest CardholderAntipassbackRequest);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task QUARIRIASetCardHoldersAntipassbackZoneAsync(QUARIRIA.XMLSchemaLibrary.XML_CardholderAntipassbackRequest CardholderAntipassbackRequest);
        
        /// <summary>
        /// The only anti-passback read here; it takes its own request type and returns a single
        /// XML_CurrentAntiPassbackForCardHolder rather than an array.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        QUARIRIA.XMLSchemaLibrary.XML_CurrentAntiPassbackForCardHolder QUARIRIAGetCurrentAntiPassbackZone(QUARIRIA.XMLSchemaLibrary.XML_GetCurrentAntiPassbackZoneRequest GetCurrentAntiPassbackZoneRequest);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task<QUARIRIA.XMLSchemaLibrary.XML_CurrentAntiPassbackForCardHolder> QUARIRIAGetCurrentAntiPassbackZoneAsync(QUARIRIA.XMLSchemaLibrary.XML_GetCurrentAntiPassbackZoneRequest GetCurrentAntiPassbackZoneRequest);
        
        [System.ServiceModel.OperationContractAttribute()]
        void QUARIRIASetCardHoldersAntipassbackToNeutral(QUARIRIA.XMLSchemaLibrary.XML_CardholderAntipassbackRequest CardholderAntipassbackRequest);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task QUARIRIASetCardHoldersAntipassbackToNeutralAsync(QUARIRIA.XMLSchemaLibrary.XML_CardholderAntipassbackRequest CardholderAntipassbackRequest);
        
        /// <summary>
        /// Returns nothing, so the only failure this contract can carry back is a fault, which
        /// reaches the caller as an exception from the blocking call or from the task below.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        void QUARIRIAVerifyLicense(QUARIRIA.XMLSchemaLibrary.XML_VerifyLicense verifyLicense);
        
        [System.ServiceModel.OperationContractAttribute()]
        System.Threading.Tasks.Task QUARIRIAVerifyLicenseAsync(QUARIRIA.XMLSchemaLibrary.XML_VerifyLicense verifyLicense);
    }
}
