/*
 * Converts between a card's number strings and a packed binary card image laid out by a list of
 * profile fields, and builds a display name from the same fields. CompileCardData builds the image
 * as a bit array indexed by profile position, first bit most significant. It writes the value
 * fields and static fields first, then fills single parity bits in an order where each one is
 * computed after the parity bits its mask covers. ExtractFieldsFromBinaryData reads the strings
 * back out and then recompiles them to check that the round trip gives the same bytes. The
 * remaining public helpers convert between decimal, BCD and hex strings, byte arrays and bit
 * arrays.
 */
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Abstractions.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

namespace Solrovia.Unison.Common.Logic
{
    public class CardDataLogic
    {
        /// <summary>
        /// Used as bits per byte almost everywhere, but PadCardData uses it as a byte count, so
        /// card images grow in multiples of eight bytes.
        /// </summary>
        private const int DATA_BLOCK_LENGTH = 8;

        /// <summary>
        /// Joins the four number values in field StartPos order, each followed by ", ", then the
        /// profile name, for example "1234, 5, Main". Static and parity fields add nothing, and a
        /// number appears once for each field of its type.
        /// </summary>
        public static string CompileCardName(ICard card, ICardProfile profile, IEnumerable<ICardProfileField> fields)
        {
            var result = new System.Text.StringBuilder();

            foreach (var field in fields.OrderBy(c => c.StartPos))
            {
                switch (field.FieldType)
                {
                    case CardProfileFieldType.SystemNumber:
                        result.AppendFormat("{0}, ", card.SystemNumber);
                        break;
                    case CardProfileFieldType.CardNumber:
                        result.AppendFormat("{0}, ", card.CardNumber);
                        break;
                    case CardProfileFieldType.VersionNumber:
                        result.AppendFormat("{0}, ", card.VersionNumber);
                        break;
                    case CardProfileFieldType.Misc:
                        result.AppendFormat("{0}, ", card.MiscNumber);
                        break;
                }
            }
            result.Append(profile.Name);

            return result.ToString();
        }

        /// <summary>
        /// if the data consists of less then 8 bytes the rest is padded to the left to create 8 bytes blocks.
        /// </summary>
        /// <param name="data"></param>
        /// <returns>card data padded to byte</returns>
        public static List<byte> PadCardData(byte[] data)
        {
            // Zero bytes are inserted at the front, so existing bytes keep their position counted
            // from the end. For example, 3 bytes become 8 and 9 become 16, while an empty array
            // stays empty.
            var result = new List<byte>(data);

            while (result.Count % DATA_BLOCK_LENGTH > 0)
                result.Insert(0, 0x00);

            return result;
        }

        public static void CompileFieldsToBinaryData(ICard card, IEnumerable<ICardProfileField> fields)
        {
            card.BinaryCardData = CompileCardData(card.CardNumber, card.SystemNumber, card.VersionNumber, card.MiscNumber, fields);
        }

