using Solrovia.Unison.Driver.Core.Behaviour;

namespace Solrovia.Unison.Driver.CardProfiles.Manager
{
    /// <summary>
    /// Performs any actions required by other modules that has code
    /// reacting to changes in the card profile list.
    /// </summary>
    /// <typeparam name="TNode">The type of the node the driver is a part of</typeparam>
    internal class CardProfileChangeHandler<TNode> : UpdateHandler<CardProfileInfo>, ICardProfileChangeHandler<TNode>
    {
        /// <summary>
        /// All synchronize and update dispatch comes from UpdateHandler using the supplied
        /// functions.
        /// </summary>
        public CardProfileChangeHandler(IUpdateHandlerFunctions<CardProfileInfo> holder) : base(holder)
        {
        }
    }
}
