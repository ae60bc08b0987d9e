namespace Solrovia.Unison.Abstractions.Extensions
{
    /// <summary>
    /// What the default value of a date user data field holds: nothing, an offset from today or
    /// an exact date.
    /// </summary>
    public enum UserDataFieldDefaultDateType
    {
        None,
        Offset,
        Value
    }
}
