/*
 * Exposes a change's payload as a typed CardProfile property over ChangeData.
 */
using Solrovia.Unison.Driver.Core;

namespace Solrovia.Unison.Driver.CardProfiles
{
    public class CardProfileChange : Core.Change<CardProfileInfo>
    {
        public CardProfileInfo CardProfile { get => ChangeData; }
    }
}
