using QUARIRIA.MessageQueues.Constants;
using QUARIRIA.XMLSchemaLibrary;
using Solrovia.Unison.Common.Logger;
using Solrovia.Unison.Driver;
using Solrovia.Unison.Schema;
using Ssms.Driver.Support.SMSHost;
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Security;
using System.Web.Services.Protocols;

namespace SSMS.Driver.Protocol
{
    /// <summary>
    /// Communication wrapper for SSMS xml web services.
    /// </summary>
    public class SsmsWebService
    {
        private readonly ILogChannel _log;

        private string _url;
        private string _userName;
        private string _password;
        private readonly object _connectionLock = new object();
        private SMSXMLWebServiceClient _g4Tapi;

        public List<int> CompanyIds { get; private set; } = new List<int>();

        /// <summary>
        /// Initializes a new instance of the <see cref="SsmsWebService"/> class.
        /// </summary>
        public SsmsWebService()
        {
            _log = DriverContext.Current.Log().GetChannel("Protocol");
        }

        /// <summary>
        /// Configure SSMS server endpoint parameters.
        /// </summary>
        /// <param name="serverConfiguration">The server config.</param>
        public void ConfigureServerEndpoint(SSMS.Schema.Nodes.SsmsServer serverConfiguration)
        {
            // The lock keeps the URL, credentials and client consistent while they are replaced.
            // Monitor locks are re-entrant, so the nested lock in CreateConnection does not
            // deadlock.
            lock (_connectionLock)
            {
                _url = serverConfiguration.Url;
                _userName = serverConfiguration.Username;
                _password = serverConfiguration.Passsword.ToLower();
                // When the config gives no company ids, the previous list is kept. CompanyIds is
                // never null.
                if (!string.IsNullOrEmpty(serverConfiguration.CompanyIds))
                {
                    // Empty entries are dropped, so "1,,2" gives [1, 2]. Surrounding spaces are
                    // accepted by int.Parse, but a non-numeric entry throws FormatException. In
                    // that case _url and the credentials have already been updated, while _g4Tapi
                    // has not been rebuilt.
                    CompanyIds = serverConfiguration.CompanyIds.Split(new[]{','}, StringSplitOptions.RemoveEmptyEntries).Select(m => int.Parse(m)).ToList();
                }

                _g4Tapi = CreateConnection();
            }
        }

        /// <summary>
        /// Builds a new client from the current _url and credentials each time; it never reuses
        /// _g4Tapi. Any failure is logged and rethrown, so callers still see it.
        /// </summary>
        private SMSXMLWebServiceClient CreateConnection()
        {
            lock (_connectionLock)
            {
                try
                {
                    // 2147483647 is int.MaxValue. It lifts the WCF default limit of 65536 bytes so
                    // that large paged responses are not rejected.
                    var wsHttpBindingClient = new WSHttpBinding
                    {
                        MaxBufferPoolSize = 2147483647,
                        MaxReceivedMessageSize = 2147483647
                    };

                    wsHttpBindingClient.ReaderQuotas.MaxArrayLength = int.MaxValue;
                    wsHttpBindingClient.ReaderQuotas.MaxStringContentLength = int.MaxValue;
                    // The client sends the user name and password as message credentials in both
                    // branches below.
                    wsHttpBindingClient.Security.Message.ClientCredentialType = MessageCredentialType.UserName;
                    EndpointAddress endpointAddress;
                    // The check is case-sensitive, so the scheme must be written in lower case to
                    // take the TLS branch. Any other URL uses the binding's default message
                    // security.
                    if (_url.StartsWith("https"))
                    {
                        // TLS protects the transport, and the user name travels inside the
                        // message; no client certificate or HTTP authentication is sent.
                        wsHttpBindingClient.Security.Mode = SecurityMode.TransportWithMessageCredential;
                        wsHttpBindingClient.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;
                        endpointAddress = new EndpointAddress(_url);
                    }
                    else
                    {
                        // With message security over plain HTTP, the client checks the service
                        // identity. The DNS identity given here has to match the name the service
                        // presents.
                        endpointAddress = new EndpointAddress(new Uri(_url), EndpointIdentity.CreateDnsIdentity("SMSXMLWebSite"));
                    }

                    wsHttpBindingClient.OpenTimeout = new TimeSpan(0, 15, 0);
                    wsHttpBindingClient.CloseTimeout = new TimeSpan(0, 15, 0);
                    wsHttpBindingClient.SendTimeout = new TimeSpan(0, 15, 0);
                    // The receive timeout is much longer than the other three timeouts, which are
                    // 15 minutes each.
                    wsHttpBindingClient.ReceiveTimeout = new TimeSpan(24, 0, 0);

                    return new SMSXMLWebServiceClient(
                        wsHttpBindingClient,
                        endpointAddress)
                        {
                            ClientCredentials =
                                {
                                    UserName = { UserName = _userName, Password = _password },
                                    ServiceCertificate = { Authentication = { CertificateValidationMode = X509CertificateValidationMode.None } }
                                }
                        };
                }
                catch (Exception e)
                {
                    _log.Error($"Error on CreateConnection. Error:{e.Message}");
                    throw;
                }
            }
        }

