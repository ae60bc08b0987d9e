/*
 * Named note subject with the operator name, subject date, validity end and a closed switch.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    using System;

    public interface INoteSubject : INamedEntity
    {
        string OperatorName { get; set; }

        DateTime SubjectDate { get; set; }

        DateTime ValidUntil { get; set; }

        bool IsClosed { get; set; }
    }
}