        /// <summary>
        /// Field values must already be strings in each field's input format. The result is the
        /// packed image, with the first profile bit at the high end, left-padded with zero bytes to
        /// a multiple of eight bytes.
        /// </summary>
        public static byte[] CompileCardData(string cardNumber, string systemNumber, string versionNumber, string miscNumber, IEnumerable<ICardProfileField> fields)
        {
            fields = fields.ToList();
            // Profile width in bits is the furthest end of any field. Enumerable.Max throws on an
            // empty field list.
            int profileLength = fields.Max(c => c.FieldLength + c.StartPos);
            bool[] data = new bool[profileLength];

            var sortedFields = fields.OrderBy(field => field.StartPos).ToList();
            foreach (var field in sortedFields)
            {
                switch (field.FieldType)
                {
                    case CardProfileFieldType.CardNumber:
                        // For a 12-bit field, CreateBinaryData gives 2 bytes (16 bits) and
                        // GetBitsToSkip gives 4, so exactly 12 bits land at StartPos. Fields are
                        // written in StartPos order, so a later overlapping field overwrites an
                        // earlier one.
                        data = ReplaceBoolArrays(data, BytesToBools(CreateBinaryData(cardNumber, field), GetBitsToSkip(field)), field.StartPos);
                        break;
                    case CardProfileFieldType.SystemNumber:
                        data = ReplaceBoolArrays(data, BytesToBools(CreateBinaryData(systemNumber, field), GetBitsToSkip(field)), field.StartPos);
                        break;
                    case CardProfileFieldType.VersionNumber:
                        data = ReplaceBoolArrays(data, BytesToBools(CreateBinaryData(versionNumber, field), GetBitsToSkip(field)), field.StartPos);
                        break;
                    case CardProfileFieldType.Misc:
                        data = ReplaceBoolArrays(data, BytesToBools(CreateBinaryData(miscNumber, field), GetBitsToSkip(field)), field.StartPos);
                        break;
                    case CardProfileFieldType.Static:
                        // Static fields take their bytes as given, right-aligned in whole bytes,
                        // and drop the same leading bits as the other value fields.
                        data = ReplaceBoolArrays(data, BytesToBools(field.FieldData.ToArray(), GetBitsToSkip(field)), field.StartPos);
                        break;
                }
            }

            Dictionary<ICardProfileField, List<ICardProfileField>> crcFieldDependencies = new Dictionary<ICardProfileField, List<ICardProfileField>>();

            // Only parity fields are passed to GetCRCDependencies here, so dependencies are
            // resolved among parity fields alone.
            sortedFields = fields.Where(c => c.FieldType == CardProfileFieldType.OddParity || c.FieldType == CardProfileFieldType.EvenParity).OrderBy(field => field.StartPos).ToList();
            foreach (var field in sortedFields)
            {
                // A parity mask may be at most as many bytes as the image. For example, 26 profile
                // bits round up to 4 bytes, so a 5-byte mask throws.
                if (field.FieldData.Length > (data.Length % DATA_BLOCK_LENGTH == 0 ? data.Length / DATA_BLOCK_LENGTH : (data.Length / DATA_BLOCK_LENGTH) + 1))
                    throw new InvalidOperationException("Error in card profile, parity field mask longer then carddata.");

                // Each parity field gets a new ignore set, so its list holds its own transitive
                // dependencies. It contains the field itself if the field's mask reaches its own
                // bit or it sits in a cycle.
                crcFieldDependencies.Add(field, GetCRCDependencies(field, sortedFields, profileLength, new HashSet<ICardProfileField>()).ToList());
            }

            foreach (var pair in crcFieldDependencies.OrderBy(c => c.Value.Count))
            {
                if (pair.Value.Count > 0)
                {
                    var description = string.Join(",", pair.Value.Select(dep => string.Format("pos {0}", dep.StartPos)));
                    var description2 = string.Format("{0} {1}", pair.Value.Count, description);
                }
            }

            // The order by dependency count is fixed when the loop starts. A field with no
            // dependencies goes first, and removing it from the other lists empties theirs in
            // turn. For a chain where A depends on B and B on C, the counts are 2, 1 and 0, so the
            // order is C, B, A. A cycle or self-reference never reaches zero and throws.
            foreach (var pair in crcFieldDependencies.OrderBy(keyValuePair => keyValuePair.Value.Count))
            {
                if (pair.Value.Count != 0)
                    throw new InvalidOperationException("InvalidCardProfile!, CRC Bits Evalualtions depends on eachother");

                switch (pair.Key.FieldType)
                {
                    case CardProfileFieldType.OddParity:
                        // The image is repacked for each parity field, so a mask sees parity bits
                        // already written earlier in this loop.
                        data[pair.Key.StartPos] = EvaluateMaskOdd(BoolsToBytes(data), pair.Key);
                        break;

                    case CardProfileFieldType.EvenParity:
                        data[pair.Key.StartPos] = EvaluateMaskEven(BoolsToBytes(data), pair.Key);
                        break;
                }

                // Removing the evaluated field lets fields that waited on it reach a count of zero
                // before their turn.
                foreach (var field in crcFieldDependencies.Where(c => c.Value.Contains(pair.Key)))
                    field.Value.Remove(pair.Key);
            }

            // BoolsToBytes right-aligns the profile bits in whole bytes before PadCardData adds
            // leading zero bytes.
            return PadCardData(BoolsToBytes(data)).ToArray();
        }