        private Ack ExecuteVoidRequest(Action<SMSXMLWebServiceClient> request)
        {
            var response = new Ack();

            try
            {
                try
                {
                    // Any exception on this first attempt, of any type, leads to one retry. Before
                    // ConfigureServerEndpoint has run, _g4Tapi and _url are null, so both attempts
                    // throw and the caller gets a failed Ack rather than an exception.
                    request(_g4Tapi);
                }
                catch
                {
                    // The shared client is rebuilt so later calls start from a fresh connection,
                    // but the retry itself runs on a separate client that is disposed once this
                    // request ends. Only one retry is made; an exception from it goes to the outer
                    // catches below.
                    _g4Tapi = CreateConnection();
                    using (var connection = CreateConnection())
                    {
                        request(connection);
                    }
                }
            }
            catch (SoapException s)
            {
                // The first preference is a SoapException
                // Inner exceptions and exception messages are removed because we want a clean error message returned to clients
                response.Failed(GetSoapErrorMessage(s.Message), false);
            }
            catch (WebException w)
            {
                // This is the only path that passes true as the second argument of Failed.
                response.Failed(w.Message, true);
            }
            catch (Exception e)
            {
                response.Failed(e.Message, false);
            }

            return response;
        }

        private Ack<T> ExecuteResponseRequest<T>(Func<SMSXMLWebServiceClient, T> request)
        {
            var response = new Ack<T>();

            try
            {
                try
                {
                    // Same retry and error mapping as ExecuteVoidRequest; keep the two methods in
                    // step. Data is only set when a call returns, so a failed Ack keeps its
                    // default Data.
                    response.Data = request(_g4Tapi);
                }
                catch
                {
                    _g4Tapi = CreateConnection();
                    using (var connection = CreateConnection())
                    {
                        response.Data = request(connection);
                    }
                }
            }
            catch (SoapException s)
            {
                // The first preference is a SoapException
                // Inner exceptions and exception messages are removed because we want a clean error message returned to clients
                response.Failed(GetSoapErrorMessage(s.Message), false);
            }
            catch (WebException w)
            {
                response.Failed(w.Message, true);
            }
            catch (Exception e)
            {
                response.Failed(e.Message, false);
            }

            return response;
        }

        private static string GetSoapErrorMessage(string errorMessage)
        {
            // Splits on '\n' only, so with CRLF line endings the returned line keeps its trailing
            // '\r'. Example: "a\nb\nc\nd" returns "c", while "a\nb" has fewer than three parts and
            // is returned whole.
            var parts = errorMessage.Split('\n');
            if (parts.Length < 3)
            {
                return errorMessage;
            }

            // Return the third element.  This will contain the resonse from SMS.
            // Other elements will mostly be to do with reporting the SMS Server IP/URL and exception stack trace.
            return parts[2];
        }

