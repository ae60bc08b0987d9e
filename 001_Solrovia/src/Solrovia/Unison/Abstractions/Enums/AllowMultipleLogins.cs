/*
 * Numbers the three choices for multiple logins; Ask is 0 and so the default value.
 */
namespace Solrovia.Unison.Abstractions.Enums
{
    public enum AllowMultipleLogins
    {
        Ask = 0,
        Always = 1,
        Never = 2
    }
}