        private static int GetBitsToSkip(ICardProfileField field)
        {
            // This counts the unused leading bits in the first byte of a field's bytes. Length 12
            // gives ((8 - 12) % 8 + 8) % 8 = 4, length 16 gives 0, and length 5 gives 3. The added
            // 8 keeps C#'s negative remainder in range.
            return (((DATA_BLOCK_LENGTH - field.FieldLength) % DATA_BLOCK_LENGTH) + DATA_BLOCK_LENGTH) % DATA_BLOCK_LENGTH;
        }

        public static byte[] CreateBinaryData(string value, ICardProfileField field)
        {
            return CreateBinaryData(value, field.InputFormat, field.FieldLength);
        }

        /// <summary>
        /// Binary means a decimal string here. Any other format returns null, which the bit
        /// conversion in CompileCardData cannot take.
        /// </summary>
        public static byte[] CreateBinaryData(string value, CardProfileFieldInputFormat format, int length)
        {
            switch (format)
            {
                case CardProfileFieldInputFormat.Binary:
                    return DecimalToBytes(value, length);
                case CardProfileFieldInputFormat.BCD:
                    return BCDToBytes(value, length);
                case CardProfileFieldInputFormat.Hex:
                    return HexToBytes(value, length);
            }

            return null;
        }

        public static byte[] CreateMaskedBinaryData(string value, ICardProfileField field)
        {
            return CreateMaskedBinaryData(value, field.InputFormat, field.FieldLength);
        }

        public static byte[] CreateMaskedBinaryData(string value, CardProfileFieldInputFormat format, int length)
        {
            return MaskLength(length, CreateBinaryData(value, format, length));
        }

        /// <summary>
        /// The array is changed in place and returned. For fieldLength 12, the first byte is ANDed
        /// with 2^4 - 1 = 0x0F, clearing the bits above the field, and whole-byte lengths are left
        /// alone.
        /// </summary>
        public static byte[] MaskLength(int fieldLength, byte[] fieldData)
        {
            if (fieldLength % DATA_BLOCK_LENGTH != 0)
                fieldData[0] = (byte)(fieldData[0] & (byte)(Math.Pow(2, fieldLength % DATA_BLOCK_LENGTH) - 1));

            return fieldData;
        }

        /// <summary>
        /// Returns true when the number of set bits covered by the mask is odd. EvaluateMaskEven
        /// returns the opposite.
        /// </summary>
        public static bool EvaluateMaskOdd(byte[] cardData, ICardProfileField cardProfileField)
        {
            if (cardProfileField.FieldData.Length > cardData.Length)
                throw new InvalidOperationException("Faulty parity bitmask detected! mask longer then binary field");

            var andedData = new byte[cardProfileField.FieldData.Length];
            // The mask is aligned with the last bytes of the image, matching the right-aligned
            // layout from BoolsToBytes.
            var startPos = cardData.Length - cardProfileField.FieldData.Length;

            for (int i = 0; i < cardProfileField.FieldData.Length; i++)
            {
                andedData[i] = (byte)(cardProfileField.FieldData.ToArray()[i] & cardData[i + startPos]);
            }

            bool parityBit = false;

            foreach (byte b in andedData)
            {
                // Shifting the byte left after 0x80 wraps it to zero, so the loop tests exactly
                // eight bits.
                for (byte compareByte = 1; compareByte > 0; compareByte <<= 1)
                {
                    if ((b & compareByte) > 0)
                        parityBit = !parityBit;
                }
            }

            return parityBit;
        }

        public static bool EvaluateMaskEven(byte[] cardData, ICardProfileField cardProfileField)
        {
            return !EvaluateMaskOdd(cardData, cardProfileField);
        }