        /// <summary>
        /// SSMS Connect call.
        /// </summary>
        public bool Connect(ref string errorMsg)
        {
            // A successful Connect replaces the shared client used by every later request.
            // QUARIRIALogin's result is returned as is, so false can mean a refused login without
            // any exception.
            try
            {
                _g4Tapi = CreateConnection();
                return _g4Tapi.QUARIRIALogin();
            }
            catch (Exception e)
            {
                var innerException = e;
                // Walks to the innermost exception. When e has no inner exception, that is e
                // itself, so its message appears twice in errorMsg.
                while (innerException.InnerException != null)
                {
                    innerException = innerException.InnerException;
                }

                errorMsg = e.Message ?? "";
                if (innerException != null)
                {
                    // Example result: "Inner Exception: {innermost message}\nException:\n{outer
                    // message}".
                    errorMsg = $"Inner Exception: {innerException.Message}\nException:\n{errorMsg}";
                }

                return false;
            }
        }

        /// <summary>
        /// Gets the version information.
        /// </summary>
        public Ack<XML_Version[]> GetVersionInformation()
        {
            return ExecuteResponseRequest(c => c.QUARIRIAGetVersionInformation());
        }

        public Ack<XML_Company[]> GetCompanies()
        {
            return ExecuteResponseRequest(c => c.QUARIRIAGetCompanies());
        }

        /// <summary>
        /// Gets the device types.
        /// </summary>
        public Ack<XML_DeviceType[]> GetDeviceTypes()
        {
            return ExecuteResponseRequest(c => c.QUARIRIAGetDeviceTypes());
        }

        /// <summary>
        /// Gets the devices.
        /// </summary>
        /// <param name="deviceType">Type of the device.</param>
        public Ack<XML_Device[]> GetDevices(enDeviceTypes deviceType)
        {
            return ExecuteResponseRequest(c =>
            {
                var xmlDevices = new XML_DeviceRequest
                {
                    DeviceType = deviceType
                };

                return c.QUARIRIAGetDevices(xmlDevices);
            });
        }

        /// <summary>
        /// Gets the device status.
        /// </summary>
        /// <param name="deviceType">Type of the device.</param>
        /// <param name="deviceId">The device id.</param>
        public Ack<XML_DeviceStatus[]> GetDeviceStatus(enDeviceTypes deviceType, int deviceId)
        {
            return ExecuteResponseRequest(c =>
            {
                var deviceRequestArray = new[]
                {
                    new XML_DeviceRequest
                    {
                        // call G4Tapi
                        DeviceType = deviceType,
                        DeviceID = deviceId
                    }
                };

                return c.QUARIRIAGetDeviceStatus(deviceRequestArray);
            });
        }

        /// <summary>
        /// Gets the commands.
        /// </summary>
        /// <param name="deviceId">The device id.</param>
        /// <param name="deviceType">Type of the device.</param>
        /// <param name="commandType">Type of the command.</param>
        public Ack<XML_DeviceCommand[]> GetCommands(enDeviceTypes deviceType, int deviceId, enCommandType commandType)
        {
            return ExecuteResponseRequest(c =>
            {
                // call G4Tapi
                var param = new XML_GetDeviceCommandRequest
                {
                    DeviceType = deviceType,
                    DeviceID = deviceId,
                    CommandType = commandType
                };

                return c.QUARIRIAGetCommands(param);
            });
        }

        /// <summary>
        /// Gets the device alarms.
        /// </summary>
        /// <param name="deviceType">Type of the device.</param>
        /// <param name="deviceId">The device id.</param>
        public Ack<XML_DeviceAlarmDef[]> GetDeviceAlarms(enDeviceTypes deviceType, int deviceId)
        {
            return ExecuteResponseRequest(c =>
            {
                var deviceIdArray = new[]
                {
                    new XML_DeviceRequest
                    {
                        DeviceType = deviceType,
                        DeviceID = deviceId
                    // call G4Tapi
                }
                };

                return c.QUARIRIAGetDeviceAlarms(deviceIdArray);
            });
        }

