/*
 * Decides whether a calculated card profile field depends on another field by testing bits in the
 * calculated field's FieldData, which acts as a bit mask over card bit positions.
 * IsCalculatedField gates the check, and both branches find a position's bit with the same formula
 * from the owning profile's Length().
 */
using System;
using System.Linq;
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Model.Entities;

namespace Solrovia.Unison.Model.Extensions
{
    public static class CardProfileFieldExtensions
    {
        public static bool IsDependantOn(this CardProfileField self, CardProfileField pDependancyField)
        {
            // A null field is rejected with InvalidDataException; the dependency field must also
            // be non-null, because it is read without a check.
            if (self == null)
            {
                throw new System.IO.InvalidDataException();
            }

            if (!self.IsCalculatedField())
            {
                return false;
            }

            // For a dependency that is not calculated, any set mask bit in its range counts; the
            // loop stops at the end of the range or of the mask, whichever comes first.
            if (!pDependancyField.IsCalculatedField()
                && self.FieldData != null)
            {
                if (self.FieldData.Length * 8 <= pDependancyField.StartPos)
                {
                    return false;
                }

                for (var i = pDependancyField.StartPos; i < pDependancyField.StartPos + pDependancyField.FieldLength && i < self.FieldData.Length * 8; ++i)
                {
                    // Picks the bit within byte i / 8; when Length() is a multiple of 8, this is
                    // bit 7 - i % 8, most significant first. With Length() 16 and i = 3, (16 - 3 -
                    // 1) % 8 = 4, giving mask 0x10.
                    var bits =
                        (byte)
                        (Math.Pow(
                            2,
                            (self.CardProfile.Length() - i - 1) % 8));

                    var fieldData = self.FieldData.ToArray();
                    if ((fieldData[i / 8] & bits) > 0)
                    {
                        return true;
                    }
                }

                return false;
            }
            
            // A calculated dependency, or a field with no mask, is judged by the single bit at the
            // dependency's start position.
            if (self.FieldData != null
                && self.FieldData.Length * 8 <= pDependancyField.StartPos)
            {
                return false;
            }

            var bits2 =
                (byte)
                (Math.Pow(
                    2,
                    (self.CardProfile.Length() - pDependancyField.StartPos - 1) % 8));

       // When the field's own start byte lies past the end of its mask, the dependency is assumed;
       // with no mask at all the result below is false.
       if (self.FieldData != null
                && self.StartPos / 8 >= self.FieldData.Length)
            {
                return true;
            }

            return
                self.FieldData != null
                && (self.FieldData.ToArray()[pDependancyField.StartPos / 8] & bits2) > 0;
        }

        public static bool IsCalculatedField(this CardProfileField cardProfileField)
        {
            return cardProfileField.FieldType == (int)CardProfileFieldType.Calculated4
                   || cardProfileField.FieldType == (int)CardProfileFieldType.Calculated8;
        }
    }
}
