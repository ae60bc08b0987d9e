/*
 * Two-valued setting with False 0 and True 1, so the default value is False.
 */
namespace Solrovia.Unison.Abstractions.Enums
{
    public enum MustBeAttended
    {
        False = 0,
        True = 1
    }
}
