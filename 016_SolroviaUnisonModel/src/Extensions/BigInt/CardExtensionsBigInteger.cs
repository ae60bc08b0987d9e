using System;
using System.Globalization;
using System.Linq;
using System.Numerics;
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Model.Entities;
using static Solrovia.Unison.Model.Extensions.CardExtensions;

namespace Solrovia.Unison.Model.Extensions.BigInt 
{
    public static class CardExtensionsBigInteger
    {
        public static Card CreateCard(
            this CardProfile cardProfile,
            BigInteger? cardNumber,
            BigInteger? systemNumber,
            BigInteger? versionNumber,
            BigInteger? miscNumber)
        {
            // A null profile yields a null card rather than an exception.
            if (cardProfile == null)
            {
                return null;
            }

            // Only fields not marked deleted count, and the first match of each type wins; a
            // missing field stays null, and GetFieldValue then gives an empty string.
            var cardField = cardProfile.CardProfileFields.FirstOrDefault(f => !f.IsDeleted && f.FieldType == (int)CardProfileFieldType.CardNumber);
            var systemField = cardProfile.CardProfileFields.FirstOrDefault(f => !f.IsDeleted && f.FieldType == (int)CardProfileFieldType.SystemNumber);
            var versionField = cardProfile.CardProfileFields.FirstOrDefault(f => !f.IsDeleted && f.FieldType == (int)CardProfileFieldType.VersionNumber);
            var miscField = cardProfile.CardProfileFields.FirstOrDefault(f => !f.IsDeleted && f.FieldType == (int)CardProfileFieldType.Misc);

            var cardNumberString = cardField.GetFieldValue(cardNumber);
            var systemNumberString = systemField.GetFieldValue(systemNumber);
            var versionNumberString = versionField.GetFieldValue(versionNumber);
            var miscNumberString = miscField.GetFieldValue(miscNumber);

            var card = new Card
            {
                CardProfileFk = cardProfile.Pk,
                CardNumber = cardNumberString,
                SystemNumber = systemNumberString,
                VersionNumber = versionNumberString,
                MiscNumber = miscNumberString,
                XmlData = string.Empty
            };

            // These three steps run in this order and may change the number fields; the checks
            // below compare the results against the text built above.
            card.CompileFieldsToBinaryData(cardProfile);
            card.DeCompileCard(cardProfile);
            card.CompileName(cardProfile);

            // Only values passed in are checked; text taken from a field's stored data for a null
            // argument is not compared.
            if (cardNumber != null && card.CardNumber != cardNumberString)
            {
                throw new OutOfRangeCardProfileFieldException(CardProfileFieldType.CardNumber, 0, cardNumberString);
            }

            if (systemNumber != null && card.SystemNumber != systemNumberString)
            {
                throw new OutOfRangeCardProfileFieldException(CardProfileFieldType.SystemNumber, 0, systemNumberString);
            }

            if (versionNumber != null && card.VersionNumber != versionNumberString)
            {
                throw new OutOfRangeCardProfileFieldException(CardProfileFieldType.VersionNumber, 0, versionNumberString);
            }

            if (miscNumber != null && card.MiscNumber != miscNumberString)
            {
                throw new OutOfRangeCardProfileFieldException(CardProfileFieldType.Misc, 0, miscNumberString);
            }

            return card;
        }

        /// <summary>
        /// Uses the explicit value first, formatted and padded to the field's length, then the
        /// field's stored FieldData through ExtractFieldDataFromField, then an empty string. A null
        /// field also gives an empty string, which works because extension methods may be called on
        /// null.
        /// </summary>
        private static string GetFieldValue(this CardProfileField field, BigInteger? fieldValue)
        {
            if (field == null)
            {
                return string.Empty;
            }

            if (fieldValue.HasValue)
            {
                return ((CardProfileFieldInputFormat)field.InputFormat).ToByteString(field.FieldLength, fieldValue);
            }

            if (field.FieldData != null)
            {
                return ExtractFieldDataFromField(field, field.FieldData);
            }

            return string.Empty;
        }