        /// <summary>
        /// Sets the card's number strings from its binary data, then recompiles them and throws if
        /// the result does not match. The number strings are assigned before the check, so they
        /// stay set even when it throws.
        /// </summary>
        public static void ExtractFieldsFromBinaryData(ICard card, IEnumerable<ICardProfileField> allProfileFields)
        {
            var profileFields = allProfileFields.ToList();
            int profileLength = profileFields.Max(c => c.FieldLength + c.StartPos);

            // Profile width rounded up to whole bytes, for example 26 bits to 4 bytes.
            int binaryDataLength = (profileLength / DATA_BLOCK_LENGTH) + (profileLength % DATA_BLOCK_LENGTH != 0 ? 1 : 0);
            byte[] binaryData = new byte[binaryDataLength];

            // Keeps the trailing bytes of the stored data, right-aligned. With a 4-byte profile, 8
            // stored bytes copy from index 4 to index 0, and 2 stored bytes copy to index 2 with
            // two leading zeros. Bytes ahead of that window are never read or compared.
            int sourceStart = card.BinaryCardData.Length >= binaryDataLength ? card.BinaryCardData.Length - binaryDataLength : 0;
            int targetStart = binaryDataLength >= card.BinaryCardData.Length ? binaryDataLength - card.BinaryCardData.Length : 0;
            int length = Math.Min(binaryDataLength, card.BinaryCardData.Length);

            Array.Copy(card.BinaryCardData.ToArray(), sourceStart, binaryData, targetStart, length);

            // Deleted fields are skipped here, but the verifying compile below uses every field.
            foreach (var field in profileFields.Where(c => !c.IsDeleted).OrderBy(c => c.StartPos))
            {
                switch (field.FieldType)
                {
                    case CardProfileFieldType.SystemNumber:
                        card.SystemNumber = ExtractFieldData(field, binaryData, profileLength);
                        break;
                    case CardProfileFieldType.CardNumber:
                        card.CardNumber = ExtractFieldData(field, binaryData, profileLength);
                        break;
                    case CardProfileFieldType.VersionNumber:
                        card.VersionNumber = ExtractFieldData(field, binaryData, profileLength);
                        break;
                    case CardProfileFieldType.Misc:
                        card.MiscNumber = ExtractFieldData(field, binaryData, profileLength);
                        break;
                }
            }

            // The stored data is normalised to a multiple of eight bytes, and that is what gets
            // restored if verification fails.
            card.BinaryCardData = PadCardData(card.BinaryCardData.ToArray()).ToArray();

            var backupCardData = new byte[card.BinaryCardData.Length];
            Array.Copy(card.BinaryCardData.ToArray(), backupCardData, card.BinaryCardData.Length);

            // This replaces card.BinaryCardData with the image rebuilt from the just-extracted
            // strings, including static and parity bits.
            CompileFieldsToBinaryData(card, profileFields);

            // Both sides are padded the same way, so a mismatch comes from differing bits.
            // Examples are bits outside every field, wrong parity, differing static data or set
            // leading padding bits.
            if (!PadCardData(binaryData).SequenceEqual(card.BinaryCardData.ToArray()))
            {
                var dataByte = new byte[backupCardData.Length];
                Array.Copy(backupCardData, dataByte, backupCardData.Length);
                card.BinaryCardData = dataByte;

                throw new InvalidOperationException("Card decompilation verify error.");
            }
        }

        /// <summary>
        /// cardProfileLength must be the profile width used to build data, because fields are
        /// located from the right end of the bytes.
        /// </summary>
        public static string ExtractFieldData(ICardProfileField field, byte[] data, int cardProfileLength)
        {
            if (data.Length * DATA_BLOCK_LENGTH < (field.StartPos + field.FieldLength))
                throw new InvalidOperationException("Field out of bounds.");

            // The data holds whole bytes with the profile right-aligned, so positions shift by the
            // padding bits. For 26 bits in 4 bytes, StartPos 0 becomes bit 6.
            var actualStartPos = data.Length * DATA_BLOCK_LENGTH - cardProfileLength + field.StartPos;
            var boolData = BytesToBools(data, actualStartPos, field.FieldLength);

            switch (field.InputFormat)
            {
                case CardProfileFieldInputFormat.Binary:
                    return BoolsToDecimalString(boolData);
                case CardProfileFieldInputFormat.BCD:
                    return BoolsToBCDString(boolData);
                case CardProfileFieldInputFormat.Hex:
                    return BoolsToHexString(boolData);
            }

            return string.Empty;
        }

