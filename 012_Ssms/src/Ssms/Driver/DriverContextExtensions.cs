using Solrovia.Unison.Driver;
using Solrovia.Unison.Driver.AccessControl;
using Solrovia.Unison.Driver.Node;
using SSMS.Driver.Processes;
using SSMS.Driver.Protocol;
using SSMS.Schema.Nodes;
using System.Linq;

namespace SSMS.Driver
{
    public static class DriverContextExtensions
    {
        /// <summary>
        /// Shared by every context in the process, so concurrent drivers serialise reads of the
        /// service entry.
        /// </summary>
        private static object _protocolLock = new object();

        /// <summary>
        /// Return the currently configured quariria web service for this context to send messages to ssms.
        /// a new service is created and configured inside configuremessageservice
        /// </summary>
        public static SsmsWebService GetQUARIRIAService(this IDriverContext context)
        {
            lock (_protocolLock)
            {
                return context["SSMSService"] as SsmsWebService;
            }
        }

        /// <summary>
        /// Configure the web service references and calls necessary to execute commands against ssms driver.
        /// Mainly this configures the endpoinds and endpoint address scheme (http:///DriverInstanceName/CDLRES0.asmx)
        /// </summary>
        public static void ConfigureMessageService(this IDriverContext context, SsmsServer configuration)
        {
            // The existing service is reused and only reconfigured; a null configuration leaves
            // the context unchanged, including an unset service.
            var uri = context.GetQUARIRIAService();

            if (configuration != null)
            {
                if (uri == null)
                {
                    uri = new SsmsWebService();
                    context["SSMSService"] = uri;
                }
                uri.ConfigureServerEndpoint(configuration);
            }
        }

        public static void SetEventReader(this IDriverContext context, EventReader reader)
        {
            context["EventReader"] = reader;
        }

        public static EventReader GetEventReader(this IDriverContext context)
        {
            return context["EventReader"] as EventReader;
        }

        public static void BlockUserAccessDownloads(this IDriverContext context)
        {
            // long.MaxValue acts as a version no real download can reach, which blocks all user
            // access downloads until AllowUserAccessDownloads is called.
            context["DownloadUserAccessFrom"] = long.MaxValue;
        }

        /// <summary>
        /// User Access Version number that should be the source of truth for current user access version.
        /// </summary>
        public static void AllowUserAccessDownloads(this IDriverContext context, long fromVersion)
        {
            context["DownloadUserAccessFrom"] = fromVersion;
        }

        /// <summary>
        /// User Access Version number that should be the source of truth for current user access version.
        /// </summary>
        public static long DownloadUserAccessFromVersion(this IDriverContext context)
        {
            // An unset entry reads as version 0, so downloads start from the beginning by default.
            return ((long?)context["DownloadUserAccessFrom"]) ?? 0L;
        }

        /// <summary>
        /// Store the CardHolder > User PK mappings that we need to send changes in userpk up to ssms as a 
        /// given cardholder id.  7.1.x ssms stores user/cardholder data inside the ssms driver, not locally.
        /// 7.2.x has the driver contain it's own cardholder record for data that doesn't come up via a card event.
        /// </summary>
        private static object _mappingLock = new object();

        /// <summary>
        /// Created lazily from the driver root's node data and cached in the context, so all
        /// callers share one instance and its unsaved changes.
        /// </summary>
        public static CardHolderIdMap GetCardHolderIdMapper(this IDriverContext context)
        {
            lock (_mappingLock)
            {
                var mapper = context["CardHolderIdMapping"] as CardHolderIdMap;
                if (mapper == null)
                {
                    var driverRoot = context.NodeSnapshot().Get().Root;
                    mapper = new CardHolderIdMap(context.NodeDataProvider().For(driverRoot));
                    context["CardHolderIdMapping"] = mapper;
                }
                return mapper;
            }
        }
        public static void SetCardHolderIdMapper(this IDriverContext context, CardHolderIdMap cardHolderIdMap)
        {
            lock (_mappingLock)
            {
                context["CardHolderIdMapping"] = cardHolderIdMap;
            }
        }

        public static AccessCodeIdMapping GetAccessGroupIdMapper(this IDriverContext context)
        {
            lock (_mappingLock)
            {
                var mapper = context["AccessCodeIdMapping"] as AccessCodeIdMapping;
                if (mapper == null)
                {
                    var driverRoot = context.NodeSnapshot().Get().Root;
                    mapper = new AccessCodeIdMapping(context.NodeDataProvider().For(driverRoot));
                    context["AccessCodeIdMapping"] = mapper;
                }
                return mapper;
            }
        }

        private static object _profileLock = new object();

        /// <summary>
        /// Returns false and clears both cached formats when the pk is null or no profile matches,
        /// so the Current* getters then return null.
        /// </summary>
        public static bool ValidateAndUpdateCurrentCardProfile(this IDriverContext ctx, int? cardProfilePk)
        {
            lock (_profileLock)
            {
                using (var db = ctx.AccessControlContextFactory().New())
                {
                    var cardProfile = cardProfilePk.HasValue
                        ? db.CardProfiles.FirstOrDefault(c => c.Pk == cardProfilePk.Value)
                        : null;

                    if (cardProfile == null)
                    {
                        ctx["CardNumberFormat"] = null;
                        ctx["SystemNumberFormat"] = null;
                        return false;
                    }

                    // Deleted fields are ignored; a profile without a live field of that type
                    // stores null.
                    ctx["CardNumberFormat"] = cardProfile.CardProfileFields.FirstOrDefault(f => f.FieldType == (int)Solrovia.Unison.Abstractions.Enums.CardProfileFieldType.CardNumber && !f.IsDeleted);
                    ctx["SystemNumberFormat"] = cardProfile.CardProfileFields.FirstOrDefault(f => f.FieldType == (int)Solrovia.Unison.Abstractions.Enums.CardProfileFieldType.SystemNumber && !f.IsDeleted);
                }
                return true;
            }
        }

        public static Solrovia.Unison.Model.Entities.CardProfileField CurrentSystemNumberFormat(this IDriverContext ctx)
        {
            lock (_profileLock)
            {
                return (Solrovia.Unison.Model.Entities.CardProfileField)ctx["SystemNumberFormat"];
            }
        }

        public static Solrovia.Unison.Model.Entities.CardProfileField CurrentCardNumberFormat(this IDriverContext ctx)
        {
            lock (_profileLock)
            {
                return (Solrovia.Unison.Model.Entities.CardProfileField)ctx["CardNumberFormat"];
            }
        }

    }
}
