/*
 * One parameter of an area of responsibility filter: operation, integer detail, condition and
 * string value.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    using Solrovia.Unison.Abstractions.Enums;

    public interface IAreaOfResponsibilityFilterParam : IDatastoreEntity
    {
        FilterParamOperation Operation { get; set; }

        int Detail { get; set; }

        FilterParamCondition Condition { get; set; }

        string Value { get; set; }
    }
}
