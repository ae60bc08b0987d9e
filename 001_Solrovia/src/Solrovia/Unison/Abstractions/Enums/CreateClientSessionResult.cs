/*
 * Numbers, 0 to 7, the outcomes of creating a client session, from keeping the account through the
 * kick choices to AskOPG.
 */
namespace Solrovia.Unison.Abstractions.Enums
{
    public enum CreateClientSessionResult
    {
        KeepAccount = 0,
        SwitchAccount = 1,
        AskKick = 2,
        ForceKick = 3,
        AskKickAoR = 4,
        DenyKickAoR = 5,
        IgnoreKickAoR = 6,
        AskOPG = 7
    }
}