        /// <summary>
        /// Create, Update or delete floor groups.
        /// </summary>
        /// <param name="floorGroupName">Name of the floor group.</param>
        /// <param name="groupId">The group id (set to 0 create a new group).</param>
        /// <param name="floorIds">Floor Ids to add to the group.</param>
        /// <param name="editType">Type of the edit action to be performed on the floor group.</param>
        /// <param name="companyId">Company id retrieved with QUARIRIAGetCompanies.</param>
        public Ack EditFloorGroup(string floorGroupName, int groupId, int[] floorIds, enEditMode editType, int companyId)
        {
            // The document is built outside the lambda, so a retry resends the same document.
            var editFloorGroupDoc = new XML_EditFloorGroupDocument
            {
                EditModeEnumerated = editType,
                FloorGroupID = groupId
            };

            // The name and company are only sent when creating or saving. For other modes, groupId
            // alone identifies the group.
            if (editType == enEditMode.NEW_OR_SAVE)
            {
                editFloorGroupDoc.FloorGroupName = floorGroupName;
                editFloorGroupDoc.CompanyID = companyId;
            }

            // Floors are omitted for DELETE_ALL, so floorIds may be null in that mode only. In
            // every other mode a null floorIds throws ArgumentNullException before any request is
            // made.
            if (editType != enEditMode.DELETE_ALL)
            {
                editFloorGroupDoc.Floors = new XML_EditFloor[floorIds.Count()];
                for (int i = 0; i < floorIds.Count(); i++)
                {
                    editFloorGroupDoc.Floors[i] = new XML_EditFloor
                    {
                        FloorID = floorIds[i]
                    };
                }
            }

            return this.ExecuteVoidRequest(c => c.QUARIRIAEditFloorGroup(editFloorGroupDoc));
        }

        /// <summary>
        /// Create, Update or delete reader groups.
        /// </summary>
        /// <param name="readerGroupName">Name of the reader group.</param>
        /// <param name="groupId">The group id (set to 0 create a new group).</param>
        /// <param name="readerIds">Reader Ids to add to the group.</param>
        /// <param name="editType">Type of the edit action to be performed on the reader group.</param>
        /// <param name="companyId">Company id retrieved with QUARIRIAGetCompanies.</param>
        public Ack EditReaderGroup(string readerGroupName, int groupId, int[] readerIds, enEditMode editType, int companyId)
        {
            var editReaderGroupDoc = new XML_EditReaderGroupDocument
            {
                EditModeEnumerated = editType,
                ReaderGroupID = groupId
            };

            // The name and company are only sent when creating or saving. For other modes, groupId
            // alone identifies the reader group.
            if (editType == enEditMode.NEW_OR_SAVE)
            {
                editReaderGroupDoc.ReaderGroupName = readerGroupName;
                editReaderGroupDoc.CompanyID = companyId;
            }

            // Readers are omitted for DELETE_ALL, so readerIds may be null in that mode only. In
            // every other mode a null readerIds throws ArgumentNullException before any request is
            // made.
            if (editType != enEditMode.DELETE_ALL)
            {
                editReaderGroupDoc.Readers = new XML_EditReader[readerIds.Count()];
                for (int i = 0; i < readerIds.Count(); i++)
                {
                    editReaderGroupDoc.Readers[i] = new XML_EditReader
                    {
                        ReaderID = readerIds[i]
                    };
                }
            }

            return this.ExecuteVoidRequest(c => c.QUARIRIAEditReaderGroup(editReaderGroupDoc));
        }

        /// <summary>
        /// Change SMS allocated device name to a completely new name
        /// </summary>
        /// <param name="deviceType">XML_MQ_DeviceType well known device id</param>
        /// <param name="deviceId">Device unique id in SMS</param>
        /// <param name="newName">New device name</param>
        /// <returns></returns>
        public Ack EditDeviceName(enDeviceTypes deviceType, int deviceId, string newName)
        {
            return this.ExecuteVoidRequest(c =>
            {
                var xmlDeviceName = new XML_RenameRequest
                {
                    DeviceType = deviceType,
                    DeviceID = deviceId,
                    DeviceName = newName
                };

                c.QUARIRIARename(xmlDeviceName);
            });
        }

