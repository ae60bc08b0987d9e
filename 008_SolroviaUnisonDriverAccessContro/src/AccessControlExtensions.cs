/*
 * Gives access control callers helpers over change sequences and card profiles. The Filter methods
 * select changes by entity type, either as a map from key to change kind or as plain key lists for
 * one kind. The byte string helpers pass a profile field's input format and length to shared card
 * converters in 64-bit or BigInteger form, treating a missing field as empty. Length finds how far
 * the undeleted fields of a profile extend.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Numerics;
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Driver.Core;
using Solrovia.Unison.Model;
using Solrovia.Unison.Model.Extensions;
using Solrovia.Unison.Model.Extensions.BigInt;

namespace Solrovia.Unison.Driver.AccessControl
{
    /// <summary>
    /// Documented in Solrovia.Unison.Driver.AccessControl.dll
    /// </summary>
    public static class AccessControlExtensions
    {
        /// <summary>
        /// Documented in Solrovia.Unison.Driver.AccessControl.dll
        /// </summary>
        public static Dictionary<int, AccessControlChangeType> Filter(
            this IEnumerable<AccessControlChange> changeSet, AccessControlEntityType entityType)
        {
            // Grouping by key keeps one entry per entity, the earliest in sequence order, so
            // ToDictionary never meets a duplicate key; for example, pk 5 Added followed by pk 5
            // Removed gives {5: Added}, and the later change is dropped.
            return changeSet
                .Where(change => change.EntityType == entityType)
                .GroupBy(change => change.EntityPk)
                .Select(grp => grp.First())
                .ToDictionary(change => change.EntityPk, change => change.ChangeType);
        }

        /// <summary>
        /// Documented in Solrovia.Unison.Driver.AccessControl.dll
        /// </summary>
        public static List<int> FilterAdded(this IEnumerable<AccessControlChange> changeSet, AccessControlEntityType entityType)
        {
            // Unlike Filter, nothing is grouped here: a key added twice appears twice, and an
            // empty sequence gives an empty list.
            return changeSet
                .Where(change => change.EntityType == entityType
                                 && change.ChangeType == AccessControlChangeType.Added)
                .Select(acc => acc.EntityPk)
                .ToList();
        }

        /// <summary>
        /// Documented in Solrovia.Unison.Driver.AccessControl.dll
        /// </summary>
        public static List<int> FilterModified(this IEnumerable<AccessControlChange> changeSet, AccessControlEntityType entityType)
        {
            // Same shape as FilterAdded, keeping only Modified changes of the given type.
            return changeSet
                .Where(change => change.EntityType == entityType
                                 && change.ChangeType == AccessControlChangeType.Modified)
                .Select(acc => acc.EntityPk)
                .ToList();
        }

        /// <summary>
        /// Documented in Solrovia.Unison.Driver.AccessControl.dll
        /// </summary>
        public static List<int> FilterRemoved(this IEnumerable<AccessControlChange> changeSet, AccessControlEntityType entityType)
        {
            // Same shape again for Removed changes; a key removed and later re-added shows up both
            // here and in FilterAdded.
            return changeSet
                .Where(change => change.EntityType == entityType
                                 && change.ChangeType == AccessControlChangeType.Removed)
                .Select(acc => acc.EntityPk)
                .ToList();
        }

        /// <summary>
        /// Documented in Solrovia.Unison.Driver.AccessControl.dll
        /// </summary>
        public static string ToByteString(this CardProfileField field, ulong? number)
        {
            // A missing field yields an empty string instead of an exception.
            if (field == null) return string.Empty;

            // The field's input format is cast to the abstractions enum by its underlying value,
            // and the field length is passed on to the converter.
            return CardExtensions.ToByteString((Abstractions.Enums.CardProfileFieldInputFormat)field.InputFormat, field.FieldLength, number);
        }

        /// <summary>
        /// Documented in Solrovia.Unison.Driver.AccessControl.dll
        /// </summary>
        public static string ToByteStringBigInteger(this CardProfileField field, BigInteger? number)
        {
            // BigInteger counterpart of ToByteString, for numbers that may not fit in 64 bits.
            if (field == null) return string.Empty;

            return CardExtensionsBigInteger.ToByteString((Abstractions.Enums.CardProfileFieldInputFormat)field.InputFormat, field.FieldLength, number);
        }

        /// <summary>
        /// Documented in Solrovia.Unison.Driver.AccessControl.dll
        /// </summary>
        public static ulong? FromByteString(this CardProfileField field, string fieldDetails)
        { 
            // A missing field gives null rather than an exception.
            if (field == null) return null;

            return CardExtensions.FromByteString((Abstractions.Enums.CardProfileFieldInputFormat)field.InputFormat, fieldDetails);
        }

        /// <summary>
        /// Documented in Solrovia.Unison.Driver.AccessControl.dll
        /// </summary>
        public static BigInteger? FromByteStringBigInteger(this CardProfileField field, string fieldDetails)
        {
            // Mirrors FromByteString but returns a BigInteger for wider values.
            if (field == null) return null;

            return CardExtensionsBigInteger.FromByteString((Abstractions.Enums.CardProfileFieldInputFormat)field.InputFormat, fieldDetails);
        }

        /// <summary>
        /// Documented in Solrovia.Unison.Driver.AccessControl.dll
        /// </summary>
        public static int Length(this CardProfile selfProfile)
        {
            // ignore any deleted fields
            if(selfProfile.CardProfileFields.Any(c => c.IsDeleted == false))
                return selfProfile.CardProfileFields.Where(c => c.IsDeleted == false).Max(c => c.FieldLength + c.StartPos);
            // Reached when there is no undeleted field; the Any check guards Max, which throws on
            // an empty sequence. Otherwise the result is the largest StartPos + FieldLength, so
            // fields at 0 with length 8 and at 8 with length 16 give 24.
            return 0;
        }
    }
}