        public static string ExtractFieldDataFromField(ICardProfileField profileField, byte[] binData)
        {
            // Every bit of binData is converted, so the width comes from whole bytes. Two bytes in
            // Binary format pad to 5 digits, the width of 65535.
            var boolData = BytesToBools(binData, 0);

            switch (profileField.InputFormat)
            {
                case CardProfileFieldInputFormat.Binary:
                    return BoolsToDecimalString(boolData);
                case CardProfileFieldInputFormat.BCD:
                    return BoolsToBCDString(boolData);
                case CardProfileFieldInputFormat.Hex:
                    return BoolsToHexString(boolData);
            }

            return string.Empty;
        }

        /// <summary>
        /// Collects every field that field depends on, depth first and transitively. The shared
        /// ignoredFields set keeps each dependency listed once and stops recursion on cycles. The
        /// starting field is not put in the set, so it can appear in its own result.
        /// </summary>
        public static IEnumerable<ICardProfileField> GetCRCDependencies(ICardProfileField field, IEnumerable<ICardProfileField> unsortedList, int profileLength, HashSet<ICardProfileField> ignoredFields)
        {
            var resultList = new List<ICardProfileField>();

            foreach (var dependancyField in unsortedList)
            {
                if (IsDependantOn(field, dependancyField, profileLength) && !ignoredFields.Contains(dependancyField))
                {
                    resultList.Add(dependancyField);
                    ignoredFields.Add(dependancyField);

                    var dependancyFields = GetCRCDependencies(dependancyField, unsortedList, profileLength, ignoredFields);

                    resultList.AddRange(dependancyFields);
                }
            }

            return resultList;
        }

        /// <summary>
        /// Compares layout, type, format and static bytes. FieldData counts as equal only when both
        /// are null or both hold the same byte sequence.
        /// </summary>
        public static bool FieldsMatch(ICardProfileField source, ICardProfileField cardProfileField)
        {
            return source.StartPos == cardProfileField.StartPos
                && source.FieldLength == cardProfileField.FieldLength
                && source.FieldType == cardProfileField.FieldType
                && source.InputFormat == cardProfileField.InputFormat
                && ((source.FieldData == null && cardProfileField.FieldData == null)
                    || (source.FieldData != null && cardProfileField.FieldData != null
                        && source.FieldData.SequenceEqual(cardProfileField.FieldData)));
        }

        /// <summary>
        /// Only parity fields can depend on anything. A plain dependency counts when the mask has
        /// any bit set inside its range, and a parity dependency counts when the mask covers its
        /// single bit.
        /// </summary>
        private static bool IsDependantOn(ICardProfileField source, ICardProfileField dependancyField, int profileLength)
        {
            if (!IsCalculatedField(source))
                return false;

            if (!IsCalculatedField(dependancyField) && source.FieldData != null)
            {
                if (source.FieldData.Length * 8 <= dependancyField.StartPos)
                    return false;

                // Bit weight within the byte is counted from the end of the profile. For
                // profileLength 16 and i = 3, that is 2^(12 % 8) = 0x10 in byte 0.
                for (int i = dependancyField.StartPos; i < dependancyField.StartPos + dependancyField.FieldLength && i < source.FieldData.Length * 8; i++)
                {
                    byte compareByte = (byte)Math.Pow(2, (profileLength - i - 1) % 8);
                    if ((source.FieldData.ToArray()[i / 8] & compareByte) > 0)
                        return true;
                }

                return false;
            }
            else
            {
                // This branch also handles a plain dependencyField when the source has no mask. A
                // mask whose bits end before the dependency's position cannot cover it.
                if (source.FieldData.Length * 8 <= dependancyField.StartPos)
                    return false;

                byte compareBite = (byte)Math.Pow(2, (profileLength - dependancyField.StartPos - 1) % 8);

                // When the parity field's own byte index is at or beyond the mask length, the
                // dependency is counted without testing the mask bit.
                if (source.StartPos / DATA_BLOCK_LENGTH >= source.FieldData.Length)
                    return true;
                else
                    return (source.FieldData.ToArray()[dependancyField.StartPos / DATA_BLOCK_LENGTH] & compareBite) > 0;
            }
        }

