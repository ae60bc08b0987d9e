/*
 * Checks how CardExtensions.CreateCard turns system and card numbers into a card, using a 26-bit
 * Wiegand-style profile: an 8-bit system number at bit 1 followed by a card number at bit 9.
 */
using System;
using System.Linq;
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Model.Extensions;
using Xunit;

namespace Tests.Model
{
    public class CardExtensionsTests
    {
        /// <summary>
        /// Both fields use the same input format, and each field points back to its profile.
        /// </summary>
        private static CardProfile Wiegand26(CardProfileFieldInputFormat format)
        {
            var profile = new CardProfile { Pk = 7, Name = "W26" };
            profile.CardProfileFields.Add(new CardProfileField { FieldType = (int)CardProfileFieldType.SystemNumber, StartPos = 1, FieldLength = 8, InputFormat = (int)format, CardProfile = profile });
            profile.CardProfileFields.Add(new CardProfileField { FieldType = (int)CardProfileFieldType.CardNumber, StartPos = 9, FieldLength = 16, InputFormat = (int)format, CardProfile = profile });
            return profile;
        }

        [Fact]
        public void CreateCardCompilesTheNumbersIntoBinaryDataAndName()
        {
            // 12 is 0x0C in 8 bits and 1234 is 0x04D2 in 16 bits, so the packed value 0x0C04D2
            // fills the last three bytes. The decimal texts are padded to the widest value of each
            // field: 3 digits for 8 bits (up to 255) and 5 for 16 bits (up to 65535).
            var card = Wiegand26(CardProfileFieldInputFormat.Decimal).CreateCard(1234UL, 12UL, null, null);

            Assert.Equal(7, card.CardProfileFk);
            Assert.Equal("01234", card.CardNumber);
            Assert.Equal("012", card.SystemNumber);
            Assert.Equal("012, 01234, W26", card.Name);
            Assert.Equal("0C-04-D2", BitConverter.ToString(card.BinaryCardData, card.BinaryCardData.Length - 3));
        }

        [Fact]
        public void CreateCardIgnoresADeletedParityField()
        {
            var profile = Wiegand26(CardProfileFieldInputFormat.Decimal);
            // A parity field is added but marked deleted. The expected bytes match the profile
            // without it.
            profile.CardProfileFields.Add(new CardProfileField { FieldType = (int)CardProfileFieldType.OddParity, StartPos = 30, FieldLength = 1, FieldData = new byte[] { 0x01 }, IsDeleted = true, CardProfile = profile });

            var card = profile.CreateCard(1234UL, 12UL, null, null);

            Assert.Equal("0C-04-D2", BitConverter.ToString(card.BinaryCardData, card.BinaryCardData.Length - 3));
        }

        [Fact]
        public void CreateCardPlacesAHexFieldWhoseLengthIsNotAMultipleOfFour()
        {
            var profile = Wiegand26(CardProfileFieldInputFormat.Hex);
            // Widening the card number to 18 bits puts the system number at 0x0C << 18 = 0x300000.
            // With 0x1BCD added that gives 0x301BCD, and the hex text has ceil(18/4) = 5 digits,
            // so "01BCD".
            profile.CardProfileFields.Single(f => f.FieldType == (int)CardProfileFieldType.CardNumber).FieldLength = 18;

            var card = profile.CreateCard(0x1BCDUL, 0x0CUL, null, null);

            Assert.Equal("01BCD", card.CardNumber);
            Assert.Equal("30-1B-CD", BitConverter.ToString(card.BinaryCardData, card.BinaryCardData.Length - 3));
        }
    }
}
