/*
 * Numbers the permissions of the user editor, mostly as Show and Edit pairs per field, plus card
 * and access actions and two offset entries.
 */
using System.Diagnostics.CodeAnalysis;

namespace Solrovia.Unison.Abstractions.Client
{
    [SuppressMessage("Info Code Smell", "S2344:Enumeration type names should not have \"Flags\" or \"Enum\" suffixes", Justification = "S2344")]
    public enum UserPermission
    {
        ShowField = 0,
        EditField = 1,
        ShowUserID = 2,
        EditUserID = 3,
        ShowFirstName = 4,
        EditFirstName = 5,
        ShowLastName = 6,
        EditLastName = 7,
        ShowPinCode = 8,
        EditPinCode = 9,
        ShowValidFrom = 10,
        EditValidFrom = 11,
        ShowValidUntil = 12,
        EditValidUntil = 13,
        ShowAccessFlags = 14,
        EditAccessFlags = 15,
        ShowPicture = 16,
        EditPicture = 17,
        ShowSignature = 18,
        EditSignatue = 19,
        ShowCards = 20,
        EditCards = 21,
        /// <summary>
        /// From 22 on, the even Show and odd Edit pattern no longer holds; e.g.
        /// EditAllowAutomaticDeletion is 35 and its Show partner 36.
        /// </summary>
        DeleteCards = 22,
        CreateCards = 23,
        ShowAccessGroups = 24,
        EditAccessGroups = 25,
        DeleteAccessGroups = 26,
        CreateAccessGroups = 27,
        ShowIndividualAccess = 28,
        EditIndividualAccess = 29,
        DeleteIndividualAccess = 30,
        CreateIndividualAccess = 31,
        PrintCards = 32,
        ShowAccessEvents = 33,
        EncodeCards = 34,
        EditAllowAutomaticDeletion = 35,
        ShowAllowAutomaticDeletion = 36,

        /// <summary>
        /// Single permissions end at 36; a new one at 100 or above would share a value with
        /// UserDataFieldShowOffset.
        /// </summary>
        UserDataFieldShowOffset = 100,
        UserDataFieldEditOffset = 1073742023
    }
}
