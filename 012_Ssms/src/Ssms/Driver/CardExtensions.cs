/*
 * Extension helpers that pick a user's active cards for one card profile and build a new card from
 * an incoming card detail record using a target profile, turning a profile field overflow into a
 * driver exception.
 */
using QUARIRIA.XMLSchemaLibrary;
using Solrovia;
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Model.Entities;
using FriendlyCardStatus = Solrovia.Unison.Abstractions.Enums.CardStatus;
using UnisonCardStatus = Solrovia.Unison.Abstractions.Enums.CardStatus;
using Solrovia.Unison.Model.Extensions;
using SSMS.Schema.Properties;
using System.Collections.Generic;
using System.Linq;

namespace SSMS.Driver
{
    public static class CardExtensions
    {
        /// <summary>
        /// Remove cards that aren't applicable to this service's request in any shape of form
        /// </summary>
        public static IEnumerable<Card> LocateActiveCards(this User user, int cardProfileFk)
        {
            // A null or deleted user gives an empty list; otherwise only non-deleted active cards
            // on the given profile remain, ordered by card number.
            return (user == null || user.IsDeleted)
                ? new List<Card>()
                : user.Cards
                    .Where(c => c.CardProfileFk == cardProfileFk && c.Status == (int)UnisonCardStatus.Active && !c.IsDeleted)
                    .OrderBy(c => c.CardNumber);
        }

        public static Card ToUnisonCard(this XML_CardInfo cardDetails, CardProfile targetProfile, ulong realCardNumber = 0L)
        {
            try
            {
                if (cardDetails == null)
                    return null;

                // A nonzero realCardNumber wins over the record's own number; with the default 0,
                // the record's number is cast to uint and used.
                var cardNumber = realCardNumber > 0 ? realCardNumber : (uint)cardDetails.CardNumber;
                var customerCode = (uint)cardDetails.CustomerCode;
                return targetProfile.CreateCard(cardNumber, systemNumber: null, versionNumber: null, miscNumber: null);
            }
            catch (Solrovia.Unison.Model.Extensions.CardExtensions.OutOfRangeCardProfileFieldException exception)
            {
                // The message names the profile, the field and the offending value, and false is
                // passed as the exception's second argument.
                throw new SsmsException(
                    string.Format(Resource.CardTools_FieldOverflow,
                        targetProfile.Name,
                        exception.Field,
                        exception.FieldValue,
                        exception.FieldValueStr
                    ), false);
            }
        }
    }
}
