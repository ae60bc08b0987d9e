/*
 * Static facade that forwards card-data work to CardDataLogic. It covers padding, compiling field
 * values into a card's binary data, extracting fields back out, and helpers for CRC dependencies,
 * hex and bit conversion. Overloads that take only a card or a profile build the field list as
 * CardProfileFields.Recent() before forwarding. Overloads that take a list use the caller's fields
 * as given.
 */
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Abstractions.Interfaces;
using Solrovia.Unison.Common.Logic;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

namespace WELNETEC.DataAccessLayer
{
    public class CardTools
    {
        #region PadCardData

        public static List<byte> PadCardData(byte[] arData)
        {
            return CardDataLogic.PadCardData(arData);
        }

        #endregion


        #region Compile

        public static void CompileFieldsToBinaryData(Card card)
        {
            // Uses the card's own CardProfile, which must be non-null.
            CompileFieldsToBinaryData(card, card.CardProfile);
        }

        public static void CompileFieldsToBinaryData(Card card, CardProfile profile)
        {
            CompileFieldsToBinaryData(card, profile, profile.CardProfileFields.Recent().ToList());
        }

        private static void CompileFieldsToBinaryData(Card card, CardProfile profile, List<CardProfileField> fields)
        {
            CardDataLogic.CompileFieldsToBinaryData(card, fields);
        }

        public static byte[] CompileCardData(string cardNumber, string systemNumber, string versionNumber, string miscNumber, CardProfile profile, List<CardProfileField> fields)
        {
            return CardDataLogic.CompileCardData(cardNumber, systemNumber, versionNumber, miscNumber, fields);
        }

        public static byte[] CreateBinaryData(string strValue, CardProfileField pField)
        {
            return CardDataLogic.CreateBinaryData(strValue, pField);
        }

        public static byte[] CreateMaskedBinaryData(string value, CardProfileField field)
        {
            return CardDataLogic.CreateMaskedBinaryData(value, field);
        }

        public static byte[] MaskLength(int fieldLength, byte[] fieldData)
        {
            return CardDataLogic.MaskLength(fieldLength, fieldData);
        }

        #endregion


        #region Extract

        public static void ExtractFieldsFromBinaryData(Card pCard, CardProfile pCardProfile)
        {
            // Extracts with the profile's Recent() fields, the same selection the profile-only
            // compile overload uses.
            CardDataLogic.ExtractFieldsFromBinaryData(pCard, pCardProfile.CardProfileFields.Recent());
        }

        /// <summary>
        /// The given list is used as is; pCardProfile is not consulted.
        /// </summary>
        public static void ExtractFieldsFromBinaryData(Card pCard, CardProfile pCardProfile, List<CardProfileField> pFields)
        {
            CardDataLogic.ExtractFieldsFromBinaryData(pCard, pFields);
        }

        public static string ExtractFieldDataFromField(CardProfileField profileField, byte[] binData)
            => CardDataLogic.ExtractFieldDataFromField(profileField, binData);

        #endregion


        #region Misc Functions

        public static List<CardProfileField> GetCRCDependencies(CardProfileField pField, List<CardProfileField> pUnsortedList, params CardProfileField[] pVecIgnoredFields)
        {
            // The field's own profile supplies the length, and the ignored fields become a set,
            // which is empty when none are passed. The result is cast back to CardProfileField,
            // which throws InvalidCastException if any returned item is a different
            // ICardProfileField type.
            return CardDataLogic.GetCRCDependencies(pField, pUnsortedList, pField.CardProfile.Length, Enumerable.ToHashSet<ICardProfileField>(pVecIgnoredFields)).Cast<CardProfileField>().ToList();
        }

        public static BigInteger GetMaxDecimal(int iLength)
        {
            return CardDataLogic.GetMaxDecimal(iLength);
        }

        public static byte[] HexToBytes(string strHex, int iBitLength)
        {
            return CardDataLogic.HexToBytes(strHex, iBitLength);
        }

        public static bool[] BytesToBools(byte[] arBytes, int iLength)
        {
            return CardDataLogic.BytesToBools(arBytes, iLength);
        }

        #endregion
    }
}
