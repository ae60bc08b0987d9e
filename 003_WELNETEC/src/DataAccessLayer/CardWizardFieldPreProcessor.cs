/*
 * Prepares card-wizard inputs for display. The constructor picks the first non-deleted profile
 * field of each of four types and parses the matching method-call parameters as BigInteger.
 * FormatFields then renders each number in its field's input format. The Formatted* properties
 * stay null until FormatFields runs. A missing or unparsable parameter, or a missing field, ends
 * up as an empty formatted string.
 */
using WELNETEC.Devices.Reserved;
using Solrovia.Unison.Abstractions.Enums;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Numerics;

namespace WELNETEC.DataAccessLayer
{
    public class CardWizardFieldPreProcessor
    {
        private readonly CardProfileField _cardNumberField;
        private readonly CardProfileField _systemNumberField;
        private readonly CardProfileField _versionNumberField;
        private readonly CardProfileField _miscNumberField;

        /// <summary>
        /// Null when no parameter has the matching DescID or its text does not parse as an integer.
        /// </summary>
        public BigInteger? CardNumber { get; private set; }
        public BigInteger? SystemNumber { get; private set; }
        public BigInteger? VersionNumber { get; private set; }
        public BigInteger? MiscNumber { get; private set; }

        public string FormattedCardNumber { get; private set; }
        public string FormattedSystemNumber { get; private set; }
        public string FormattedVersionNumber { get; private set; }
        public string FormattedMiscNumber { get; private set; }

        public CardWizardFieldPreProcessor(List<MethodCallParam> methodParams, List<CardProfileField> cardFields)
        {
            _cardNumberField = GetField(cardFields, CardProfileFieldType.CardNumber);
            _systemNumberField = GetField(cardFields, CardProfileFieldType.SystemNumber);
            _versionNumberField = GetField(cardFields, CardProfileFieldType.VersionNumber);
            _miscNumberField = GetField(cardFields, CardProfileFieldType.Misc);

            CardNumber = GetNumber(methodParams, CardWizardParam.CardNumber);
            SystemNumber = GetNumber(methodParams, CardWizardParam.SystemNumber);
            VersionNumber = GetNumber(methodParams, CardWizardParam.VersionNumber);
            MiscNumber = GetNumber(methodParams, CardWizardParam.MiscNumber);
        }

        public void FormatFields()
        {
            FormattedCardNumber = Format(CardNumber, _cardNumberField);
            FormattedSystemNumber = Format(SystemNumber, _systemNumberField);
            FormattedVersionNumber = Format(VersionNumber, _versionNumberField);
            FormattedMiscNumber = Format(MiscNumber, _miscNumberField);
        }

        private CardProfileField GetField(List<CardProfileField> cardFields, CardProfileFieldType type)
        {
            // Deleted fields are skipped; when several live fields share a type, list order
            // decides which one is used.
            return cardFields.FirstOrDefault(f => f.FieldType == type && !f.IsDeleted);
        }

        private BigInteger? GetNumber(List<MethodCallParam> methodParams, CardWizardParam type)
        {
            // Matches the DescID of the parameter's description against the CardWizardParam value
            // as an int; only the first match counts.
            var methodParameter = methodParams.FirstOrDefault(p => p.MethodParamDesc.DescID == (int)type);
            if (methodParameter == null)
            {
                return null;
            }

            BigInteger decValue;
            // TryParse with the default integer style accepts surrounding whitespace and a leading
            // sign, so negative text parses too.
            if (!BigInteger.TryParse(methodParameter.Value, out decValue))
            {
                return null;
            }

            return decValue;
        }

        private string Format(BigInteger? number, CardProfileField field)
        {
            if (!number.HasValue || field == null)
            {
                return string.Empty;
            }

            switch (field.InputFormat)
            {
                case CardProfileFieldInputFormat.Decimal:
                    return number.Value.ToString(CultureInfo.InvariantCulture);
                case CardProfileFieldInputFormat.Hex:
                    // BigInteger hex output can carry a leading 0 as a sign digit: 255 gives
                    // "0FF", which TrimStart reduces to "FF". Zero is special-cased because
                    // trimming "0" would leave an empty string.
                    return number.Value == 0 ? number.Value.ToString("X", CultureInfo.InvariantCulture) : number.Value.ToString("X", CultureInfo.InvariantCulture).TrimStart(new char[] { '0' });
                case CardProfileFieldInputFormat.UCodeNumber:
                    // UCodeNumber is rendered the same way as Decimal.
                    return number.Value.ToString(CultureInfo.InvariantCulture);
                default:
                    // Any other input format yields an empty string.
                    return string.Empty;
            }
        }
    }
}
