namespace Solrovia.Unison.Abstractions.Extensions
{
    /// <summary>
    /// IDs of the built-in user data fields. They are negative so that they never meet the IDs
    /// of the fields stored in the database; -3 to -1 take a name and an input mask from settings.
    /// </summary>
    public enum SpecialUserDataFieldID
    {
        UserIdFieldId = -1,
        FirstNameFieldId = -2,
        LastNameFieldId = -3,
        ValidFromFieldId = -4,
        ValidUntilFieldId = -5,
        AccessFlagsFieldId = -6,
        AllowAutomaticDeletionFieldId = -7,
        PinCodeFieldId = -8
    }
}
