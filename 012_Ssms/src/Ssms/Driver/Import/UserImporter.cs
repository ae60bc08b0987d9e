/*
 * Imports cardholders from a remote access-control server into local user records, creating or
 * updating each user with their cards, photos, personal-data fields and access rights. Import
 * drives everything: it takes the holders passed in or fetches them through
 * GetUsersFromSsmsServer, groups them by company, and for each chosen company runs
 * CreateOrUpdateUser and then CreateOrUpdateCard, saving once per holder. When one holder fails,
 * the failure is reported and the shared _userRepo is replaced so its unsaved changes are dropped,
 * while communication errors end the whole run. A cardholder ID map ties remote holder IDs to
 * local user keys across runs and is committed only after every company is processed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Core;
using System.Data.Entity.Infrastructure;
using System.Data.SqlTypes;
using System.Linq;
using System.Text;
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Driver;
using Solrovia.Unison.Driver.AccessControl;
using Solrovia.Unison.Driver.Node;
using Solrovia.Unison.Driver.Schedules;
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Model.Interfaces;
using SSMS.Driver.Protocol;
using SSMS.Driver.Protocol.DataConnect;
using SSMS.Driver.Protocol.DataConnect.Infrastructure;
using SSMS.Driver.Protocol.DataConnect.Model;
using SSMS.Driver.Protocol.DataConnect.Shared;
using SSMS.Schema;
using SSMS.Schema.Nodes;
using SSMS.Schema.Properties;
using Card = Solrovia.Unison.Model.Entities.Card;
using QUARIRIA.XMLSchemaLibrary;

// ReSharper disable PossibleInvalidOperationException

namespace SSMS.Driver.Import
{
    /// <summary>
    /// The constructor loads configuration and caches up front, and Import then works from those
    /// caches; the card cache is not refreshed during a run.
    /// </summary>
    public class UserImporter : ISsmsImporter
    {
        /// <summary>
        /// Not readonly because every failure path swaps in a fresh repository from the factory,
        /// discarding whatever the failed holder left pending; later holders then use the new
        /// instance.
        /// </summary>
        private IUserRepository _userRepo;
        /// <summary>
        /// Property data of the snapshot's root node, read for the serialized company list, the
        /// card-profile mappings and the user-field mappings.
        /// </summary>
        private readonly INodeDataProvider _rootNodeData;
        private readonly UnisonNode<SsmsServer> _server;
        private readonly SsmsWebService _service;
        private readonly ImportProgressReport _report;
        /// <summary>
        /// Companies from the stored company list whose Id is in chosenCompIds; Import iterates
        /// only these, so holders of any other company are never imported.
        /// </summary>
        private readonly SsmsCompany[] _ssmsCompanies;
        /// <summary>
        /// Customer-code to card-profile mappings; GetUnisonCardFromSsmCard picks the first entry
        /// whose CustomerCode equals the card's, and the constructor refuses to run with an empty
        /// list.
        /// </summary>
        private readonly List<MapCardProfile> _mapCardProfiles;
        /// <summary>
        /// Holders to import; replaced in Import when null or empty, and narrowed there when
        /// inactive cards are excluded.
        /// </summary>
        private List<XML_CardHolder> _cardHolders;
        /// <summary>
        /// Parsed from the server's comma-separated CompanyIds; stays empty when that setting is
        /// null or empty, which leaves no company to import.
        /// </summary>
        private readonly HashSet<int> chosenCompIds;
        /// <summary>
        /// When false, holders and cards without the Active flag are filtered out at several
        /// points: in the fetch, in Import, in CreateOrUpdateUser and in CreateOrUpdateCard.
        /// </summary>
        private readonly bool _includeInactiveCards;
        /// <summary>
        /// Access-control context queried in LinkUnisonUsersWithAccessGroups to find nodes the user
        /// already reaches through group membership.
        /// </summary>
        private readonly IAccessControlContext _ctx;
        /// <summary>
        /// Every user card, loaded once in the constructor; card matching by binary data searches
        /// this list, so cards added during the current run are not in it.
        /// </summary>
        private readonly List<Card> _accessCards;
        /// <summary>
        /// Width used to zero-pad PIN codes and the upper limit checked on their length.
        /// </summary>
        private readonly int _PINCodeLength;
        /// <summary>
        /// Null unless the server's UseDataConnect flag is set; when present it switches holder
        /// fetching and card-number resolution to its reader.
        /// </summary>
        private readonly DataConnectHelper _dataConnectHelper;
        /// <summary>
        /// Progress during the holder loop runs from StartProgress to EndProgress; the calculation
        /// is in Import.
        /// </summary>
        private const int StartProgress = 50;
        private const int EndProgress = 100;

        /// <summary>
        /// Throws when the global setting is missing or not an integer, when a company ID is not an
        /// integer, or when no card-profile mapping is stored, so a bad configuration stops the
        /// import before anything is written.
        /// </summary>
        public UserImporter(ImportProgressReport report, UnisonNode<SsmsServer> server, SsmsWebService service, List<XML_CardHolder> cardHolders, bool includeInactiveCards)
        {
            _rootNodeData = DriverContext.Current.NodeDataProvider().For(DriverContext.Current.NodeSnapshot().Get().Root);
            _service = service;
            _server = server;
            _report = report;
            _cardHolders = cardHolders;
            _includeInactiveCards = includeInactiveCards;
            _ctx = DriverContext.Current.AccessControlContextFactory().New();
            _userRepo = DriverContext.Current.RepositoryFactory.GetUserRepository();
            _accessCards = _userRepo.GetAllCardsForAllUsers().ToList();

            var globalSetting = DriverContext.Current.RepositoryFactory.GetGlobalSettingRepository();
            // First() throws InvalidOperationException if no global setting has ID 10, and
            // int.Parse throws on a non-numeric value.
            _PINCodeLength = int.Parse(globalSetting.Query(g => g.SettingID == 10).Select(g => g.Value).First());

            // Load in the companies to import from
            var ssmsData = (SsmsServer)DriverContext.Current.NodeSnapshot().Get().Root.PropertyData;
            chosenCompIds = new HashSet<int>();
            if (!string.IsNullOrEmpty(ssmsData.CompanyIds))
            {
                // Empty entries are dropped, so "3,,7" gives {3, 7}; int.Parse accepts surrounding
                // spaces, as in "3, 7", but throws on any other non-numeric entry.
                chosenCompIds = new HashSet<int>(ssmsData.CompanyIds.Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries).Select(m => int.Parse(m)));
            }
            
            // Extract the companies for a standard import
            var ssmsCompanyXml = _rootNodeData.Get(Constants.ALL_COMPANY_INFO);
            // The null-conditional leaves _ssmsCompanies null when deserialization yields null;
            // otherwise only companies with a chosen ID remain.
            _ssmsCompanies = SsmsCompany.DeserializeCompanies(ssmsCompanyXml)?.Where(m => chosenCompIds.Contains(m.Id)).ToArray();

            //Load in the user field mappings
            var mapCardProfilesXml = _rootNodeData.Get(Constants.ALL_MAP_CARD_PROFILES);
            _mapCardProfiles = MapCardProfile.DeserializeList(mapCardProfilesXml);
            // Without a mapping no card could be matched to a profile, so an empty list is
            // rejected here.
            if (_mapCardProfiles.Count == 0)
            {
                throw new SsmsException(Resource.UserImporter_InvalidCardProfile);
            }

            // Settings are copied once here; changes to the server's properties after construction
            // do not reach the helper.
            if (ssmsData.UseDataConnect)
            {
                _dataConnectHelper = new DataConnectHelper(new DataConnectSettings()
                {
                    ConnectionString = ssmsData.ConnectionString,
                    CardNumberFieldId = ssmsData.CardNumberFieldID,
                    CustomerCodeFieldId = ssmsData.CustomerCodeFieldID,
                    MultipleCardsEnabled = ssmsData.MultipleCardsEnabled,
                    SharedFolderPathImport = ssmsData.SharedFolderPathImport,
                    SharedFolderPathExport = ssmsData.SharedFolderPathExport,
                    SharedFolderUsername = ssmsData.SharedFolderUsername,
                    SharedFolderPassword = ssmsData.SharedFolderPassword
                });
            }
        }

        /// <summary>
        /// Loads holders, filters them, iterates chosen companies and their holders, reports
        /// progress from 50 to 100, then commits and publishes the ID map. A communication error
        /// from a holder, or any failure while fetching a company's personal-data titles, ends the
        /// run before the map is committed.
        /// </summary>
        public void Import()
        {
            // Holders passed to the constructor take precedence; only a null or empty list
            // triggers a fetch from the server, and that fetch runs outside the handlers below, so
            // its exceptions leave Import directly.
            if (_cardHolders == null || !_cardHolders.Any())
            {
                _cardHolders = GetUsersFromSsmsServer();
            }

            if (!_includeInactiveCards)
            {
                // Keeps holders with at least one active card; their inactive cards stay on the
                // holder and are filtered again later.
                _cardHolders = _cardHolders.Where(m => m.CardInfo.Any(c => c.Active)).ToList();
            }          

            // Holders of companies not in _ssmsCompanies still get a dictionary entry but are
            // never visited.
            var mapCardHolders = _cardHolders.GroupBy(m => m.CompanyID)
                                                .ToDictionary(g => g.Key, g => g.ToList());

            // Denominator for progress; counts only holders of chosen companies, which are the
            // ones the loop visits.
            var totalAmount = _cardHolders.Count(m => chosenCompIds.Contains(m.CompanyID));
            // Starts empty and is passed through to CreateOrUpdateUser for every holder.
            Dictionary<int, Tuple<string, int>> ssmsScheduleDictionary = new Dictionary<int, Tuple<string, int>>();
            var root = DriverContext.Current.NodeSnapshot().Get().Root;
            // Built from the root node's stored data, so lookups see the mappings of previous
            // runs.
            var userIdMap = new CardHolderIdMap(DriverContext.Current.NodeDataProvider().For(root));
            // The ID map keeps entries from earlier runs and adds or updates this run's successes,
            // so holders that fail or are skipped keep their previous entry.

            _report.SetProgress(StartProgress);
            _report.ReportMessage(Resource.UserImporter_Start, false);
            _report.ReportMessage($"{string.Format(Resource.UserImporter_StartCount, totalAmount)}", false);
            
            // completedImports is declared inside this loop, so the progress count restarts at
            // zero for each company.
            foreach (var ssmsCompany in _ssmsCompanies)
            {
                try
                {
                    // Fetched per company before its holders; a failure throws out of this try and
                    // is rethrown below, stopping the import.
                    var ManualUserFields = GetPersonalDataTitles(ssmsCompany);
                    if (mapCardHolders.Count > 0)
                    {
                        var completedImports = 0;
                        if (mapCardHolders.ContainsKey(ssmsCompany.Id))
                        {
                            foreach (var ssmsUser in mapCardHolders[ssmsCompany.Id])
                            {
                                User updatedUnisonUser = null;
                                List<Card> cardsWithIssues = null;
                                try
                                {
                                    // Detects cards with a zero number and a blank number string,
                                    // which carry no usable number.
                                    var cardAreZeroNumberAndString = ssmsUser.CardInfo.Any(c => c.CardNumber == 0 && string.IsNullOrWhiteSpace(c.CardNumberString));
                                    if (cardAreZeroNumberAndString)
                                    {
                                        _report.Log.Info($"User {ssmsUser.FirstName} {ssmsUser.LastName}, ignored card number 0");
                                        // Replaces CardInfo with a copy without those cards; a
                                        // card with number 0 but a non-blank string is kept.
                                        ssmsUser.CardInfo = ssmsUser.CardInfo.Where(c => c.CardNumber != 0 || !string.IsNullOrWhiteSpace(c.CardNumberString)).ToArray();
                                    }

                                    (updatedUnisonUser, cardsWithIssues) = CreateOrUpdateUser(ssmsUser, userIdMap, ManualUserFields, ssmsScheduleDictionary, ssmsCompany.Name);
                                    // Cards are attached after the user so the single SaveChanges
                                    // call below persists the user and the user's cards together.
                                    CreateOrUpdateCard(updatedUnisonUser, ssmsUser);
                                    _userRepo.SaveChanges();
                                    // Runs only when SaveChanges returned without throwing, so a
                                    // holder whose save fails never gains a map entry here.
                                    userIdMap.UpdateOrAdd(ssmsUser.CardHolderID, updatedUnisonUser.Pk);

                                    //Report progress
                                    completedImports++;
                                    // Example: 25 of 100 holders done gives 25/100 × 50 + 50 =
                                    // 62.5, which the cast truncates to 62.
                                    var progressPercentage = ((double)completedImports / totalAmount) * StartProgress + StartProgress;
                                    // Every 10th holder only; for a company with 9 holders the bar
                                    // is not moved inside this loop.
                                    if (completedImports % 10 == 0) //Chunk update the messaging for UI performance.
                                    {
                                        _report.SetProgress((int)progressPercentage);
                                        _report.SetProgress((int)progressPercentage);
                                        _report.ReplaceMessage($"{string.Format(Resource.UserImporter_Progress, completedImports, totalAmount)}");
                                    }
                                }
                                catch (UpdateException ex)
                                {
                                    // The report gets the outer message plus the first inner
                                    // message; deeper inner exceptions are not included.
                                    var exMessage = ex.Message;
                                    if (ex.InnerException != null)
                                    {
                                        exMessage += Environment.NewLine + ex.InnerException.Message;
                                    }

                                    // Only the first card's number string is shown, or nothing
                                    // when the holder has no cards.
                                    var card = ssmsUser.CardInfo.FirstOrDefault();
                                    _report.ReportMessage($"{string.Format(Resource.UserImporter_DatabaseError_Card, $"[{ssmsUser.CardHolderID}] {updatedUnisonUser?.Name}, {Resource.UserImporter_Card} {card?.CardNumberString}", exMessage)}", true);

                                    // A fresh repository drops the failed holder's pending changes
                                    // so they are not saved along with the next holder.
                                    _userRepo = DriverContext.Current.RepositoryFactory.GetUserRepository();
                                }
                                catch (DbUpdateException ex)
                                {
                                    // GetDataBaseExceptionType inspects only this innermost
                                    // message, because the duplicate-key text lives there and not
                                    // in the wrappers.
                                    Exception realEx = ex;
                                    while (realEx.InnerException != null)
                                    {
                                        realEx = realEx.InnerException;
                                    } //Selects the innermost SQL Server exception.

                                    var message = realEx.Message;
                                    // Maps the message to a duplicate card number, a duplicate
                                    // user ID or Unknown; Unknown leaves isReported false.
                                    var errorType = GetDataBaseExceptionType(realEx);
                                    var isReported = false;
                                    switch (errorType)
                                    {
                                        case DatBaseExceptionType.DuplicateCardNumber:
                                            isReported = ReportDuplicateCardNumber(ssmsUser, updatedUnisonUser, cardsWithIssues, message);
                                            break;
                                        case DatBaseExceptionType.DuplicateUserID:
                                            isReported = ReportDuplicateUserID(ssmsUser, updatedUnisonUser, message);
                                            break;
                                    }

                                    // Reached for Unknown errors and when a report method returned
                                    // false; both report methods reset _userRepo themselves, so
                                    // the reset here matters for the Unknown case.
                                    if (!isReported)
                                    {
                                        _userRepo = DriverContext.Current.RepositoryFactory.GetUserRepository();
                                        var card = ssmsUser.CardInfo.FirstOrDefault();
                                        _report.ReportMessage($"{string.Format(Resource.UserImporter_DatabaseError_Card, $"[{ssmsUser.CardHolderID}] {updatedUnisonUser?.Name}, {Resource.UserImporter_Card} {card?.CardNumberString}", message)}", true);
                                    }
                                }
                                catch (SsmsException ex)
                                {
                                    // Always reported; only communication errors escape to the
                                    // outer handler, which reports again and rethrows, ending the
                                    // run.
                                    _report.ReportMessage(ex.FailureReason, true);
                                    if (ex.IsCommunicationError)
                                    {
                                        throw;
                                    }
                                    _userRepo = DriverContext.Current.RepositoryFactory.GetUserRepository();
                                }
                                catch (Exception ex)
                                {
                                    // Any other failure, including the combined card failure from
                                    // CreateOrUpdateCard and the flattened failure from
                                    // HandleAccessGroupDeletion, is reported with its exception
                                    // and the loop moves to the next holder.
                                    _report.ReportException($"{string.Format(Resource.UserImporter_Error, ex.Message)}", ex, true);
                                    _userRepo = DriverContext.Current.RepositoryFactory.GetUserRepository(); //if there any any extra data saved in the context database then abondone it.
                                }
                            }
                        }
                    }
                }
                catch (SsmsException ex)
                {
                    // Reached for a communication error rethrown from a holder or a failure
                    // fetching personal-data titles; rethrowing skips the map commit below.
                    _report.ReportException(string.Format(Resource.UserImporter_Error, ex.FailureReason), ex, true);
                    throw;
                }
                catch (Exception ex)
                {
                    _report.ReportException(string.Format(Resource.UserImporter_Error, ex.Message), ex, true);
                    throw;
                }
            }
          
            _report.ReportMessage($"{Resource.UserImporter_End}", false);

            // Writes the map back only when this run added or changed entries.
            if (userIdMap.IsDirty)
            {
                userIdMap.Commit();
            }

            // Publishes the map on the driver context whether or not it was committed.
            DriverContext.Current.SetCardHolderIdMapper(userIdMap);
        }

        /// <summary>
        /// Builds a readable report for a duplicate user ID. existingUser is the stored user
        /// already holding unisonUserUpdate.UserId; updatingUser is the stored user with
        /// unisonUserUpdate.Pk. Both found gives an update message naming both with their stored
        /// cards; only the ID holder gives an update message using the in-memory user's name and
        /// cards; only the keyed user gives a create message with the database text. Neither found
        /// returns false, so Import falls back to its generic report.
        /// </summary>
        private bool ReportDuplicateUserID(XML_CardHolder ssmsUser, User unisonUserUpdate, string msg)
        {
            // A fresh repository makes these lookups read the database rather than the failed
            // pending changes.
            _userRepo = DriverContext.Current.RepositoryFactory.GetUserRepository(); //if there any any extra data saved in the current then abondone it.

            var existingUser = _userRepo.Query(u => !u.IsDeleted && u.UserId == unisonUserUpdate.UserId).Include(u => u.Cards).FirstOrDefault();
            var updatingUser = _userRepo.Query(u => !u.IsDeleted && u.Pk == unisonUserUpdate.Pk).Include(u => u.Cards).FirstOrDefault();
            if (updatingUser != null && existingUser != null)
            {
                _report.ReportMessage(string.Format(Resource.UserImporter_DatabaseError_UserUpdate, unisonUserUpdate.UserId, updatingUser.Name, string.Join(", ", updatingUser.Cards.Select(c => c.CardNumber).ToArray()), existingUser.Name, string.Join(", ", existingUser.Cards.Select(c => c.CardNumber).ToArray())), true);
                return true;
            }
            else if (existingUser != null)
            {
                _report.ReportMessage(string.Format(Resource.UserImporter_DatabaseError_UserUpdate, unisonUserUpdate.UserId, unisonUserUpdate.Name, string.Join(", ", unisonUserUpdate.Cards.Select(c => c.CardNumber).ToArray()), existingUser.Name, string.Join(", ", existingUser.Cards.Select(c => c.CardNumber).ToArray())), true);
                return true;
            }
            else if (updatingUser != null)
            {
                _report.ReportMessage(string.Format(Resource.UserImporter_DatabaseError_UserCreate, unisonUserUpdate.UserId, updatingUser.Name, string.Join(", ", updatingUser.Cards.Select(c => c.CardNumber).ToArray()), msg), true);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reports which cards collided for a duplicate card number. Every path through the loop
        /// sets hasIssue, so the result is true whenever the holder has at least one card and false
        /// only for an empty CardInfo.
        /// </summary>
        private bool ReportDuplicateCardNumber(XML_CardHolder ssmsUser, User unisonUser, List<Card> errorCards, string msg)
        {
            // Same reset as in ReportDuplicateUserID; the stored user is then reloaded from the
            // database with its cards.
            _userRepo = DriverContext.Current.RepositoryFactory.GetUserRepository(); //if there any any extra data saved in the current then abondone it.

            var users = _userRepo.Query(u => !u.IsDeleted && u.Pk == unisonUser.Pk).Include(u => u.Cards).FirstOrDefault();
            var cardInfos = ssmsUser.CardInfo;
            var hasIssue = false;
            foreach (var card in cardInfos)
            {
                // Card number rendered through the current card-number format, which is the form
                // compared against the cards in errorCards below.
                var cardStr = DriverContext.Current.CurrentCardNumberFormat().ToByteString((uint)card.CardNumber);

                // The stored user has no card whose number equals this card's number string, so
                // this card is treated as one that collided.
                if (users != null && !users.Cards.Any(c => c.CardNumber == card.CardNumberString))
                {
                    hasIssue = true;
                    if (errorCards == null)
                    {
                        _report.ReportMessage(string.Format(Resource.UserImporter_DatabaseError_Card, $"SSM: {ssmsUser.FirstName} {ssmsUser.LastName} {Resource.UserImporter_Card} [{card?.CardNumberString}] <=> Unison: {users?.Name}, {Resource.UserImporter_Card} {card?.CardNumberString}\n", msg), true);
                    }
                }
                else if (unisonUser != null && errorCards != null && errorCards.Where(c => c.CardNumber == cardStr).Any())
                {
                    // The card is among those CheckMultipleUnisonUsersForSSMCards found shared by
                    // several users; that check already reported them when it built the list.
                    hasIssue = true;
                    if (errorCards == null)
                    {
                        _report.ReportMessage(string.Format(Resource.UserImporter_DatabaseError_Card, $"SSM: {ssmsUser.FirstName} {ssmsUser.LastName} {Resource.UserImporter_Card} [{card?.CardNumberString}] <=> Unison: {unisonUser?.Name}, {Resource.UserImporter_Card} {card?.CardNumberString}\n", msg), true);
                    }
                }
                else
                {
                    // Otherwise the card is resolved again against the card cache to name the
                    // stored card and its owner, or an unknown owner when no cached card matches.
                    hasIssue = true;
                    var issueCard = GetUnisonCardFromSsmCard(card, ssmsUser);
                    if (issueCard.matchingCard != null)
                    {
                        _report.ReportMessage(string.Format(Resource.UserImporter_DatabaseError_Card, $"SSM: {ssmsUser.FirstName} {ssmsUser.LastName} {Resource.UserImporter_Card} [{card?.CardNumberString}] <=> Unison: {issueCard.matchingCard?.User?.Name}, {Resource.UserImporter_Card} {issueCard.matchingCard?.Name}\n", msg), true);
                    }
                    else
                    {
                        _report.ReportMessage(string.Format(Resource.UserImporter_DatabaseError_Card, $"SSM: {ssmsUser.FirstName} {ssmsUser.LastName} {Resource.UserImporter_Card} [{card?.CardNumberString}] <=> Unison: ???", msg), true);
                    }
                }
            }

            return hasIssue;
        }

        /// <summary>
        /// Classifies a database error by substring match against SQL Server's duplicate-key
        /// message for two unique indexes, one on card binary data and one on user ID. The match is
        /// on exact message text, so any other wording yields Unknown.
        /// </summary>
        private DatBaseExceptionType GetDataBaseExceptionType(Exception innerEx)
        {
            if (innerEx.Message.Contains("Cannot insert duplicate key row in object 'dbo.vUUD_Card_BinaryCardData' with unique index 'uixUUD_Card_BinaryCardData'"))
            {
                return DatBaseExceptionType.DuplicateCardNumber;
            }
            if (innerEx.Message.Contains("Cannot insert duplicate key row in object 'dbo.vUUD_User_UserID' with unique index 'uixUUD_User_UserID'"))
            {
                return DatBaseExceptionType.DuplicateUserID;
            }

            return DatBaseExceptionType.Unknown;
        }

        public List<object> ImportWithReturns()
        {
            return null;
        }

        /// <summary>
        /// Fetches every holder from the server. With _dataConnectHelper it reads export cards in
        /// batches and merges rows per holder; otherwise it pages through the web service with a
        /// bookmark. Either way holders without cards are dropped, and when inactive cards are
        /// excluded so are holders with no active card.
        /// </summary>
        private List<XML_CardHolder> GetUsersFromSsmsServer()
        {
            // result collects web-service pages; results collects data-connect holders.
            var result = new List<XML_CardHolder>();
            var results = new List<XML_CardHolder>();

            var bookmark = string.Empty;
            // Counter used only in the per-page log line.
            var times = 1;

            if (_dataConnectHelper != null)
            {
                var cardMapper = new DcExportToXmlMapper();

                // Batch cursor: the current value goes in and the reader returns the next one
                // through out currentId, with maxId alongside; batches are read until currentId
                // reaches maxId.
                long currentId = 0;
                long maxId;
                do
                {
                    foreach (DcExportCardRaw card in _dataConnectHelper.Reader.GetAllExportCards(EndProgress, currentId, out currentId, out maxId))
                    {
                        // A non-zero RealCardNumber replaces CardNumberDisplay before mapping;
                        // zero keeps the exported display value.
                        if(card.RealCardNumber != 0) card.CardNumberDisplay = card.RealCardNumber.ToString();

                        var cardHolder = cardMapper.Map(card);

                        // Access groups are read for every row, keyed by holder and company.
                        cardHolder.AccessGroups = _dataConnectHelper.Reader.GetAccessGroups(cardHolder.CardHolderID, cardHolder.CompanyID).ToArray();

                        // Rows whose holder is already collected contribute only their CardInfo,
                        // so that holder's other fields and access groups come from the first row
                        // seen.
                        if (results.Any(ch => ch.CardHolderID == cardHolder.CardHolderID))
                        {
                            var holder = results.FirstOrDefault(ch => ch.CardHolderID == cardHolder.CardHolderID);
                            holder.CardInfo = holder.CardInfo.Concat(cardHolder.CardInfo).ToArray();
                        }
                        else
                        {
                            if (card.HasFaceImage)
                            {
                                // Blocks on the asynchronous image download; only a holder's first
                                // row triggers it, and a null or empty image leaves FaceImage
                                // unchanged.
                                var faceImage = _dataConnectHelper.ImportImageAsync(cardHolder.CardHolderID).GetAwaiter().GetResult();
                                if (faceImage != null && faceImage.Length > 0) cardHolder.FaceImage = faceImage;
                            }

                            results.Add(cardHolder);
                        }
                    }
                } while (currentId < maxId);

                // Same card filters as at the end of the web-service path below.
                if (_includeInactiveCards)
                {
                    return results
                        .Where(user => user.CardInfo.Length != 0)
                        .ToList(); ;
                }

                return results
                    .Where(user => user.CardInfo.Length != 0 && user.CardInfo.Any(c => c.Active))
                    .ToList(); ;
            }

            while (true)
            {
                // Requests images, personal data and access rights in one call per page; the first
                // call sends an empty bookmark.
                var usersInfo = _service.GetCardHolderInformationDocument(includeImageData: true, includePersonalData: true, includeCardAccessRights: true, bookmark: bookmark);

                // A failed page aborts the fetch with an SsmsException carrying the service's
                // communication flag.
                if (!usersInfo.Successful)
                {
                    var msg = string.Format(Resource.UserImporter_GetCardHolderInformationFail, usersInfo.FailureReason);
                    _report.ReportMessage(msg);
                    throw new SsmsException(msg, usersInfo.IsCommunicationError);
                }

                // The returned bookmark becomes the next request's position; an empty one ends the
                // loop.
                bookmark = usersInfo.Data.Bookmark;

                if (string.IsNullOrEmpty(bookmark))
                {
                    break;
                }
                // Split on '&' only so the log line shows the bookmark's parts separated by
                // spaces.
                var splitedBookmark = bookmark.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries);
                _report.Log.Info($"Time {times++}: fetched {usersInfo.Data.CardHolders.Count()} card holders. The last one is {string.Join(" ", splitedBookmark)}", false);

                result.AddRange(usersInfo.Data.CardHolders);
            }

            //Filter the users that have no cards
            if (_includeInactiveCards)
            {
                return result
                .Where(user => user.CardInfo.Length != 0)
                .ToList();
            }

            return result
                .Where(user => user.CardInfo.Length != 0 && user.CardInfo.Any(c => c.Active))
                .ToList();
        }

        /// <summary>
        /// Loads the personal-data titles defined for one company and turns each into a
        /// MapUserField carrying the company's name, ID and customer codes. Returns null when the
        /// call succeeds without data, and throws SsmsException when it fails.
        /// </summary>
        private List<MapUserField> GetPersonalDataTitles(SsmsCompany company)
        {
            var personalDataLists = _service.GetPersonalDataTitles(company.Id);

            if (!personalDataLists.Successful)
            {
                var msg = string.Format(Resource.UserImporter_GetPersonalDataTitlesFail, personalDataLists.FailureReason);
                _report.ReportMessage(msg, false);
                throw new SsmsException(msg, personalDataLists.IsCommunicationError);
            }
            
            if (personalDataLists.Data == null)
            {
                return null;
            }

            var result = new List<MapUserField>();
            foreach (var pdt in personalDataLists.Data)
            {

                // FieldType and CategoryType are stored as their ToString text.
                var mapUserField = new MapUserField
                {
                    CompanyName = company.Name,
                    CompanyId = company.Id,
                    CustomerCodes = company.CustomerCodes,
                    PersonalDataTitle = pdt.DataTitle,
                    PersonalDataTitleId = pdt.DataTitleID,
                    IsMandatory = pdt.Mandatory,
                    FieldType = pdt.FieldType.ToString(),
                    CategoryType = pdt.CategoryType.ToString(),
                    Mask = pdt.Mask
                };
                result.Add(mapUserField);
            }

            return result;
        }

        /// <summary>
        /// Builds a lookup from time-code ID to (description, company ID) from the server;
        /// GetSchedulePk reads Item1 as the schedule name. Null data yields an empty dictionary,
        /// and a repeated TimeCodeID makes ToDictionary throw ArgumentException.
        /// </summary>
        private Dictionary<int, Tuple<string, int>> GetScheduleDictionaryFromSsmsServer()
        {
            var scheduleResults = _service.GetTimeCodes();
            if (!scheduleResults.Successful)
            {
                var msg = string.Format(Resource.UserImporter_GetTimeCodesFail, scheduleResults.FailureReason);
                _report.ReportMessage(msg);
                throw new SsmsException(msg, scheduleResults.IsCommunicationError);
            }

            return scheduleResults.Data?.ToDictionary(tc => tc.TimeCodeID, tc => new Tuple<string, int>(tc.TimeCodeDescription, tc.CompanyID)) ?? new Dictionary<int, Tuple<string, int>>();
        }

        #region Unison_User_Creation_And_Update

        /// <summary>
        /// Finds or creates the local user for one holder and copies names, PIN, validity, flags,
        /// images, personal data and access rights onto it, without saving. Returns (null, null)
        /// when the holder has no usable card, otherwise the user together with any cards
        /// CheckMultipleUnisonUsersForSSMCards found shared between several users. Lookup order is
        /// by employee reference, by the holder ID map, by a stored card under the same profile,
        /// then by the computed user ID; only after all of these is a new user created.
        /// </summary>
        private (User, List<Card>) CreateOrUpdateUser(XML_CardHolder ssmsUser, CardHolderIdMap userIdMap, List<MapUserField> mapUserFields, Dictionary<int, Tuple<string, int>> scheduleDictionary, string companyName)
        {
            // Holders without a card array are reported and skipped here.
            if (ssmsUser.CardInfo == null)
            {
                _report.ReportMessage(string.Format(Resource.UserImporter_NoCardSkip, ssmsUser.CardHolderID), false);
                return (null, null);
            }

            XML_CardInfo[] cardInfo;
            // With inactive cards included every card counts; otherwise only active ones, and
            // cardInfo[0] below is the first of those.
            if (_includeInactiveCards)
            {
                cardInfo = ssmsUser.CardInfo;
                if (cardInfo == null || cardInfo.Count() <= 0)
                {
                    _report.ReportMessage(string.Format(Resource.UserImporter_NoCardSkip, ssmsUser.CardHolderID), false);
                    return (null, null);
                }
            }
            else
            {
                cardInfo = ssmsUser.CardInfo.Where(c => c.Active).ToArray();
                if (cardInfo == null || cardInfo.Count() <= 0)
                {
                    _report.ReportMessage(string.Format(Resource.UserImporter_NoActiveCardSkip, ssmsUser.CardHolderID), false);
                    return (null, null);
                }
            }

            // Does the user exist based on the unison id or card number?
            User unisonUser = null;
            List<Card> errorCards = null;
            // Runs before any user lookup, so a card shared by several stored users is reported
            // even when this holder's import goes on.
            errorCards = CheckMultipleUnisonUsersForSSMCards(ssmsUser, cardInfo);

            var userId = string.Empty;
            // The employee reference becomes the user ID only when no employee-reference field is
            // configured (key 0) and the holder has a reference; otherwise the ID is built from
            // the holder ID, so holder 1234 becomes "SSM-1234".
            if (_server.PropertyData.EmployeeReferenceFieldPk == 0 && !string.IsNullOrEmpty(ssmsUser.EmployeeReference))
            {
                userId = ssmsUser.EmployeeReference;
                unisonUser = _userRepo.Query(u => !u.IsDeleted && u.UserId == userId).Include(u => u.UserDatas).FirstOrDefault();
            }
            else
            {
                userId = $"SSM-{ssmsUser.CardHolderID}";
            }

            if (unisonUser == null)
            {
                //Check to see if there has been a record imported before by PNX but the user has been renamed in SSM Admin
                var pnxFk = userIdMap.FindUser(ssmsUser.CardHolderID);
                // A key mapped in an earlier run finds the user even after the user ID changed; a
                // deleted user is not found and the search goes on.
                if (pnxFk != null)
                {
                    unisonUser = _userRepo.Query(u => !u.IsDeleted && u.Pk == pnxFk.Value).Include(u => u.UserDatas).FirstOrDefault();
                }
            }

            var isNew = false;
            if (unisonUser == null)
            {
                var cardNumbers = cardInfo.Select(c => DriverContext.Current.CurrentCardNumberFormat().ToByteString((uint)c.CardNumber)).ToList();
                // Stops at the first card that resolves to a stored card under the same profile;
                // that card's owner becomes the user only when the user ID came from the employee
                // reference.
                foreach (var card in cardInfo)
                {
                    var (matchFound, matchingCard, unisonCard, cardProfile) = GetUnisonCardFromSsmCard(card, ssmsUser);
                    if (matchFound)
                    {
                        if (matchingCard != null && matchingCard.CardProfileFk == cardProfile.Pk)
                        {
                            if (userId == ssmsUser.EmployeeReference)
                            {
                                unisonUser = _userRepo.Query(u => !u.IsDeleted && u.Pk == matchingCard.UserFk).Include(u => u.UserDatas).FirstOrDefault();
                            }
                            break;
                        }
                    }
                }


                if (unisonUser == null) //go again and try to find user by userid
                {
                    // Finds a user stored under the computed ID, such as "SSM-1234", when neither
                    // the map nor a card led to one.
                    unisonUser = _userRepo.Query(u => !u.IsDeleted && u.UserId == userId).Include(u => u.UserDatas).FirstOrDefault();
                }

                if (unisonUser == null)
                {
                    //If still not found create a new record
                    _report.Log.Info("Creating new user {0} for cardholder {1} ({2} {3})", userId, ssmsUser.CardHolderID, ssmsUser.FirstName, ssmsUser.LastName);
                    isNew = true;
                    // Flags start at 0; the OR operations below only add bits.
                    unisonUser = new User { UserId = userId, AccessFlags = 0 };
                }
            }

            unisonUser.FirstName = ssmsUser.FirstName;
            unisonUser.LastName = ssmsUser.LastName;
            // Zero-pads to the configured length, so PIN 42 with length 4 becomes "0042". A longer
            // PIN is not truncated: 123456 with length 4 gives "123456" and fails the check below.
            unisonUser.PinCode = cardInfo[0].PIN.ToString("D" + _PINCodeLength);

            if (unisonUser.PinCode.Length > _PINCodeLength)
            {
                // Import's SsmsException handler reports this and the holder's user is not saved.
                throw new SsmsException(string.Format(Resource.UserImporter_InvalidPin, ssmsUser.FirstName, ssmsUser.LastName, cardInfo.First().CardNumberString));
            }

            // Expiry dates whose day is at or past SSM_MAX_POSSIBLE_TIME are stored as
            // SqlDateTime.MaxValue, the largest value a SQL datetime column holds.
            if (cardInfo[0].ExpiryDate.Date < Constants.SSM_MAX_POSSIBLE_TIME)
            {
                unisonUser.ValidUntilUtc = cardInfo.First().ExpiryDate.ToUniversalTime().QualifyForSsms();
            }
            else
            {
                unisonUser.ValidUntilUtc = SqlDateTime.MaxValue.Value;
            }

            // Validity comes only from the first usable card, even when the holder has several.
            unisonUser.ValidFromUtc = cardInfo[0].ActiveDate.ToUniversalTime().QualifyForSsms();
            unisonUser.ChangeDate = DateTime.UtcNow;

            // A true value sets the bit; false or null leaves whatever bit an existing user
            // already has.
            if (ssmsUser.ExtendedDoorTimes.HasValue)
            {
                if (ssmsUser.ExtendedDoorTimes.Value)
                {
                    unisonUser.AccessFlags |= (int)UserAccessFlags.ExtendedTimes;
                }
            }

            if (ssmsUser.CommandCard.HasValue)
            {
                if (ssmsUser.CommandCard.Value)
                {
                    unisonUser.AccessFlags |= (int)UserAccessFlags.CommandControl;
                }
            }

            // Images and personal data are applied before access rights; none of these steps
            // saves.
            UpdateUserBitmaps(unisonUser, ssmsUser);
            UpdateUnisonUsersWithPersonalData(unisonUser, ssmsUser, mapUserFields, companyName);

            //Map access group ids
            var accessGroupIdMap = DriverContext.Current.GetAccessGroupIdMapper();

            // A new user starts with its flags at 0 when created, so the unlock-duration and
            // master-control flags set above are kept.
            if (isNew)
            {
                // New users are added to the repository before their access rights are linked;
                // existing users first lose rights the holder no longer has, then get the current
                // ones.
                _userRepo.Add(unisonUser);
                LinkUnisonUsersWithAccessGroups(unisonUser, ssmsUser, scheduleDictionary, accessGroupIdMap);
            }
            else
            {
                //Handle AccessGroup deletion
                HandleAccessGroupDeletion(unisonUser, ssmsUser, accessGroupIdMap);
                LinkUnisonUsersWithAccessGroups(unisonUser, ssmsUser, scheduleDictionary, accessGroupIdMap);
            }

            return (unisonUser, errorCards);
        }

        /// <summary>
        /// Detects holders whose cards are spread over more than one stored user. Resolves each
        /// card, counts non-deleted users owning any non-deleted card with one of those binary
        /// values, and with two or more reports the list and returns the resolved cards. Any
        /// exception is reported with its inner chain and stack trace and null is returned, so the
        /// import of this holder continues.
        /// </summary>
        private List<Card> CheckMultipleUnisonUsersForSSMCards(XML_CardHolder ssmsUser, XML_CardInfo[] ssmCards)
        {
            try
            {
                if (ssmCards.Count() == 1)
                {
                    // if there is only one card, it is impossible to have this kind of problem
                    return null;
                }

                var allCards = new List<(bool iSActive, Card card)>();
                foreach (var card in ssmCards)
                {
                    var (matchFound, matchingCard, unisonCard, cardProfile) = GetUnisonCardFromSsmCard(card, ssmsUser);
                    if (matchFound)
                    {
                        // The stored card is preferred; a card without a stored match contributes
                        // the newly built one, so its binary data still enters the query.
                        allCards.Add((card.Active, matchingCard != null ? matchingCard : unisonCard));
                    }
                }


                var binaryCardDatas = allCards.Select(c => c.card.BinaryCardData).ToList();
                // Counts users, not cards: two cards owned by the same user give 1 and no report.
                var users = _userRepo.Query(u => !u.IsDeleted && u.Cards.Any(c => !c.IsDeleted && binaryCardDatas.Contains(c.BinaryCardData))) // TAPL-32425
                                                                             .Include(u => u.UserDatas)
                                                                             .Count();
                if (users < 2)
                {
                    // it is less than TWO so we don't have any issues
                    return null;
                }

                var sb = new StringBuilder();
                sb.AppendLine("SSM: '" + ssmsUser.FirstName + " " + ssmsUser.LastName + "', " + Resource.UserImporter_Cards + " =>");

                var unisonKeysAlreadyMapped = new List<string>();
                foreach (var a in allCards)
                {
                    var active = a.iSActive ? Resource.UserImporter_Active : Resource.UserImporter_DeActive;
                    // One line per resolved card with its number, active state and stored name.
                    sb.AppendLine("[" + a.card.CardNumber + " - " + active + "] Unison: '" + a.card.Name + "'");
                }

                _report.ReportMessage(string.Format(Resource.UserImporter_MultipleUsersForCard, string.Join("\n", new object[] { sb }) ?? ""), true);

                // These cards travel back through CreateOrUpdateUser to Import, which hands them
                // to ReportDuplicateCardNumber if saving hits a duplicate card number.
                return allCards.Select(s => s.card).ToList();
            }
            catch (Exception ex)
            {
                var sb = ex.Message;
                for (var inner = ex; inner.InnerException != null; inner = inner.InnerException)
                    sb += "\n***" + inner.InnerException;

                sb += "\n--- Stack Trace ---\n" + ex.StackTrace;

                _report.ReportMessage($"{string.Format(Resource.UserImporter_UserError, ssmsUser.FirstName, ssmsUser.LastName, sb)}", true);
                return null;
            }
        }

        /// <summary>
        /// Syncs photo and signature, comparing bytes through their Base64 text. With stored
        /// bitmaps, a change is an image that differs, appears or disappears; with none, only a
        /// non-empty incoming image counts. On any change both images of the first bitmap are
        /// overwritten, or a new bitmap is added.
        /// </summary>
        private static void UpdateUserBitmaps(User unisonUser, XML_CardHolder ssmsUser)
        {
            var isPhotoChanged = false;
            var isSignatureChanged = false;
            if (unisonUser.UserBitmaps.Any())
            {
                // Per bitmap: stored and incoming photo both present compare content; a stored
                // photo with a null incoming one counts as changed; a null stored photo counts as
                // changed only when an incoming photo exists.
                isPhotoChanged = unisonUser.UserBitmaps.Any(userBitMap => userBitMap.Photo != null ? ssmsUser.FaceImage != null ? Convert.ToBase64String(userBitMap.Photo) != Convert.ToBase64String(ssmsUser.FaceImage) : true : ssmsUser.FaceImage != null);
                isSignatureChanged = unisonUser.UserBitmaps.Any(userBitMap => userBitMap.Signature != null ? ssmsUser.SignatureImage != null ? Convert.ToBase64String(userBitMap.Signature) != Convert.ToBase64String(ssmsUser.SignatureImage) : true : ssmsUser.SignatureImage != null);
            }
            else
            {
                // Base64 of an empty array is the empty string, so a zero-length image does not
                // create a bitmap.
                if (ssmsUser.FaceImage != null && Convert.ToBase64String(ssmsUser.FaceImage) != string.Empty) isPhotoChanged = true;
                if (ssmsUser.SignatureImage != null && Convert.ToBase64String(ssmsUser.SignatureImage) != string.Empty) isSignatureChanged = true;
            }

            // Both values are already computed, so the non-short-circuit OR gives the same result
            // as ||.
            if (isPhotoChanged | isSignatureChanged)
            {
                // Only the first bitmap is updated, and a photo change also rewrites the signature
                // with the incoming value, which may be null.
                var updateOject = unisonUser.UserBitmaps.FirstOrDefault();
                if (updateOject != null)
                {
                    updateOject.Photo = ssmsUser.FaceImage;
                    updateOject.Signature = ssmsUser.SignatureImage;
                }
                else
                {
                    unisonUser.UserBitmaps.Add(new UserBitmap { Photo = ssmsUser.FaceImage, Signature = ssmsUser.SignatureImage });
                }
            }
        }

        /// <summary>
        /// Writes fixed fields (company name, middle name, employee reference) and then mapped
        /// custom fields into the user's UserDatas. Each write updates the existing entry for the
        /// field or adds one. Custom mappings come from the ALL_MAP_USER_FIELDS XML on the root
        /// node, filtered to the holder's company and limited to titles present in mapUserFields.
        /// </summary>
        private void UpdateUnisonUsersWithPersonalData(User unisonUser, XML_CardHolder ssmsUser, List<MapUserField> mapUserFields, string companyName)
        {
            // map the fixed userdata
            using (var userDataRepo = DriverContext.Current.RepositoryFactory.GetUserDataFieldRepository())
            {
                var userCompanyNameFieldFk = _server.PropertyData.CompanyFieldPk;
                var companyNameField = userDataRepo.Query(ud => ud.Pk == userCompanyNameFieldFk).FirstOrDefault();
                if (companyNameField != null)
                {
                    // The company name is written only if it equals one of the field's
                    // ';'-separated allowed values exactly: with "North;South", "South" is stored
                    // but "south" is logged as not found.
                    var possibleValue = companyNameField.PossibleValues.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault(m => m == companyName);
                    if (!string.IsNullOrEmpty(possibleValue))
                    {
                        // Entries added in this method carry only UserDataFieldFk, so the
                        // foreign-key test finds them; the navigation test covers entries whose
                        // field object is set.
                        if (unisonUser.UserDatas != null && unisonUser.UserDatas.Any(p => (p.UserDataField?.Pk == companyNameField.Pk) || p.UserDataFieldFk == companyNameField.Pk))
                        {
                            unisonUser.UserDatas.First(p => (p.UserDataField?.Pk == companyNameField.Pk) || p.UserDataFieldFk == companyNameField.Pk).Value = possibleValue;
                        }
                        else
                        {
                                if (unisonUser.UserDatas == null)
                                {
                                  unisonUser.UserDatas = new List<UserData>();
                                }
                      
                            unisonUser.UserDatas.Add(new UserData(unisonUser) { UserDataFieldFk = companyNameField.Pk, Value = possibleValue });
                        }
                    }
                    else
                    {
                        // Logged only; the holder's import continues without a company value.
                        _report.Log.Error(string.Format(Resource.UserImporter_CompanyNameNotFind, companyName, ssmsUser.EmployeeReference + unisonUser?.Name));
                    }
                }

                var middleNameFieldFk = _server.PropertyData.MiddleNameFieldPk;
                var middleNameField = userDataRepo.Query(ud => ud.Pk == middleNameFieldFk).FirstOrDefault();
                if (middleNameField != null)
                {
                    if (unisonUser.UserDatas != null && unisonUser.UserDatas.Any(p => (p.UserDataField?.Pk == middleNameField.Pk) || p.UserDataFieldFk == middleNameField.Pk))
                    {
                        // The middle name field receives InitLet as given, including null.
                        unisonUser.UserDatas.First(p => (p.UserDataField?.Pk == middleNameField.Pk) || p.UserDataFieldFk == middleNameField.Pk).Value = ssmsUser.InitLet;
                    }
                    else
                    {
                        if (unisonUser.UserDatas == null)
                        {
                            unisonUser.UserDatas = new List<UserData>();
                        }
                        unisonUser.UserDatas.Add(new UserData(unisonUser) { UserDataFieldFk = middleNameField.Pk, Value = ssmsUser.InitLet });
                    }
                }

                var userReferenceFieldPk = _server.PropertyData.EmployeeReferenceFieldPk;
                // A configured employee-reference field stores the reference as data; without one
                // (key 0) a non-empty reference replaces the user ID instead.
                if (userReferenceFieldPk != 0)
                {
                    var employeeReferenceField = userDataRepo.Query(ud => ud.Pk == userReferenceFieldPk).FirstOrDefault();
                    if (employeeReferenceField != null)
                    {
                        if (unisonUser.UserDatas != null && unisonUser.UserDatas.Any(p => (p.UserDataField?.Pk == employeeReferenceField.Pk) || p.UserDataFieldFk == employeeReferenceField.Pk))
                        {
                            unisonUser.UserDatas.First(p => (p.UserDataField?.Pk == employeeReferenceField.Pk) || p.UserDataFieldFk == employeeReferenceField.Pk).Value = ssmsUser.EmployeeReference;
                        }
                        else
                        {
                            if (unisonUser.UserDatas == null)
                            {
                                unisonUser.UserDatas = new List<UserData>();
                            }
                            unisonUser.UserDatas.Add(new UserData(unisonUser) { UserDataFieldFk = employeeReferenceField.Pk, Value = ssmsUser.EmployeeReference });
                        }
                    }
                }
                else
                {
                    if (unisonUser.UserId != ssmsUser.EmployeeReference && !string.IsNullOrEmpty(ssmsUser.EmployeeReference))
                    {
                        unisonUser.UserId = ssmsUser.EmployeeReference;
                    }
                }
              
            }

            //find the mapping for the current user's company
            var companyId = ssmsUser.CompanyID;
            var mapuserFieldsXml = _rootNodeData.Get(Constants.ALL_MAP_USER_FIELDS);
            // Without a stored user-field mapping only the fixed fields above are written.
            if (string.IsNullOrEmpty(mapuserFieldsXml)) return;

            var mapUsers = MapUserField.DeserializeList(mapuserFieldsXml).Where(m => m.CompanyId == companyId);
            if (mapUsers.Count() == 0) return;


            using (var userDataRepo = DriverContext.Current.RepositoryFactory.GetUserDataFieldRepository())
            {
                // Keyed by personal-data title ID, valued by the local field name; for example
                // title 12 mapped to "Department" stores 12 → "Department", while a title the
                // server returned but nobody mapped gets no entry.
                var mapDictionary = new Dictionary<int, string>();
                //Create dictionary with personal data titles as key, and the custom fields back in Unison as values
                foreach (var pdt in mapUserFields)
                {
                    var mappedUser = mapUsers.FirstOrDefault(m => m.PersonalDataTitleId == pdt.PersonalDataTitleId);
                    if (mappedUser != null)
                    {
                        mapDictionary[pdt.PersonalDataTitleId] = mappedUser.UnisonFieldName;
                    }
                }

                // Personal data of unmapped titles is ignored, and a mapped title whose local
                // field name matches no field is skipped as well.
                foreach (var pd in ssmsUser.PersonalData)
                {
                    var personalDataId = pd.PersonalDataID;
                    if (mapDictionary.ContainsKey(personalDataId))
                    {
                        var unisonUserField = mapDictionary[personalDataId];

                        // The field is resolved by name; when several share a name the first
                        // returned is used.
                        var field = userDataRepo.Query(ud => ud.Name == unisonUserField).FirstOrDefault();

                        if (field != null)
                        {
                            if (unisonUser.UserDatas != null && unisonUser.UserDatas.Any(p => (p.UserDataField?.Pk == field.Pk) || p.UserDataFieldFk == field.Pk))
                            {
                                unisonUser.UserDatas.First(p => (p.UserDataField?.Pk == field.Pk) || p.UserDataFieldFk == field.Pk).Value = pd.Data;
                            }
                            else
                            {
                                if (unisonUser.UserDatas == null)
                                {
                                    unisonUser.UserDatas = new List<UserData>();
                                }
                                unisonUser.UserDatas.Add(new UserData(unisonUser) { UserDataFieldFk = field.Pk, Value = pd.Data });
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region Access_Group_And_Intrusion_Area

        /// <summary>
        /// Removes access the holder no longer has. A non-personal group link goes when its group
        /// maps to a remote ID missing from ssmsUser.AccessGroups; links whose group has no mapping
        /// stay. Personal access to a reader, reader group, intrusion area or access-code node goes
        /// when the holder's matching list lacks that node's ID; other node types and nodes absent
        /// from the snapshot stay. Any failure is rethrown as a plain Exception whose message holds
        /// the inner chain and stack trace.
        /// </summary>
        public void HandleAccessGroupDeletion(User unisonUser, XML_CardHolder ssmsUser, AccessCodeIdMapping accessGroupIdMap)
        {
            try
            {
                using (var accessGroupRepo = DriverContext.Current.RepositoryFactory.GetAccessGroupRepository())
                {
                    foreach (var accessGroupUser in unisonUser.NonPersonalAccessGroupUsers)
                    {
                        // Find turns a local group key into its remote ID; FindReverse in
                        // GetValidAccessRights goes the other way.
                        var groupId = accessGroupIdMap.Find(accessGroupUser.AccessGroupFk);

                        // A null AccessGroups list counts as no groups, so every mapped group link
                        // is removed.
                        if (groupId != null && !(ssmsUser.AccessGroups != null && ssmsUser.AccessGroups.Any(a => a.AccessGroupID == groupId)))
                        {
                            var accessGroup = accessGroupRepo.Query(p => p.Pk == accessGroupUser.AccessGroupFk).FirstOrDefault();
                            _userRepo.UnlinkAccessGroupFromUser(unisonUser, accessGroup);
                        }
                    }
                }

                foreach (var agm in unisonUser.AccessGroupMembers)
                {
                    var node = DriverContext.Current.NodeSnapshot().Get().WithType<SsmsNode>().FirstOrDefault(p => p.Pk == agm.AccessNodeFk);
                    if (node != null)
                    {
                        var isPresent = false;
                        // Each node type is checked against its own holder list by ID: a reader
                        // node with Id 7 stays only if ssmsUser.Readers has ReaderID 7.
                        switch (node.PropertyData.NodeType)
                        {
                            case SSMNodeType.READER_DEVICE:
                                isPresent = ssmsUser.Readers != null && ssmsUser.Readers.Any(r => r.ReaderID == node.PropertyData.Id);
                                break;
                            case SSMNodeType.READER_GROUP_DEVICE:
                                isPresent = ssmsUser.ReaderGroups != null && ssmsUser.ReaderGroups.Any(r => r.ReaderGroupID == node.PropertyData.Id);
                                break;
                            case SSMNodeType.INTRUSION_AREA:
                                isPresent = ssmsUser.IntrusionAreas != null && ssmsUser.IntrusionAreas.Any(r => r.AreaID == node.PropertyData.Id);
                                break;
                            case SSMNodeType.ACCESS_CODE_DEVICE:
                                isPresent = ssmsUser.AccessGroups != null && ssmsUser.AccessGroups.Any(r => r.AccessGroupID == node.PropertyData.Id);
                                break;
                            default:
                                // continue inside the switch moves to the next member of the
                                // foreach, skipping the removal.
                                continue;
                        }

                        if (!isPresent)
                        {
                            _userRepo.RemovePersonalAccess(agm);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                var sb = ex.Message;
                for (var inner = ex; inner.InnerException != null; inner = inner.InnerException)
                    sb += "\n***" + inner.InnerException;

                sb += "\n--- Stack Trace ---\n" + ex.StackTrace;

                // Flattened into one message; Import's generic handler reports it and moves on.
                throw new Exception(sb);
            }
        }

        /// <summary>
        /// Adds or refreshes personal access for each intrusion area and access group the holder
        /// has. Entries sharing an ID collapse to the one with the latest InactiveDate, and a
        /// missing node throws SsmsException, ending this holder. Existing personal access is
        /// updated in place; validity comes from the entry's dates and both time-table links are
        /// cleared.
        /// </summary>
        public void LinkUnisonUsersWithAccessGroups(User unisonUser, XML_CardHolder ssmsUser, Dictionary<int, Tuple<string, int>> scheduleDictionary, AccessCodeIdMapping accessGroupIdMap)
        {
            if (ssmsUser.IntrusionAreas != null)
            {
                // Example: area 5 listed twice, once ending earlier and once later, keeps only the
                // later entry.
                foreach (var userArea in ssmsUser.IntrusionAreas.GroupBy(x => x.AreaID).Select(g => g.OrderByDescending(x => x.InactiveDate).First()).ToList())
                {
                    var areaNode = DriverContext.Current.NodeSnapshot().Get().WithType<IntrusionArea>().FirstOrDefault(n => n.PropertyData.Id == userArea.AreaID);
                    if (areaNode == null)
                    {
                        throw new SsmsException($"Intrusion Area {userArea.AreaDescription} ({userArea.AreaID}) does not exist. Please perform an 'Import Devices'.");
                    }

                    // Only non-deleted personal access to the same node is reused.
                    var agmUsr = unisonUser.AccessGroupMembers.FirstOrDefault(agm => agm.IsPersonalAccess && agm.AccessNodeFk == areaNode.Pk && !agm.IsDeleted);
                    if (agmUsr == null)
                    {
                        // new DateTime() is passed for both dates; ValidFromUtc and ValidUntilUtc
                        // are set just below.
                        agmUsr = _userRepo.AddPersonalAccess(unisonUser, areaNode.Pk, new DateTime(), new DateTime());
                    }

                    agmUsr.ValidFromUtc = userArea.ActiveDate.ToUniversalTime().QualifyForSsms();

                    // Same cutoff as for user expiry: dates at or past SSM_MAX_POSSIBLE_TIME
                    // become SqlDateTime.MaxValue.
                    if (userArea.InactiveDate < Constants.SSM_MAX_POSSIBLE_TIME)
                    {
                        agmUsr.ValidUntilUtc = userArea.InactiveDate.ToUniversalTime().QualifyForSsms();
                    }
                    else
                    {
                        agmUsr.ValidUntilUtc = SqlDateTime.MaxValue.Value;
                    }

                    // Personal access written by this import carries no time tables.
                    agmUsr.TimeTableInFk = null;
                    agmUsr.TimeTableOutFk = null;
                }
            }

            if (ssmsUser.AccessGroups != null)
            {
                //Handle Access Groups 
                foreach (var userAccessGroup in ssmsUser.AccessGroups.GroupBy(x => x.AccessGroupID).Select(g => g.OrderByDescending(x => x.InactiveDate).First()).ToList())
                {
                    var accessGroupNode = DriverContext.Current.NodeSnapshot().Get().WithType<AccessCode>().FirstOrDefault(n => n.PropertyData.Id == userAccessGroup.AccessGroupID);

                    if (accessGroupNode == null)
                    {
                        throw new SsmsException($"Access group {userAccessGroup.AccessGroupDescription} ({userAccessGroup.AccessGroupID}) does not exist. Please perform an 'Import Devices'.");
                    }

                    var agmUsr = unisonUser.AccessGroupMembers.FirstOrDefault(agm => agm.IsPersonalAccess && agm.AccessNodeFk == accessGroupNode.Pk && !agm.IsDeleted);
                    if (agmUsr == null)
                    {
                        // Skip when the user already reaches this node through one of the user's access groups
                        var existingAccessGroupUsers = _ctx.AccessGroupUsers.Where(agu => !agu.IsDeleted && agu.UserFk == unisonUser.Pk);
                        // Joins the context's members with this user's non-deleted group links on
                        // the group key; any non-deleted member for this node means a group
                        // already grants it. An existing personal access never reaches this check
                        // and is always refreshed.
                        if (_ctx.AccessGroupMembers.Join(existingAccessGroupUsers, agm => agm.AccessGroupFk, ag => ag.AccessGroupFk, (agm, ag) => agm).Where(member => !member.IsDeleted && member.AccessNodeFk == accessGroupNode.Pk).Any()) continue;

                        agmUsr = _userRepo.AddPersonalAccess(unisonUser, accessGroupNode.Pk, new DateTime(), new DateTime());
                    }

                    agmUsr.ValidFromUtc = userAccessGroup.ActiveDate.ToUniversalTime().QualifyForSsms();

                    if (userAccessGroup.InactiveDate < Constants.SSM_MAX_POSSIBLE_TIME)
                    {
                        agmUsr.ValidUntilUtc = userAccessGroup.InactiveDate.ToUniversalTime().QualifyForSsms();
                    }
                    else
                    {
                        agmUsr.ValidUntilUtc = SqlDateTime.MaxValue.Value;
                    }

                    agmUsr.TimeTableInFk = null;
                    agmUsr.TimeTableOutFk = null;
                }
            }
        }

        /// <summary>
        /// Splits received group periods against the user's existing non-personal links so only
        /// uncovered time remains; groups without an existing link keep all received periods. Per
        /// received period, overlapping existing ranges are collected, an exact match is skipped,
        /// HandleOverlap trims or rejects the period, and existing ranges wholly inside the trimmed
        /// period cut gaps out of it. Example: received T1–T100 against existing T40–T60 yields T1
        /// to one second before T40, and one second after T60 to T100.
        /// </summary>
        private Dictionary<AccessGroup, List<TimeDuration>> GetUserAccessGroupInfo(User unisonUser, Dictionary<AccessGroup, List<TimeDuration>> userReceivedAccessGroupsInfo)
        {
            var result = new Dictionary<AccessGroup, List<TimeDuration>>();
            foreach (var accessGroupInfo in userReceivedAccessGroupsInfo)
            {
                var existingAccessGroups = unisonUser.NonPersonalAccessGroupUsers
                    .Where(s => s.AccessGroupFk == accessGroupInfo.Key.Pk && !s.IsDeleted).ToList();

                if (existingAccessGroups.Any())
                {
                    foreach (var accessInfo in accessGroupInfo.Value)
                    {
                        var existingDateRanges = GetOverlapDates(accessInfo, existingAccessGroups);
                        // no existing range matches this one exactly
                        if (!existingDateRanges.Any(s => s.From == accessInfo.From && s.To == accessInfo.To))
                        {
                            // A separate object, because HandleOverlap changes From and To on the
                            // object it receives.
                            var validDates = new TimeDuration(accessInfo.From, accessInfo.To);

                            if (HandleOverlap(validDates, existingDateRanges))
                            {
                                var validDateRanges = existingDateRanges.Where(s => validDates.From <= s.From && validDates.To >= s.To).Select(s => s).OrderByDescending(s => s.From).ToList();

                                if (validDateRanges.Any())
                                {
                                    var start = validDates.From;

                                    foreach (var range in validDateRanges)
                                    {
                                        // Emits from start to one second before the enclosed
                                        // range, then moves start to one second after it.
                                        AddValidDates(result, accessGroupInfo.Key, new TimeDuration(start, range.From.AddSeconds(-1)));
                                        start = range.To.AddSeconds(1);
                                    }

                                    AddValidDates(result, accessGroupInfo.Key, new TimeDuration(start, validDates.To));
                                }
                                else
                                {
                                    AddValidDates(result, accessGroupInfo.Key, validDates);
                                }
                            }
                        }
                    }
                }
                else
                {
                    AddValidDates(result, accessGroupInfo.Key, accessGroupInfo.Value);
                }
            }

            return result;
        }

        /// <summary>
        /// Derives periods for normal rights from advanced ones. Advanced rights are grouped by
        /// identical (ActiveDate, InactiveDate) and ordered by start. Every normal group uses the
        /// first normal right's window; for each group, the periods of advanced groupings not
        /// containing that group are cut out of the window and the remaining pieces are appended to
        /// userReceivedAccessGroupsInfo. Example: window T0–T100 with periods T20–T30 and T50–T60
        /// gives T0 to one second before T20, one second after T30 to one second before T50, and
        /// one second after T60 to T100.
        /// </summary>
        private void RemoveNormalRightsInactiveDates(List<KeyValuePair<XML_CardAccessGroup, AccessGroup>> normalAccessRights, List<KeyValuePair<XML_CardAccessGroup, AccessGroup>> advancedAccessRights, Dictionary<AccessGroup, List<TimeDuration>> userReceivedAccessGroupsInfo)
        {
            var mergedInactiveAccessRights = advancedAccessRights.GroupBy(x => new { x.Key.ActiveDate, x.Key.InactiveDate }).Select(x => new { AccessDate = x.Key, Items = x.ToList() }).OrderBy(x => x.AccessDate.ActiveDate);

            var normalAccessRightRemovedInactiveDates = new Dictionary<AccessGroup, List<TimeDuration>>();
            if (normalAccessRights.Any())
            {
                var activeDate = normalAccessRights[0].Key.ActiveDate.ToUniversalTime();
                var inactiveDate = normalAccessRights[0].Key.InactiveDate.ToUniversalTime();

                foreach (var normal in normalAccessRights)
                {
                    if (!normalAccessRightRemovedInactiveDates.ContainsKey(normal.Value))
                    {
                        normalAccessRightRemovedInactiveDates.Add(normal.Value, new List<TimeDuration>());
                    }

                    foreach (var pair in mergedInactiveAccessRights)
                    {
                        if (!pair.Items.Any(x => x.Value == normal.Value))
                        {
                            normalAccessRightRemovedInactiveDates[normal.Value].Add(new TimeDuration(pair.AccessDate.ActiveDate.ToUniversalTime(), pair.AccessDate.InactiveDate.ToUniversalTime()));
                        }
                    }
                }

                foreach (var data in normalAccessRightRemovedInactiveDates)
                {
                    var normalActiveDate = activeDate;
                    var normalInactiveDate = inactiveDate;

                    if (!userReceivedAccessGroupsInfo.ContainsKey(data.Key))
                    {
                        userReceivedAccessGroupsInfo.Add(data.Key, new List<TimeDuration>());
                    }

                    foreach (var range in data.Value)
                    {
                        // A period beginning at or before the current start only pushes the start
                        // past its end; one that also ends at or before the start has no effect.
                        if (range.From <= normalActiveDate)
                        {
                            if (range.To > normalActiveDate)
                            {
                                normalActiveDate = range.To.AddSeconds(1);
                            }
                        }
                        else
                        {
                            userReceivedAccessGroupsInfo[data.Key].Add(new TimeDuration(normalActiveDate, range.From.AddSeconds(-1)));
                            normalActiveDate = range.To.AddSeconds(1);
                        }
                    }

                    // The last piece runs from the final start to the window's end.
                    userReceivedAccessGroupsInfo[data.Key].Add(new TimeDuration(normalActiveDate, normalInactiveDate));
                }
            }
        }

        /// <summary>
        /// Selects access rights that can be applied and resolves their local groups. A right with
        /// AccessID 0 always passes; any other must be Enabled and either Valid or inactive later
        /// than the local current time. Rights whose remote group has no local mapping, or whose
        /// local group is missing or deleted, are reported and left out.
        /// </summary>
        private Dictionary<XML_CardAccessGroup, AccessGroup> GetValidAccessRights(List<XML_CardAccessGroup> accessRights, AccessCodeIdMapping accessGroupIdMap, User unisonUser, IAccessGroupRepository accessGroupRepo)
        {
            var result = new Dictionary<XML_CardAccessGroup, AccessGroup>();
            foreach (var userAccessGroup in accessRights.Where(x => x.AccessID == 0 || (x.AccessID != 0 && x.Enabled && (x.Valid || x.InactiveDate > DateTime.Now))).Select(x => x).ToList())
            {
                var accessGroupPk = accessGroupIdMap.FindReverse(userAccessGroup.AccessGroupID);

                if (accessGroupPk == null)
                {
                    //SsmsException issue: Users can import without site access right
                    _report.ReportMessage(string.Format(Resource.UserImporter_AccessGroupMissing, userAccessGroup.AccessGroupID, userAccessGroup.AccessGroupDescription, unisonUser.UserId), true);
                    continue;
                }

                var accessGroup = accessGroupRepo.Query(ag => ag.Pk == accessGroupPk.Value && !ag.IsDeleted).FirstOrDefault();
                if (accessGroup == null)
                {
                    //SsmsException issue: Users can import without site access right
                    _report.ReportMessage(string.Format(Resource.UserImporter_AccessGroupDeleted, accessGroupPk.Value, userAccessGroup.AccessGroupDescription, unisonUser.UserId), true);
                    continue;
                }

                result.Add(userAccessGroup, accessGroup);
            }

            return result;
        }

        /// <summary>
        /// Collects every existing range overlapping the given period; each link's own validity and
        /// each of its non-deleted date entries are tested separately.
        /// </summary>
        private List<TimeDuration> GetOverlapDates(TimeDuration accessRightTimeDuration, List<AccessGroupUser> existingAccessGroups)
        {
            var result = new List<TimeDuration>();

            foreach (var eag in existingAccessGroups)
            {
                if (HasOverlap(accessRightTimeDuration, eag.ValidFromUtc, eag.ValidUntilUtc))
                {
                    result.Add(new TimeDuration(eag.ValidFromUtc, eag.ValidUntilUtc));
                }

                foreach (var eagDate in eag.AccessGroupUserDates.Where(x => !x.IsDeleted))
                {
                    if (HasOverlap(accessRightTimeDuration, eagDate.ValidFrom, eagDate.ValidUntil))
                    {
                        result.Add(new TimeDuration(eagDate.ValidFrom, eagDate.ValidUntil));
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Trims validDates in place against each existing range in list order, and returns false
        /// as soon as validDates lies wholly inside one. A period starting inside a range and
        /// ending past it now starts one second after the range; one starting before and ending
        /// inside it ends one second before. Example: T10–T50 against T30–T70 becomes T10 to one
        /// second before T30. A period enclosing a range is left unchanged. TimeDuration is a
        /// reference type, as the element assignments in RemoveValidDatesOverlap require, so
        /// callers see the trimmed values.
        /// </summary>
        private bool HandleOverlap(TimeDuration validDates, List<TimeDuration> existingDates)
        {
            foreach (var ed in existingDates)
            {
                if (validDates.From >= ed.From && validDates.To <= ed.To)
                {
                    return false;
                }

                if (validDates.From > ed.From && validDates.From <= ed.To && validDates.To > ed.To)
                {
                    validDates.From = ed.To.AddSeconds(1);
                }
                else if (validDates.From < ed.From && validDates.To < ed.To && validDates.To >= ed.From)
                {
                    validDates.To = ed.From.AddSeconds(-1);
                }
            }

            return true;
        }

        /// <summary>
        /// Inclusive overlap test: true when either end of the period falls within [validFrom,
        /// validUntil] or the period encloses that range, so periods touching at one instant count
        /// as overlapping.
        /// </summary>
        private bool HasOverlap(TimeDuration accessRightTimeDuration, DateTime validFrom, DateTime validUntil)
        {
            var accessRightFrom = accessRightTimeDuration.From;
            var accessRightTo = accessRightTimeDuration.To;

            if (accessRightFrom >= validFrom && accessRightFrom <= validUntil)
            {
                return true;
            }

            if (accessRightTo >= validFrom && accessRightTo <= validUntil)
            {
                return true;
            }

            if (accessRightFrom <= validFrom && accessRightTo >= validUntil)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Appends one period, creating the group's list on first use.
        /// </summary>
        private void AddValidDates(Dictionary<AccessGroup, List<TimeDuration>> userAccessGroupsInfo, AccessGroup accessGroup, TimeDuration timeDuration)
        {
            if (!userAccessGroupsInfo.ContainsKey(accessGroup))
            {
                userAccessGroupsInfo.Add(accessGroup, new List<TimeDuration>());
            }

            userAccessGroupsInfo[accessGroup].Add(timeDuration);
        }

        /// <summary>
        /// Appends a list of periods; an empty list still creates the group's entry.
        /// </summary>
        private void AddValidDates(Dictionary<AccessGroup, List<TimeDuration>> userAccessGroupsInfo, AccessGroup accessGroup, List<TimeDuration> timeDurations)
        {
            if (!userAccessGroupsInfo.ContainsKey(accessGroup))
            {
                userAccessGroupsInfo.Add(accessGroup, new List<TimeDuration>());
            }

            foreach (var timeDuration in timeDurations)
            {
                userAccessGroupsInfo[accessGroup].Add(timeDuration);
            }
        }

        /// <summary>
        /// Removes overlaps among periods by adjusting the first overlapping pair (j before h) and
        /// restarting from the beginning. j inside h removes j; j starting before h and ending
        /// inside it ends one second before h; j starting inside h and ending past it starts one
        /// second after h; j enclosing h removes h. Equal periods remove the earlier one. Example:
        /// T10–T50 and T30–T70 become T10 to one second before T30, and T30–T70. The same list
        /// instance is modified and returned, and each adjustment adds one level of recursion.
        /// </summary>
        private List<TimeDuration> RemoveValidDatesOverlap(List<TimeDuration> accessGroupDatetimes)
        {
            for (var j = 0; j < accessGroupDatetimes.Count - 1; j++)
            {
                for (var h = j + 1; h < accessGroupDatetimes.Count; h++)
                {
                    if (accessGroupDatetimes[j].From >= accessGroupDatetimes[h].From && accessGroupDatetimes[j].To <= accessGroupDatetimes[h].To)
                    {
                        accessGroupDatetimes.Remove(accessGroupDatetimes[j]);
                        return RemoveValidDatesOverlap(accessGroupDatetimes);
                    }

                    if (accessGroupDatetimes[j].From < accessGroupDatetimes[h].From && accessGroupDatetimes[j].To > accessGroupDatetimes[h].From && accessGroupDatetimes[j].To <= accessGroupDatetimes[h].To)
                    {
                        accessGroupDatetimes[j].To = accessGroupDatetimes[h].From.AddSeconds(-1);
                        return RemoveValidDatesOverlap(accessGroupDatetimes);
                    }

                    if (accessGroupDatetimes[j].From >= accessGroupDatetimes[h].From && accessGroupDatetimes[j].From < accessGroupDatetimes[h].To && accessGroupDatetimes[j].To > accessGroupDatetimes[h].To)
                    {
                        accessGroupDatetimes[j].From = accessGroupDatetimes[h].To.AddSeconds(1);
                        return RemoveValidDatesOverlap(accessGroupDatetimes);
                    }

                    if (accessGroupDatetimes[j].From <= accessGroupDatetimes[h].From && accessGroupDatetimes[j].To >= accessGroupDatetimes[h].To)
                    {
                        accessGroupDatetimes.Remove(accessGroupDatetimes[h]);
                        return RemoveValidDatesOverlap(accessGroupDatetimes);
                    }
                }
            }

            return accessGroupDatetimes;
        }

        /// <summary>
        /// Resolves a remote card to a local card. The customer code picks a card-profile mapping
        /// whose profile must exist and not be deleted; otherwise the miss is logged and matchFound
        /// is false. A card is then built under that profile and its binary data searched in
        /// _accessCards: matchingCard is the stored card with equal bytes or null, and unisonCard
        /// is the newly built card.
        /// </summary>
        private (bool matchFound, Card matchingCard, Card unisonCard, CardProfile cardProfile) GetUnisonCardFromSsmCard(XML_CardInfo card, XML_CardHolder ssmsUser)
        {
            var mcProfile = _mapCardProfiles.FirstOrDefault(m => m.CustomerCode == card.CustomerCode);
            if (mcProfile == null)
            {
                _report.Log.Info($"SSM User: {ssmsUser.FirstName} {ssmsUser.LastName} - No profile <-> card customer code match the card: {card.CardNumberString}, Customer Code: {card.CustomerCode}, CardIdentifier: {card.CardIdentifier}");
                return (false, null, null, null);
            }

            CardProfile cp = null;
            using (var cardProfileRepo = DriverContext.Current.RepositoryFactory.GetCardProfileRepository())
            {
                cp = cardProfileRepo.Query().FirstOrDefault(profile => profile.Pk == mcProfile.CardProfilePk && !profile.IsDeleted);
            }

            if (cp == null)
            {
                _report.Log.Info($"SSM User: {ssmsUser.FirstName} {ssmsUser.LastName} - Card profile not found for card: {card.CardNumberString}, Customer Code: {card.CustomerCode}, CardIdentifier: {card.CardIdentifier}");
                return (false, null, null, null);
            }

            var newCard = new Card();
            // A positive real number from the data-connect reader is used for cards with a
            // positive CardID; without the helper, with CardID 0 or less, or when the lookup
            // fails, the card is built from its own number.
            if (_dataConnectHelper != null && card.CardID > 0 && _dataConnectHelper.Reader.TryGetRealCardNumber(card.CardID, out var realCardNumber))
            {
                if(realCardNumber > 0) newCard = card.ToUnisonCard(cp, realCardNumber);
            }
            else
            {
                newCard = card.ToUnisonCard(cp);
            } 

            // Byte-wise equality on BinaryCardData, ignoring deleted cards.
            var unisonCard = _accessCards.FirstOrDefault(uc => uc.BinaryCardData.SequenceEqual(newCard.BinaryCardData) && !uc.IsDeleted);

            return (true, unisonCard, newCard, cp);
        }

        /// <summary>
        /// Adds or updates the holder's cards on unisonUser without saving. Cards without a profile
        /// match are skipped, and a stored card under another profile or another user is reported
        /// and skipped. Stored cards get their status refreshed; new cards get a status and are
        /// added to unisonUser.Cards. Per-card exceptions are gathered and thrown together after
        /// all cards, so Import drops the whole holder.
        /// </summary>
        private void CreateOrUpdateCard(User unisonUser, XML_CardHolder ssmsUser)
        {
            IEnumerable<XML_CardInfo> cards;
            if (_includeInactiveCards)
            {
                cards = ssmsUser.CardInfo.AsEnumerable();
            }
            else
            {
                cards = ssmsUser.CardInfo.Where(c => c.Active);
            }

            // Throws when no card qualifies, for example when every card is inactive and inactive
            // cards are excluded.
            if (!cards.Any())
            {
                throw new SsmsException(Resource.UserImporter_UserWithNoCard);
            }

            var whatCouldntBeImported = new StringBuilder();

            foreach (var card in cards)
            {
                try
                {
                    var (matchFound, matchingCard, newCard, cp) = GetUnisonCardFromSsmCard(card, ssmsUser);
                    if (!matchFound) continue;

                    //There is a card that is a duplicate. 
                    if (matchingCard != null)
                    {
                        // A stored card with the same bytes counts as this user's own only when
                        // both its profile and its owner match.
                        if (matchingCard.CardProfileFk != cp.Pk || matchingCard.UserFk != unisonUser.Pk)
                        {
                            _report.ReportMessage($"{string.Format(Resource.UserImporter_DatabaseError_Card, $"SSM: [{card.CardNumber}] \"{ssmsUser.FirstName} {ssmsUser.LastName}\" <=> Unison: [{matchingCard.Name}] \"{matchingCard.User?.Name}\"")}", true);
                            continue;
                        }
                    }

                    //Inactive Comment Check
                    var commentInLower = card.InactiveComment?.ToLower();
                    // Logged only; the same lowercased comment decides Lost versus Blocked below.
                    if (!string.IsNullOrEmpty(commentInLower))
                    {
                        _report.Log.Info($"User {ssmsUser.FirstName} {ssmsUser.LastName}, card number: {card.CardNumber}. Comment: {commentInLower}");
                    }
                    else if (!card.Active)
                    {
                        _report.Log.Info($"User {ssmsUser.FirstName} {ssmsUser.LastName}, card number: {card.CardNumber} is inactive but there has no any comments.");
                    }

                    if (matchingCard != null)
                    {
                        if (card.Active)
                        {
                            matchingCard.Status = (int)CardStatus.Active;
                        }
                        else
                        {
                            // An inactive card becomes Lost when its lowercased comment equals the
                            // lowercased name of CardStatus.Lost, otherwise Blocked: "LOST" gives
                            // Lost, while "lost card" or no comment gives Blocked.
                            matchingCard.Status = commentInLower == CardStatus.Lost.ToString().ToLower() ? (int)CardStatus.Lost : (int)CardStatus.Blocked;
                        }
                    }
                    else
                    {
                        if (card.Active)
                        {
                            newCard.Status = (int)CardStatus.Active;
                        }
                        else
                        {
                            newCard.Status = commentInLower == CardStatus.Lost.ToString().ToLower() ? (int)CardStatus.Lost : (int)CardStatus.Blocked;
                        }
                        // Added to the user's collection; SaveChanges in Import inserts it
                        // together with the user.
                        unisonUser.Cards.Add(newCard);
                    }

                }
                catch (Exception ex)
                {
                    whatCouldntBeImported.AppendLine($"Failed to create or update card {card.CardNumber}");
                    whatCouldntBeImported.AppendLine(ex.Message);
                }
            }

            if (whatCouldntBeImported.Length > 0)
            {
                // A heading with the holder ID precedes the per-card messages.
                whatCouldntBeImported.Insert(0, $"Import card holder {ssmsUser.CardHolderID} failed. Reason is:{Environment.NewLine}");
                throw new Exception(whatCouldntBeImported.ToString());
            }
        }

        /// <summary>
        /// Resolves a remote time-code ID to a local time-table node key, and unknown IDs give
        /// null. An empty name selects the node described by the SsmsSchedule resource; otherwise
        /// the node must match both the schedule description from Constants and the name. Only
        /// non-deleted program time-table nodes count, and no match gives null.
        /// </summary>
        private static int? GetSchedulePk(int ssmsTimeCodeId, Dictionary<int, Tuple<string, int>> scheduleDictionary)
        {
            if (!scheduleDictionary.TryGetValue(ssmsTimeCodeId, out var schedule))
            {
                return null;
            }

            var scheduleName = schedule.Item1;

            var description = Constants.GetDescriptionForAccessSchedule();

            using (var nodeRepo = DriverContext.Current.RepositoryFactory.GetNodeRepository(true))
            {
                if (string.IsNullOrEmpty(scheduleName))
                {
                    var defaultSchedule = nodeRepo.Query(n => n.NodeType.Category == (int)NodeTypeCategory.ProgramTimeTable && n.Description == Resource.SsmsSchedule && !n.IsDeleted).FirstOrDefault();
                    if (defaultSchedule != null)
                    {
                        return defaultSchedule.Pk;
                    }
                }
                else
                {
                    var userSchedule = nodeRepo.Query(n => n.NodeType.Category == (int)NodeTypeCategory.ProgramTimeTable && n.Description == description && n.Name == scheduleName && !n.IsDeleted).FirstOrDefault();
                    if (userSchedule != null)
                    {
                        return userSchedule.Pk;
                    }
                }
            }

            return null;
        }
        #endregion
    }
}