        public static string ToByteString(this CardProfileFieldInputFormat? fieldInputFormat, BigInteger? number)
        {
            if (fieldInputFormat == null)
            {
                return string.Empty;
            }

            return fieldInputFormat.Value.ToByteString(number);
        }

        /// <summary>
        /// Pads the unpadded text from the overload below to a width set by the field length.
        /// </summary>
        public static string ToByteString(this CardProfileFieldInputFormat fieldFormat, int fieldLength, BigInteger? number)
        { 
            var byteString = fieldFormat.ToByteString(number);

            switch (fieldFormat)
            {
                case CardProfileFieldInputFormat.Decimal:
                    // The width is the digit count of the value GetMaxDecimal returns for the
                    // length; if that value were 255, 7 would become "007".
                    var bigMaxDecimal = CardExtensions.GetMaxDecimal(fieldLength);
                    return byteString.PadLeft(bigMaxDecimal.ToString().Length, '0');
                case CardProfileFieldInputFormat.Hex:
                case CardProfileFieldInputFormat.Binary:
                    // The width is the bit length divided by four, rounded up: a 10-bit field
                    // gives 10 / 4 = 2 plus 1 for the remainder, so "A" becomes "00A". Longer text
                    // is not cut, and an unlisted format falls through to an empty string.
                    return byteString.PadLeft(fieldLength / 4 + (fieldLength % 4 != 0 ? 1 : 0), '0');
            }

            return string.Empty;
        }
        
        public static string ToByteString(this CardProfileFieldInputFormat fieldInputFormat, BigInteger? number)
        {
            if (number == null)
            {
                return string.Empty;
            }

            switch (fieldInputFormat)
            {
                // Decimal here and Binary below both write the plain decimal digits of the value.
                case CardProfileFieldInputFormat.Decimal:
                    return number.Value.ToString(CultureInfo.InvariantCulture);
                case CardProfileFieldInputFormat.Hex:
                    // "X2" writes at least two uppercase hex digits, e.g. 10 becomes "0A"; the extra
                    // sign digit BigInteger adds for a top digit of 8 or above is dropped.
                    var hexString = number.Value.ToString("X2", CultureInfo.InvariantCulture);
                    // Only the first character is dropped, and only when the text is longer than
                    // two characters: 2048 gives "0800" and becomes "800", while 10 stays "0A".
                    return hexString.Length > 2 && hexString[0] == '0' ? hexString.Substring(1) : hexString;
                case CardProfileFieldInputFormat.Binary:
                    return number.Value.ToString(CultureInfo.InvariantCulture);
                default:
                    return string.Empty;
            }
        }

        public static BigInteger? FromByteString(this CardProfileFieldInputFormat fieldInputFormat, string fieldDetails)
        {
            // Null, empty or blank text means no value, so null comes back instead of a parse
            // error; other text that is not a number makes BigInteger.Parse throw FormatException.
            if (string.IsNullOrWhiteSpace(fieldDetails))
            {
                return null;
            }

            switch (fieldInputFormat)
            {
                // Decimal here and Binary below both read the text as decimal digits, matching how
                // ToByteString writes them; leading pad zeros parse without effect.
                case CardProfileFieldInputFormat.Decimal:
                    return BigInteger.Parse(fieldDetails);
                case CardProfileFieldInputFormat.Hex:
                    // HexNumber parsing treats a leading digit of 8 or above as a sign bit, so a
                    // zero is prepended to keep the value positive.
                    return BigInteger.Parse("0" + fieldDetails.Trim(), NumberStyles.HexNumber);
                case CardProfileFieldInputFormat.Binary:
                    return BigInteger.Parse(fieldDetails);
                default:
                    return null;
            }
        }
    }
}
