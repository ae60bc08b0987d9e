/*
 * Repository for UserDataField entities that combines the add, query, update and mark-delete
 * contracts and adds two create-and-save helpers. The overloads differ in how the allowed values
 * are given: one takes a single possibleValues string plus an input mask and numeric bounds, the
 * other takes a sequence of strings.
 */
using System;
using System.Collections.Generic;

using Solrovia.Unison.Model.Entities;

namespace Solrovia.Unison.Model.Interfaces
{
    public interface IUserDataFieldRepository : IAddRepository<UserDataField>,
        IQueryRepository<UserDataField>,
        IUpdateRepository<UserDataField>,
        IMarkDeleteRepository<UserDataField>
    {
        /// <summary>
        /// inputMask defaults to ".*", and minValue and maxValue default to null, so a caller
        /// passing only the required arguments gets no numeric bounds set.
        /// </summary>
        UserDataField AddAndSaveUserDataField(String name
            , Boolean isUnique
            , Boolean isRequired
            , Boolean isHidden
            , String possibleValues
            , UserDataFieldId fieldId
            , DeviceType deviceType
            , String DefaulValue
            , String description
            , String inputMask = ".*"
            , Int32? minValue = default(Int32?)
            , Int32? maxValue = default(Int32?)
            );

        UserDataField AddAndSaveUserDataField(String name
            , Boolean isUnique
            , Boolean isRequired
            , Boolean IsHidden
            , UserDataFieldId fieldId
            , DeviceType deviceType
            , IEnumerable<String> list
            , String DefaulValue
            , String description
            );
    }
}
