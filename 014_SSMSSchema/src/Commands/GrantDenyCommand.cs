/*
 * Carries a single grant-or-deny choice for one card number.
 */
using SSMS.Schema.Properties;

namespace SSMS.Schema.Commands
{
    public class GrantDenyCommand
    {
        public bool IsGrant { get; set; }

        public string CardNumber { get; set; }
    }
}
