using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Abstractions.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace Solrovia.Unison.Common.Logic
{
    /// <summary>
    /// Static functions for the CardProfile.
    /// Standalone Single Responsibility
    /// </summary>
    public static class CardProfileLogic
    {
        /// <summary>
        /// Upper bound in bits, compared against the end bit of the furthest field, not against the
        /// sum of field lengths.
        /// </summary>
        public const int MaxProfileLength = 128;

        /// <summary>
        /// Simple validation on the Profile to ensure it can be used in the system, including:
        ///   Profile has <= 128 bits
        ///   No CardNumber fields overlap each other
        ///   No Checkcard overlap
        ///   No circular dependencies in Checkcard fields
        ///   All static fields have field length data.
        /// </summary>
        public static bool Validate(ICardProfile profile, IEnumerable<ICardProfileField> allProfileFields, out string validationMessage)
        {
            // The success text stays unless a check below fails and replaces it.
            validationMessage = "CardProfile Validated!";
            //  Check CardProfile length does not exceed the max bit count
            //
            var profileFields = allProfileFields.Where(f => !f.IsDeleted).ToList();
            // Also needed because Max and First below throw on an empty sequence; a profile whose
            // fields are all deleted counts as valid.
            if (!profileFields.Any())
            {
                return true;
            }

            // Length runs to the furthest field end, so gaps count. A field at 120 with length 8
            // ends at 128 and passes; at 121 it would give 129 and fail.
            var profileLength = profileFields.Max(f => f.StartPos + f.FieldLength);
            if (profileLength > MaxProfileLength)
            {
                validationMessage = $"CardProfileValidation for '{profile.Name}' failed! Profile length {profileLength} bits exceeds maximum length of {MaxProfileLength} bits.";
                return false;
            }

            //  Create a dependency tree for all field types that have a relationship with other fields - Checksums and CardNumber
            //
            var dependencyFields = profileFields.Where(c => c.FieldType == CardProfileFieldType.Checkcard || c.FieldType == CardProfileFieldType.CardNumber).OrderBy(c => c.StartPos).ToList();
            // Each Checkcard or CardNumber field maps to the fields returned by
            // CardDataLogic.GetCRCDependencies for it. Each call gets a fresh visited set.
            var dependencyTree = new Dictionary<ICardProfileField, List<ICardProfileField>>();
            foreach (var field in dependencyFields)
            {
                //  CardNumber and Checksum field cannot overlap
                //
                dependencyTree.Add(field, CardDataLogic.GetCRCDependencies(field, dependencyFields, profileLength, new HashSet<ICardProfileField>()).ToList());
            }

            //  Loop the dependency tree, removing any dependency that has a circular reference/dependency
            //
            foreach (var treePair in dependencyTree.OrderBy(c => c.Value.Count))
            {
                // The order is fixed when the loop starts, because OrderBy sorts once on first
                // enumeration. Removals made later do not re-sort it. A field that still has a
                // dependency when reached is reported as depending on another field. Only the
                // lists are changed, not the dictionary, so enumerating it stays valid.
                if (treePair.Value.Any())
                {
                    validationMessage = $"CardProfileValidation for '{profile.Name}' failed! Fields at start position {treePair.Key.StartPos} and {treePair.Value.First().StartPos} depends on each other.";
                    return false;
                }

                //  Remove the fields from all other checksum dependencies
                //
                foreach (var otherTreePair in dependencyTree.Where(c => c.Value.Contains(treePair.Key)))
                {
                    //  Checkcard field is dependent upon this field - remove the field from the checkcard.
                    //
                    otherTreePair.Value.Remove(treePair.Key);
                }
            }

            //  Check all field data matches field length
            //  Check for field overlaps
            //  Get the first field in the profile
            //
            var pPrevField = profileFields.OrderBy(c => c.StartPos).First();
            // The first field is excluded by reference. The rest are walked by start position, and
            // each is compared only with its predecessor.
            foreach (var field in profileFields.Where(c => c != pPrevField && !c.IsDeleted).OrderBy(c => c.StartPos))
            {
                // End positions are exclusive. A field 0 to 8 followed by one starting at 8 is
                // adjacent, not overlapping; two fields with the same start overlap when the first
                // has a nonzero length.
                if (pPrevField.StartPos + pPrevField.FieldLength > field.StartPos)
                {
                    validationMessage = $"CardProfileValidation for '{profile.Name}' failed! Field {field.FieldType} and {pPrevField.FieldType} overlap! Range {field.StartPos}-{field.StartPos + field.FieldLength} overlaps {pPrevField.StartPos}-{pPrevField.StartPos + pPrevField.FieldLength}.";
                    return false;
                }

                pPrevField = field;
            }

            foreach (var field in profileFields.OrderBy(c => c.StartPos))
            {
                // The null check must come first, so the length check below never dereferences
                // null data.
                if (field.FieldType == CardProfileFieldType.Static && field.FieldData == null)
                {
                    validationMessage = $"CardProfileValidation for '{profile.Name}' failed! Static field at start position {field.StartPos} has no data";
                    return false;
                }

                // Required bytes equal the field length in bits divided by 8, rounded up. For
                // example, 12 bits needs 2 bytes and 16 bits needs 2. Longer data is accepted.
                if (field.FieldType == CardProfileFieldType.Static && field.FieldData.Length < (field.FieldLength / 8) + (field.FieldLength % 8 != 0 ? 1 : 0))
                {
                    validationMessage = $"CardProfileValidation for '{profile.Name}' failed! Static Field at start position {field.StartPos} is to small for fieldLength {field.FieldLength}";
                    return false;
                }
            }

            return true;
        }
    }
}