        /// <summary>
        /// Gets the card holders.
        /// </summary>
        /// <param name="includePersonalData">if set to <c>true</c> [include personal data].</param>
        /// <param name="includeImageData">if set to <c>true</c> [include image data].</param>
        /// <param name="includeCardAccessRights">if set to <c>true</c> [include card access rights].</param>
        /// <param name="bookmark">The bookmark for pagination</param>
        public Ack<XML_CardHolderDocument> GetCardHolderInformationDocument(bool includePersonalData, bool includeImageData, bool includeCardAccessRights, string bookmark)
        {
            return ExecuteResponseRequest(c =>
            {
                // call G4Tapi
                XML_CardHolderRequest request = new XML_CardHolderRequest
                {
                    SearchMethod = enSearchMethod.SEARCH_BY_LF_LASTNAME,
                    SearchOperand = enSearchMethod.SEARCH_BY_LF_OPERANDAND,
                    SearchCardStatus = enSearchCardStatus.All,
                    IncludeCardData = true,
                    IncludePersonalData = includePersonalData,
                    IncludeImageData = includeImageData,
                    IncludeCardAccessRights = includeCardAccessRights,
                    Arguments = new string[2],
                    ActiveDateTime = SqlDateTime.MinValue.Value,
                    InactiveDateTime = SqlDateTime.MaxValue.Value,
                    PageSize = SSMS.Schema.Constants.PAGE_SIZE,
                    UsePagination = true
                };

                // An empty or null bookmark asks for the first page. Each later page needs the
                // bookmark returned with the previous page.
                if (!string.IsNullOrEmpty(bookmark))
                {
                    request.Bookmark = bookmark;
                }
                return c.QUARIRIAGetCardHolderInformationDocument(request);
            });
        }

        /// <summary>
        /// Gets the card holders.
        /// </summary>
        /// <param name="surname">Card Holder Surname</param>
        /// <param name="bookmark">The bookmark for pagination</param>
        public Ack<XML_CardHolderDocument> GetCardHolderInformationDocumentBySurname(string surname, string bookmark)
        {
            return ExecuteResponseRequest(c =>
            {
                // call G4Tapi
                XML_CardHolderRequest request = new XML_CardHolderRequest
                {
                    SearchMethod = enSearchMethod.SEARCH_BY_LF_LASTNAME,
                    SearchOperand = enSearchMethod.SEARCH_BY_LF_LASTNAME,
                    SearchCardStatus = enSearchCardStatus.All,
                    IncludeCardData = true,
                    IncludePersonalData = false,
                    IncludeImageData = false,
                    IncludeCardAccessRights = false,
                    Arguments = new string[] { surname, null },
                    ActiveDateTime = SqlDateTime.MinValue.Value,
                    InactiveDateTime = SqlDateTime.MaxValue.Value,
                    PageSize = SSMS.Schema.Constants.PAGE_SIZE,
                    UsePagination = true
                };

                if (!string.IsNullOrEmpty(bookmark))
                {
                    request.Bookmark = bookmark;
                }

                return c.QUARIRIAGetCardHolderInformationDocument(request);
            });
        }

        /// <summary>
        /// Gets the card holders.
        /// </summary>
        /// <param name="cardId">Card Holder Card Id</param>
        /// <param name="bookmark">The bookmark for pagination</param>
        public Ack<XML_CardHolderDocument> GetCardHolderInformationDocument(string cardId, string bookmark)
        {
            return ExecuteResponseRequest(c =>
            {
                // call G4Tapi
                XML_CardHolderRequest request = new XML_CardHolderRequest
                {
                    SearchMethod = enSearchMethod.SEARCH_BY_LF_CARDNUMBER,
                    SearchOperand = enSearchMethod.SEARCH_BY_LF_CARDNUMBER,
                    SearchCardStatus = enSearchCardStatus.All,
                    IncludeCardData = true,
                    IncludePersonalData = false,
                    IncludeImageData = false,
                    IncludeCardAccessRights = false,
                    Arguments = new string[] { cardId, null },
                    ActiveDateTime = SqlDateTime.MinValue.Value,
                    InactiveDateTime = SqlDateTime.MaxValue.Value,
                    PageSize = SSMS.Schema.Constants.PAGE_SIZE,
                    UsePagination = true
                };

                if (!string.IsNullOrEmpty(bookmark))
                {
                    request.Bookmark = bookmark;
                }

                return c.QUARIRIAGetCardHolderInformationDocument(request);
            });
        }