        public static bool IsCalculatedField(ICardProfileField field)
        {
            return field.FieldType == CardProfileFieldType.EvenParity || field.FieldType == CardProfileFieldType.OddParity;
        }

        /// <summary>
        /// Writes the value big-endian into the fewest bytes that hold bitLength bits. For "300"
        /// with 12 bits, byte 1 is 300 % 256 = 0x2C and byte 0 is 1, giving {0x01, 0x2C}. A null or
        /// empty value yields all zeros, and so does a negative value, because the loop never runs.
        /// </summary>
        private static byte[] DecimalToBytes(string value, int bitLength)
        {
            // BigInteger.Parse throws a FormatException on text that is not an integer.
            BigInteger decimalValue = string.IsNullOrEmpty(value) ? 0 : BigInteger.Parse(value);

            if (decimalValue > GetMaxDecimal(bitLength))
                throw new ArgumentOutOfRangeException("value", value, string.Format(string.Format("Value is too big to fit in byte array of length {0} ", bitLength)));

            byte[] byteArray = new byte[(bitLength / DATA_BLOCK_LENGTH) + (bitLength % DATA_BLOCK_LENGTH != 0 ? 1 : 0)];
            for (int i = byteArray.Length - 1; decimalValue > 0 && i >= 0; decimalValue /= 256, i--)
                byteArray[i] += (byte)(decimalValue % 256);
            return byteArray;
        }

        public static BigInteger GetMaxDecimal(int length)
        {
            return BigInteger.Pow(2, length) - 1;
        }

        /// <summary>
        /// Each decimal digit becomes one nibble. For "123" with 12 bits, padding to 3 digits and
        /// then to "0123" gives {0x01, 0x23}. Input longer than the field is not truncated, so it
        /// yields extra bytes.
        /// </summary>
        public static byte[] BCDToBytes(string bcd, int bitLength)
        {
            bcd = bcd.PadLeft(bitLength / 4 + (bitLength % 4 != 0 ? 1 : 0), '0');

            // Force pairings by padding a 0 on the left if necessary
            if (bcd.Length % 2 != 0)
                bcd = "0" + bcd;

            // The string length is even at this point, so every pair of digits fills one byte.
            int byteLength = bcd.Length / 2;

            byte[] result = new byte[byteLength];

            int j = 0;
            for (int i = 0; i < byteLength; i++)
            {
                result[i] = BCDToByte(bcd.Substring(j, 2));

                j += 2;
            }

            return result;
        }

        /// <summary>
        /// Pads to bitLength / 4 digits, rounded up: bitLength 16 turns "A" into "000A", giving
        /// {0x00, 0x0A}.
        /// </summary>
        public static byte[] HexToBytes(string hex, int bitLength)
        {
            // Force pairings by padding a 0 on the left if necessary
            hex = hex.PadLeft(bitLength / 4 + (bitLength % 4 != 0 ? 1 : 0), '0');

            // An odd digit count gets one more leading zero. With 12 bits, "ABC" becomes "0ABC"
            // and then {0x0A, 0xBC}, and GetBitsToSkip later drops that leading nibble.
            if (hex.Length % 2 != 0)
                hex = "0" + hex;

            int byteLength = hex.Length / 2;
            byte[] result = new byte[byteLength];

            int j = 0;
            for (int i = 0; i < byteLength; i++)
            {
                result[i] = HexToByte(hex.Substring(j, 2));

                j += 2;
            }

            return result;
        }

        /// <summary>
        /// Unlike HexToBytes, the digits end up left-aligned in the bytes. With 12 bits, "ABC"
        /// becomes "ABC0", giving {0xAB, 0xC0}.
        /// </summary>
        public static byte[] HexToBytesPadRight(string hex, int bitLength)
        {
            // This pads to bitLength / 4 digits rounded down, so a partial nibble adds no digit.
            hex = hex.PadLeft(bitLength / 4, '0');

            if (hex.Length % 2 != 0)
                hex = hex + "0";

            int byteLength = hex.Length / 2;
            byte[] result = new byte[byteLength];

            int j = 0;
            for (int i = 0; i < byteLength; i++)
            {
                result[i] = HexToByte(hex.Substring(j, 2));

                j += 2;
            }

            return result;
        }

