using System.Linq;
using System.Threading;
using Solrovia.Unison.Common.Reserved.Command;
using Solrovia.Unison.Driver;
using Solrovia.Unison.Driver.Command;
using SSMS.Schema.Properties;

namespace SSMS.Driver.Commands
{
    /// <summary>
    /// The card wizard: waits for the next card swiped at any SSMS reader and hands its number
    /// back as the enrolled card.
    /// </summary>
    public static class CardEnrolment
    {
        /// <summary>
        /// How long the operator has to swipe the card, and how often the host is asked.
        /// </summary>
        private const int SwipeTimeoutMs = 30000;
        private const int PollIntervalMs = 1000;

        public static ICommandResult Execute(ICommandContext context, CardWizard details)
        {
            var service = DriverContext.Current.GetQUARIRIAService();
            if (service == null)
            {
                return CardWizardCommandResult.FailedToReadCard(Resource.SSM_Connection_NotStarted);
            }

            // Only activities newer than the latest one at the start count as the swipe.
            var ack = service.GetCardActivitiDocumentsForReaders(string.Empty);
            if (!ack)
            {
                return CardWizardCommandResult.FailedToReadCard(ack.FailureReason);
            }

            var lastId = ack.Data?.Activities?.Select(a => a.AlarmID).DefaultIfEmpty(0).Max() ?? 0;
            for (var waited = 0; waited < SwipeTimeoutMs; waited += PollIntervalMs)
            {
                context.ConfirmProgress(waited * 100 / SwipeTimeoutMs);
                Thread.Sleep(PollIntervalMs);

                ack = service.GetCardActivitiDocumentsForReaders(string.Empty);
                if (!ack)
                {
                    return CardWizardCommandResult.FailedToReadCard(ack.FailureReason);
                }

                var swipe = ack.Data?.Activities?.Where(a => a.AlarmID > lastId && a.CardNumber != 0).OrderBy(a => a.AlarmID).FirstOrDefault();
                if (swipe != null)
                {
                    return CardWizardCommandResult.SuccesfullyReadCard(context, (ulong)(uint)swipe.CardNumber, null, null, null);
                }
            }

            return CardWizardCommandResult.FailedToReadCard(Resource.NoSwipe);
        }
    }
}