        /// <summary>
        /// Gets the personal data titles.
        /// </summary>
        /// <param name="companyId">Company Id</param>
        public Ack<XML_DataTitle[]> GetPersonalDataTitles(int companyId)
        {
            return ExecuteResponseRequest(c =>
            {
                XML_DataTitleRequest request = new XML_DataTitleRequest
                {
                    CompanyID = companyId,
                    Visitors = false
                };
                return c.QUARIRIAGetPersonalDataTitles(request);
            });
        }

        /// <summary>
        /// Sends the card holder data.
        /// </summary>
        /// <param name="cardHolders">Array of card holders and corresponding details to send</param>
        /// <param name="companyId">Company Id of the card holders</param>
        public Ack<XML_ImportDataCardHolderStatusDocument> SendCardHolderData(XML_ImportDataCardHolder[] cardHolders, int companyId)
        {
            return ExecuteResponseRequest(c =>
            {
                // This overwrites CompanyID on the caller's objects. It runs inside the lambda, so
                // a retry stamps the same value again.
                foreach (var cardHolder in cardHolders) { cardHolder.CompanyID = companyId; }
                var cardHoldersDoc = new XML_ImportDataCardHolderDocument
                {
                    ImportDataImmediately = true,
                    CardHolderImportData = cardHolders
                };
                return c.QUARIRIAImportCardHolderData(cardHoldersDoc);
            });
        }

        /// <summary>
        /// Gets the send card holder status.
        /// </summary>
        /// <param name="reference">Send card holder reference</param>
        public Ack<XML_ImportDataCardHolderStatusDocument> GetSendCardHolderStatus(string reference)
        {
            return ExecuteResponseRequest(c =>
            {
                XML_ImportDataCardHolderStatusDocument request = new XML_ImportDataCardHolderStatusDocument
                {
                    BatchReference = reference
                };
                return c.QUARIRIAGetImportCardHolderDataStatus(request);
            });
        }

        public Ack<XML_AccessGroup[]> GetAccessCodes()
        {
            return ExecuteResponseRequest(c => c.QUARIRIAGetAccessGroups());
        }

        public Ack<XML_TimeCode[]> GetTimeCodes()
        {
            return ExecuteResponseRequest(c => c.QUARIRIAGetTimeCodes());
        }

        public Ack EditAccessCodes(XML_EditAccessCodeDocument editAccessCodeRequest, int? companyId)
        {
            // A null companyId leaves whatever CompanyID the caller already set. A value
            // overwrites it on the caller's own document.
            if (companyId.HasValue)
            {
                editAccessCodeRequest.CompanyID = companyId.Value;
            }

            return ExecuteVoidRequest(c => c.QUARIRIAEditAccessCode(editAccessCodeRequest));
        }

        /// <summary>
        /// Gets the activity log records.
        /// </summary>
        /// <param name="fromTimestampLocal">The from timestamp local.</param>
        /// <param name="bookmark">The bookmark.</param>
        public Ack<XML_ActivityDocument> GetActivityDocuments(DateTime fromTimestampLocal, string bookmark)
        {
            return ExecuteResponseRequest(c =>
            {
                // this version returns the actual alarm text
                // and it has to be older than the last one
                XML_ActivityRequest request = new XML_ActivityRequest
                {
                    ActivitySearchMethod = enActivitySearchMethod.SearchfromDate,
                    SearchActivityFromDateTime = fromTimestampLocal,
                    SortOrder = enSortOrder.DateTimeOfTxnAscending,
                    PageSize = SSMS.Schema.Constants.PAGE_SIZE,
                    UsePagination = true
                };

                if (!string.IsNullOrEmpty(bookmark))
                {
                    request.Bookmark = bookmark;
                }

                return c.QUARIRIAGetActivityDocument(request);
            });
        }