        /// <summary>
        /// Reads one or two hex digits. Characters that are not hex make byte.Parse throw a
        /// FormatException.
        /// </summary>
        public static byte HexToByte(string hex)
        {
            if (hex.Length > 2 || hex.Length <= 0)
                throw new ArgumentException("Parameter must be 1 or 2 characters in length.");

            return byte.Parse(hex, System.Globalization.NumberStyles.HexNumber);
        }

        /// <summary>
        /// Parses the pair as hex, so "12" gives 0x12 with one decimal digit per nibble. Hex
        /// letters are accepted as well.
        /// </summary>
        public static byte BCDToByte(string bcd)
        {
            if (bcd.Length > 2 || bcd.Length <= 0)
                throw new ArgumentException("Parameter must be 1 or 2 characters in length.");

            return byte.Parse(bcd, System.Globalization.NumberStyles.HexNumber);
        }

        /// <summary>
        /// Writes into destination in place and returns that same array. The size check runs before
        /// any element is written.
        /// </summary>
        private static bool[] ReplaceBoolArrays(bool[] destination, bool[] source, int startPos)
        {
            if (source.Length + startPos > destination.Length)
                throw new ArgumentException("Source array is too large");

            foreach (var b in source)
            {
                destination[startPos++] = b;
            }

            return destination;
        }

        /// <summary>
        /// Bits are produced most significant first, and the second argument gives how many leading
        /// bits to drop. For example, {0x0A, 0xBC} with 4 returns the 12 bits of 0xABC.
        /// </summary>
        public static bool[] BytesToBools(byte[] bytes, int length)
        {
            bool[] result = new bool[bytes.Length * DATA_BLOCK_LENGTH];

            for (int i = 0; i < bytes.Length; i++)
            {
                result[i * DATA_BLOCK_LENGTH + 7] = (bytes[i] & 0x01) > 0;
                result[i * DATA_BLOCK_LENGTH + 6] = (bytes[i] & 0x02) > 0;
                result[i * DATA_BLOCK_LENGTH + 5] = (bytes[i] & 0x04) > 0;
                result[i * DATA_BLOCK_LENGTH + 4] = (bytes[i] & 0x08) > 0;
                result[i * DATA_BLOCK_LENGTH + 3] = (bytes[i] & 0x10) > 0;
                result[i * DATA_BLOCK_LENGTH + 2] = (bytes[i] & 0x20) > 0;
                result[i * DATA_BLOCK_LENGTH + 1] = (bytes[i] & 0x40) > 0;
                result[i * DATA_BLOCK_LENGTH] = (bytes[i] & 0x80) > 0;
            }

            return result.Skip(length).ToArray();
        }

        /// <summary>
        /// Returns length bits starting at bit startPos. The count is in bits of the whole array,
        /// most significant first.
        /// </summary>
        public static bool[] BytesToBools(byte[] bytes, int startPos, int length)
        {
            bool[] result = new bool[bytes.Length * DATA_BLOCK_LENGTH];

            for (int i = 0; i < bytes.Length; i++)
            {
                result[i * DATA_BLOCK_LENGTH + 7] = (bytes[i] & 0x01) > 0;
                result[i * DATA_BLOCK_LENGTH + 6] = (bytes[i] & 0x02) > 0;
                result[i * DATA_BLOCK_LENGTH + 5] = (bytes[i] & 0x04) > 0;
                result[i * DATA_BLOCK_LENGTH + 4] = (bytes[i] & 0x08) > 0;
                result[i * DATA_BLOCK_LENGTH + 3] = (bytes[i] & 0x10) > 0;
                result[i * DATA_BLOCK_LENGTH + 2] = (bytes[i] & 0x20) > 0;
                result[i * DATA_BLOCK_LENGTH + 1] = (bytes[i] & 0x40) > 0;
                result[i * DATA_BLOCK_LENGTH] = (bytes[i] & 0x80) > 0;
            }

            return result.Skip(startPos).Take(length).ToArray();
        }

