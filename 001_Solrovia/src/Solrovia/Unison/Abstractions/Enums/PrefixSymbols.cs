/*
 * Numbers prefix symbols from Blank 0 to Exclamation 4.
 */
namespace Solrovia.Unison.Abstractions.Enums
{
    public enum PrefixSymbols
    {
        Blank = 0,
        Dot = 1,
        Asterisk = 2,
        Plus = 3,
        Exclamation = 4
    }
}