        /// <summary>
        /// Gets the activity log records.
        /// </summary>
        /// <param name="fromActivityId">The from alarm id.</param>
        /// <param name="bookmark"></param>
        public Ack<XML_ActivityDocument> GetActivityDocuments(int fromActivityId, string bookmark)
        {
            return ExecuteResponseRequest(c =>
            {
                // this version returns the actual alarm text
                // and it has to be older than the last one
                XML_ActivityRequest request = new XML_ActivityRequest
                {
                    ActivitySearchMethod = enActivitySearchMethod.SearchfromAlarmID,
                    SearchActivityFromTxnID = fromActivityId,
                    SortOrder = enSortOrder.DateTimeOfTxnAscending,
                    PageSize = SSMS.Schema.Constants.PAGE_SIZE,
                    UsePagination = true
                };

                if (!string.IsNullOrEmpty(bookmark))
                {
                    request.Bookmark = bookmark;
                }

                return c.QUARIRIAGetActivityDocument(request);
            });
        }

        /// <summary>
        /// Gets the access activity log records for readers.
        /// </summary>
        /// <param name="bookmark">The bookmark.</param>
        public Ack<XML_ActivityDocument> GetCardActivitiDocumentsForReaders(string bookmark)
        {
            return ExecuteResponseRequest(c =>
            {
                // this version returns the actual alarm text
                // and it has to be older than the last one
                XML_ActivityRequest request = new XML_ActivityRequest
                {
                    ActivitySearchMethod = enActivitySearchMethod.SearchbyDeviceType,
                    SearchActivityDeviceType = enDeviceTypes.NODE_DEVICE,
                    SortOrder = enSortOrder.DateTimeOfTxnDescending,
                    PageSize = SSMS.Schema.Constants.PAGE_SIZE,
                    UsePagination = true
                };

                if (!string.IsNullOrEmpty(bookmark))
                {
                    request.Bookmark = bookmark;
                }

                return c.QUARIRIAGetActivityDocument(request);
            });
        }

        /// <summary>
        /// Sends a request to clear an alarm.
        /// </summary>
        /// <param name="alarmId">The id of the alarm to clear.</param>
        /// <param name="message">The message for the alarm clearance.</param>
        /// <param name="alarmAction">Type of the alarm action.</param>
        public Ack<XML_AlarmStatus[]> SendAlarmClearRequest(int alarmId, string message, enAlarmAction alarmAction)
        {
            return ExecuteResponseRequest(c =>
            {
                // The service takes an array, but one alarm is cleared per call. The returned
                // statuses belong to that single request.
                var clearAlarmArray = new[]
                {
                    new XML_AlarmClearRequest
                    {
                        AlarmAction = alarmAction,
                        AlarmID = alarmId,
                        Message = message
                    }
                };

                return c.QUARIRIAClearOutstandingAlarm(clearAlarmArray);
            });
        }

        /// <summary>
        /// Gets the outstanding alarms.
        /// </summary>
        public Ack<XML_Alarm[]> GetOutstandingAlarms(enAlarmSearchMethod searchMethod,
            string searchAlarmText,
            DateTime searchAlarmDateTime,
            enAlarmStatus searchAlarmStatus,
            enDeviceTypes searchAlarmDeviceType)
        {
            return ExecuteResponseRequest(c =>
            {
                // This version does not paginate; GetOutstandingAlarmsDocument is the paged form
                // of the same search.
                var req = new XML_AlarmRequest
                {
                    AlarmSearchMethod = searchMethod,
                    SearchAlarmText = searchAlarmText,
                    SearchAlarmDateTime = searchAlarmDateTime,
                    SearchAlarmStatus = searchAlarmStatus,
                    SearchAlarmDeviceType = searchAlarmDeviceType
                };

                return c.QUARIRIAGetOutstandingAlarms(req);
            });
        }