        /// <summary>
        /// startPos is the number of leading bits dropped. bitLength only sets how far the hex is
        /// padded.
        /// </summary>
        public static bool[] HexToBools(string hex, int startPos, int bitLength)
        {
            return BytesToBools(HexToBytes(hex, bitLength), startPos);
        }

        /// <summary>
        /// Inverse of BytesToBools. The bits are right-aligned, so the last bit becomes the low bit
        /// of the last byte.
        /// </summary>
        public static byte[] BoolsToBytes(bool[] bools)
        {
            byte[] result = new byte[(bools.Length / DATA_BLOCK_LENGTH) + (bools.Length % DATA_BLOCK_LENGTH != 0 ? 1 : 0)];

            // Leading false bits fill out the first byte. For example, 12 bits become 16, starting
            // with 4 padding bits.
            bool[] paddedBools = new bool[bools.Length + (bools.Length % DATA_BLOCK_LENGTH > 0 ? DATA_BLOCK_LENGTH - (bools.Length % DATA_BLOCK_LENGTH) : 0)];
            paddedBools = ReplaceBoolArrays(paddedBools, bools, bools.Length % DATA_BLOCK_LENGTH > 0 ? DATA_BLOCK_LENGTH - (bools.Length % DATA_BLOCK_LENGTH) : 0);

            for (int i = 0; i < result.Length; i++)
            {
                // Each addition sets a different bit, so the sums act as a bitwise OR.
                result[i] += (byte)(paddedBools[i * DATA_BLOCK_LENGTH + 7] == true ? 0x01 : 0);
                result[i] += (byte)(paddedBools[i * DATA_BLOCK_LENGTH + 6] == true ? 0x02 : 0);
                result[i] += (byte)(paddedBools[i * DATA_BLOCK_LENGTH + 5] == true ? 0x04 : 0);
                result[i] += (byte)(paddedBools[i * DATA_BLOCK_LENGTH + 4] == true ? 0x08 : 0);
                result[i] += (byte)(paddedBools[i * DATA_BLOCK_LENGTH + 3] == true ? 0x10 : 0);
                result[i] += (byte)(paddedBools[i * DATA_BLOCK_LENGTH + 2] == true ? 0x20 : 0);
                result[i] += (byte)(paddedBools[i * DATA_BLOCK_LENGTH + 1] == true ? 0x40 : 0);
                result[i] += (byte)(paddedBools[i * DATA_BLOCK_LENGTH + 0] == true ? 0x80 : 0);
            }

            return result;
        }

        /// <summary>
        /// Keeps only the last ceil(bits / 4) hex digits. 12 bits give 2 bytes, or 4 digits, of
        /// which the last 3 are kept.
        /// </summary>
        public static string BoolsToHexString(bool[] bools)
        {
            byte[] bytes = BoolsToBytes(bools);

            string result = BytesToHexString(bytes);
            result = result.Substring((bytes.Length * 2) - ((bools.Length / 4) + (bools.Length % 4 != 0 ? 1 : 0)));

            return result;
        }

        public static string BytesToHexString(byte[] bytes)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            foreach (byte b in bytes)
                sb.Append(b.ToString("X2"));

            return sb.ToString();
        }

        /// <summary>
        /// BCD nibbles printed as hex digits come out as the decimal digits.
        /// </summary>
        public static string BoolsToBCDString(bool[] bools)
        {
            return BoolsToHexString(bools);
        }

        /// <summary>
        /// Reads the bits as an unsigned number, most significant first, and pads with zeros to the
        /// width of the largest value for that bit count. With 10 bits the maximum is 1023, so a
        /// value of 5 gives "0005".
        /// </summary>
        public static string BoolsToDecimalString(bool[] bools)
        {
            BigInteger decimalValue = 0;
            int power = bools.Length - 1;
            foreach (bool m in bools)
            {
                if (m) decimalValue += BigInteger.Pow(2, power);
                power--;
            }

            var maxValue = BigInteger.Pow(2, bools.Length) - 1;

            // An empty array gives a value of 0 and a maximum of 0, so the result is "0".
            return decimalValue.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(maxValue.ToString(System.Globalization.CultureInfo.InvariantCulture).Length, '0');
        }
    }
}
