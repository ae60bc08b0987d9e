/*
 * Named operator. WindowsUserName is read-only while WindowsUserSid can be set. It also holds a
 * full name, a read-only operator type and a default language.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    using Solrovia.Unison.Abstractions.Enums;

    public interface IOperator : INamedEntity
    {
        string WindowsUserName { get; }

        string WindowsUserSid { get; set; }

        string FullName { get; set; }

        OperatorType OperatorType { get; }

        string DefaultLanguage { get; set; }
    }
}