        /// <summary>
        /// Gets the outstanding alarms.
        /// </summary>
        public Ack<XML_AlarmDocument> GetOutstandingAlarmsDocument(enAlarmSearchMethod searchMethod,
            string searchAlarmText,
            DateTime searchAlarmDateTime,
            enAlarmStatus searchAlarmStatus,
            enDeviceTypes searchAlarmDeviceType,
            string bookmark)
        {
            return ExecuteResponseRequest(c =>
            {
                var req = new XML_AlarmRequest
                {
                    AlarmSearchMethod = searchMethod,
                    SearchAlarmText = searchAlarmText,
                    SearchAlarmDateTime = searchAlarmDateTime,
                    SearchAlarmStatus = searchAlarmStatus,
                    SearchAlarmDeviceType = searchAlarmDeviceType,
                    PageSize = SSMS.Schema.Constants.PAGE_SIZE,
                    UsePagination = true
                };

                // An empty or null bookmark asks for the first page of outstanding alarms.
                if (!string.IsNullOrEmpty(bookmark))
                {
                    req.Bookmark = bookmark;
                }

                return c.QUARIRIAGetOutstandingAlarmsDocument(req);
            });
        }

        /// <summary>
        /// Grant access to gain entry through a door control unit using one of the card readers.
        /// </summary>
        /// <param name="grant">Determines whether to Grant or Deny access for the card holder.</param>
        /// <param name="cardHolderId">The card holder Id end is determined from the CardNumber for a specific Access Card.</param>
        /// <param name="cardNumber">XML_MQ_PCEnabled - The Card Number for a specific access Card held by the Card Holder, a CardNumber of zero will use cardHolderId to determine the card holders Card number..</param>
        /// <param name="deviceNumber">The device number of either the card reader that has the card presented to it or the device end of the Reader Group.</param>
        /// <param name="doorControlUnit">The unique Id of the Door Control Unit at which entry is requested.</param>
        /// <param name="nodeId">The unique Id of the Node to which the Door Control Unit is connected.</param>
        public Ack SendPcDoorControlAccessCommand(enPCDoorControlAction grant, int cardHolderId, int cardNumber, int deviceNumber, int doorControlUnit, int nodeId)
        {
            return this.ExecuteVoidRequest(c =>
            {
                var request = new XML_PCDoorControlRequest
                {
                    DoorControlAction = grant,
                    CardHolderID = cardHolderId,
                    CardNumber = cardNumber,
                    DeviceNumber = deviceNumber,
                    DoorControlUnitID = doorControlUnit,
                    NodeID = nodeId
                };
                c.QUARIRIASendPCDoorControlAccessCommand(request);
            });
        }

        /// <summary>
        /// deviceType and commandInfo.CommandType are cast to enums without a range check. An
        /// undefined int value is passed on unchanged.
        /// </summary>
        public Ack SendDeviceCommand(int deviceType, int deviceId, Schema.Commands.SsmsCommandDetail commandInfo, int valueOne, string valueTwo)
        {
            return this.ExecuteVoidRequest(c =>
            {
                XML_SendDeviceCommandRequest[] req = new[]
                {
                    new XML_SendDeviceCommandRequest
                        {
                            // CommandCode and the tail fields are copied from commandInfo as
                            // given, so commandInfo must be non-null when the request runs.
                            DeviceType = (enDeviceTypes)deviceType,
                            DeviceID = deviceId,
                            CommandType = (enCommandType)commandInfo.CommandType,
                            CommandCode = commandInfo.CommandCode,
                            TailInfoOption = commandInfo.TailInfoOption,
                            TailStructureNumber = commandInfo.TailStructureNumber,
                            Value1 = valueOne,
                            Value2 = valueTwo,
                        }
                };
                c.QUARIRIASendDeviceCommand(req);
            });
        }
    }
}
