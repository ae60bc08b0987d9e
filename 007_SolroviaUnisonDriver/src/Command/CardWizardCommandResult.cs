/*
 * Builds command results for a card-reading operation. The two overloads that take card fields
 * store them as command details through the context's modifier, committing them before returning a
 * Handled result whose message refers to those details. The byte-array overload leaves the command
 * context alone and puts the card data, serialised as XML, straight into the message. The failure
 * factory returns a Canceled result that carries the reason. Only code inside this class can set
 * Status and Message.
 */
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Solrovia.Unison.Common.Reserved.Command;

namespace Solrovia.Unison.Driver.Command
{
    public class CardWizardCommandResult : ICommandResult
    {
        public CommandResultStatus Status { get; private set; }

        public string Message { get; private set; }

        /// <summary>
        /// The byte array is written with XmlSerializer into a StringBuilder. The writer is
        /// disposed before ToString is read, so all of its output has been flushed into the
        /// builder.
        /// </summary>
        private static string SerialiseCardData(byte[] cardBytes)
        {
            var sb = new StringBuilder();
            using (var writer = XmlWriter.Create(sb))
            {
                var xs = new XmlSerializer(typeof(byte[]));
                xs.Serialize(writer, cardBytes);
            }

            return sb.ToString();
        }

        public static ICommandResult SuccesfullyReadCard(ICommandContext sourceCommand, ulong? cardNumber, ulong? systemNumber, ulong? versionNumber, ulong? miscNumber)
        {
            // A null number stays null in the details because of the ?. operator; for example, a
            // card number of 1234 is stored as "1234".
            var details = new CardWizard { CardNumber = cardNumber?.ToString(), SystemNumber = systemNumber?.ToString(), VersionNumber = versionNumber?.ToString(), MiscNumber = miscNumber?.ToString() };
            // The details are committed before the result is returned, so they are already saved
            // on the command when the caller sees Handled.
            sourceCommand.Modifier.SetCommandDetails(details).Commit();

            return new CardWizardCommandResult()
            {
                Status = CommandResultStatus.Handled,
                Message = "Details In Params",
            };
        }

        /// <summary>
        /// This overload stores the strings exactly as given, including null or empty values.
        /// </summary>
        public static ICommandResult SuccesfullyReadCard(ICommandContext sourceCommand, string cardNumber, string systemNumber, string versionNumber, string miscNumber)
        {
            var details = new CardWizard { CardNumber = cardNumber, SystemNumber = systemNumber, VersionNumber = versionNumber, MiscNumber = miscNumber };
            sourceCommand.Modifier.SetCommandDetails(details).Commit();

            return new CardWizardCommandResult()
            {
                Status = CommandResultStatus.Handled,
                Message = "Details In Params",
            };
        }

        public static ICommandResult SuccesfullyReadCard(byte[] cardData)
        {
            return new CardWizardCommandResult()
            {
                Status = CommandResultStatus.Handled,
                Message = SerialiseCardData(cardData),
            };
        }

        /// <summary>
        /// Canceled is converted to MethodResponseStatus.Canceled by ToCommandStatus, so a failed
        /// read is not reported as an error.
        /// </summary>
        public static ICommandResult FailedToReadCard(string reason)
        {
            return new CardWizardCommandResult()
            {
                Status = CommandResultStatus.Canceled,
                Message = reason,
            };
        }
    }
}
