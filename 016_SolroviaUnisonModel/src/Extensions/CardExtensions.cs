using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Numerics;
using System.Text;
using Solrovia.Unison.Abstractions;
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Support;


namespace Solrovia.Unison.Model.Extensions
{
	// Relates/ducti tapes some bunch of information in a CardProfile to an actual
	// Bitstream on the card.
	//
	// Provides some methods to get to structured, readable, writeable, etc, data.
	public static class CardExtensions
	{
		/// <summary>
		/// Block size is counted in bytes, not bits: PadCardData grows the byte list to a multiple
		/// of 8 bytes, so 3 bytes become 8, with 5 zero bytes in front.
		/// </summary>
		private const int DataBlockLength = 8;

		/// <summary>
		/// Largest allowed profile in bits. Validate rejects a profile whose Length() goes past
		/// this value.
		/// </summary>
		public static int MaxProfileLength=> 128;


		// Makes sure that the lenght of the data aligns with the number of bytes.
		//
		// Modulo 8 bit length of data.
		public static List<byte> PadCardData(byte[] arData)
		{
			var lstCardData = new List<byte>(arData);
			// Zero bytes go in front so the meaningful bytes stay right-aligned at the end of the
			// array. The rest of the class reads card data from the end.
			while (lstCardData.Count%DataBlockLength > 0)
			{
				lstCardData.Insert(0, 0);
			}
			return lstCardData;
		}

		public static List<byte> TruncCardData(byte[] arData, int iMaxLength)
		{
			var lstCardData = new List<byte>(arData);
			// Bytes are dropped from the front, so the last iMaxLength bytes are kept. This
			// matches the right-aligned layout used by PadCardData.
			while (lstCardData.Count > iMaxLength)
			{
				lstCardData.RemoveAt(0);
			}
			return lstCardData;
		}



		// Replaces the ByteArray of the Card with all Fields compiled
		public static void CompileFieldsToBinaryData(this Card pCard)
		{
			// Uses the card's own profile and all of its fields; the later overload skips the
			// deleted ones.
			CompileFieldsToBinaryData(pCard, pCard.CardProfile);
		}


		// Replaces the ByteArray of the Card with all Fields compiled
		public static void CompileFieldsToBinaryData(this Card pCard, CardProfile pCardProfile)
		{
			CompileFieldsToBinaryData(pCard, pCardProfile, pCardProfile.CardProfileFields.ToList());
		}
		// Replaces the ByteArray of the Card with all Fields compiled
		public static void CompileFieldsToBinaryData(this Card pCard, CardProfile pCardProfile,
			List<CardProfileField> pFields)
		{
			// This overwrites BinaryCardData completely. Anything in the old bytes that no field
			// covers is lost.
			pCard.BinaryCardData = CompileCardData(pCard.CardNumber, pCard.SystemNumber, pCard.VersionNumber,
				pCard.MiscNumber, pCardProfile, pFields);
		}

		// Compiles a new ByteArray that has all FieldTypes writen in the required
		// positions for the profile.
		public static byte[] CompileCardData(string strCardNumber,
			string strSysNumber,
			string strVerNumber,
			string strMiscNumber,
			CardProfile pCardProfile,
			List<CardProfileField> pFields)
		{

			// We're using bool array here since they are all single bit 
			// representations.
			//
			// This allows us to swtich style between to the extent of full byte 
			// shifting and individual bit size editing.
			var arBuffer = new bool[Length(pCardProfile)];

			// start with only the basic fields first, until all have been published
			foreach (var item in pFields.Where(f => !f.IsDeleted).OrderBy(c => c.StartPos).ToList())
			{
				// Fields are written in StartPos order into a buffer exactly Length(profile) bits
				// long. If two fields overlap, the one with the higher StartPos wins on the shared
				// bits.
				switch ((CardProfileFieldType) item.FieldType)
				{
					case CardProfileFieldType.CardNumber:
						// The value is encoded into whole bytes, then the leading padding bits are
						// skipped. The bool array then holds exactly FieldLength bits before it is
						// placed at StartPos.
						arBuffer = ReplaceBoolArrays(arBuffer,
							BytesToBools(CreateBinaryData(strCardNumber, item), GetBitsToSkip(item)),
							item.StartPos);
						break;
					case CardProfileFieldType.SystemNumber:
						arBuffer = ReplaceBoolArrays(arBuffer,
							BytesToBools(CreateBinaryData(strSysNumber, item), GetBitsToSkip(item)), item.StartPos);
						break;
					case CardProfileFieldType.VersionNumber:
						arBuffer = ReplaceBoolArrays(arBuffer,
							BytesToBools(CreateBinaryData(strVerNumber, item), GetBitsToSkip(item)), item.StartPos);
						break;
					case CardProfileFieldType.Misc:
						arBuffer = ReplaceBoolArrays(arBuffer,
							BytesToBools(CreateBinaryData(strMiscNumber, item), GetBitsToSkip(item)), item.StartPos);
						break;
					// A static field's stored bytes are written as they are, skipping only the
					// leading pad bits. Validate checks that FieldData is long enough for
					// FieldLength.
					case CardProfileFieldType.Static:
						arBuffer = ReplaceBoolArrays(arBuffer,
							BytesToBools(item.FieldData.ToArray(), GetBitsToSkip(item)), item.StartPos);
						break;
				}
			}

			// the parity fields need to be worked in in 2 passes
			// first by doing a topological sort by size of dependencies
			var dctSortedParityDependencies = new Dictionary<CardProfileField, List<CardProfileField>>();
			// Deleted parity fields are filtered out here, like the value fields above.
			var lstParityFields = pFields.Where(
				         c => !c.IsDeleted && (c.FieldType == (int)CardProfileFieldType.OddParity || c.FieldType == (int)CardProfileFieldType.EvenParity))
				         .OrderBy(c => c.StartPos).ToList();
			foreach (var item in lstParityFields)
			{
				// The mask is counted in bytes and may not be longer than the buffer rounded up to
				// whole bytes. For example, a 26-bit buffer allows a mask of at most 4 bytes.
				if (item.FieldData.Length > (arBuffer.Length % DataBlockLength == 0
					    ? arBuffer.Length / DataBlockLength
					    : arBuffer.Length / DataBlockLength + 1))
				{
					throw new InvalidOperationException(
						"Error in card profile, parity field mask longer then carddata.");
				}

				// Each parity field is stored with every parity field it transitively depends on.
				// Parity fields can cover other parity bits, so those must be set first.
				dctSortedParityDependencies.Add(item,
					GetCrcDependencies(item, lstParityFields)
				);
			}


			// now that we have all parity dependencies, we can calc the parity fields
			foreach (var iItem in dctSortedParityDependencies.OrderBy(c => c.Value.Count))
			{
				// Circular dependencies check
				if (iItem.Value.Count != 0)
				{
					// The list is sorted once, by the starting dependency counts. An entry still
					// holding dependencies when its turn comes means a cycle, or a dependency not
					// yet resolved, and the profile is rejected.
					throw new InvalidOperationException(
						"InvalidCardProfile!, CRC Bits Evalualtions depends on eachother");
				}

				switch ((CardProfileFieldType) iItem.Key.FieldType)
				{
					case CardProfileFieldType.OddParity:
						// The parity is computed over the whole buffer as it is now, packed to
						// bytes. Every value field and every earlier parity bit must already be
						// written.
						arBuffer[iItem.Key.StartPos] = EvaluateMaskOdd(BoolsToBytes(arBuffer), iItem.Key);
						break;
					case CardProfileFieldType.EvenParity:
						arBuffer[iItem.Key.StartPos] = EvaluateMaskEven(BoolsToBytes(arBuffer), iItem.Key);
						break;
				}

				// Copied into a local so the lambda below captures this iteration's pair.
				var pair = iItem;
				// removes the dependency on this item on all items
				foreach (var pValue in
				         dctSortedParityDependencies.Where(c => c.Value.Contains(pair.Key)))
				{
					// Once this parity bit is written, it is crossed off every other field's list,
					// so fields that depended only on it reach a count of zero.
					pValue.Value.Remove(iItem.Key);
				}
			}

			// The result is padded in front to a multiple of 8 bytes, as stored on the card.
			return PadCardData(BoolsToBytes(arBuffer)).ToArray();
		}

		// There is a need to know how many bits to skip on a specific bytearray,
		//
		// Since there is a constraint based on the type of byte that is to the used.
		private static int GetBitsToSkip(CardProfileField pField)
		{
			//so if the format is dec and the bitlength id 30, this returns 2, 
			//needed in in the 1st byte to skip the 2 highest bits and read fieldlength from there
			return (((8 - pField.FieldLength%8) % 8) + 8) % 8;
		}

		/// <summary>
		/// Returns null for an input format not handled here. The callers pass the result straight
		/// to BytesToBools or MaskLength.
		/// </summary>
		public static byte[] CreateBinaryData(string strValue, CardProfileField pField)
		{
			switch ((CardProfileFieldInputFormat) pField.InputFormat)
			{
				case CardProfileFieldInputFormat.Decimal:
					// The result has ceil(FieldLength / 8) bytes with the value right-aligned. For
					// example, 30 bits gives 4 bytes.
					return DecimalToBytes(strValue, pField.FieldLength);
				case CardProfileFieldInputFormat.BCD:
					return BcdToBytes(strValue, pField.FieldLength);
				case CardProfileFieldInputFormat.Hex:
					return HexToBytes(strValue, pField.FieldLength);
			}
			// Rule: an unknown format gives null, not an empty array.
			return null;
		}

		public static byte[] CreateMaskedBinaryData(string strValue, CardProfileField pField)
		{
			var arResult = CreateBinaryData(strValue, pField);
			// MaskLength changes the first byte of the returned array in place.
			return MaskLength(pField.FieldLength, arResult);
		}

		public static int Length(this CardProfile selfProfile)
		{
			// The profile length in bits is the furthest end position (StartPos + FieldLength) of
			// any field that is not deleted. A profile with no such fields has length 0.
			return selfProfile.CardProfileFields.Any(c => !c.IsDeleted)
				? selfProfile.CardProfileFields.Where(c => !c.IsDeleted).Max(c => c.FieldLength + c.StartPos)
				: 0;
		}

		// The binary data in DB always has a multiple of 8 bits lenght since its byte arrary.
		//
		// Sometimes we work in smaller sizes, this method applies a bitmask that should
		// remove the extra redundant 0 values that were added at creation.
		public static byte[] MaskLength(CardProfileField pField, byte[] arResult)
		{
			return CardExtensions.MaskLength(pField.FieldLength, arResult);
		}
		public static byte[] MaskLength(int fieldLength, byte[] fieldData)
		{
			// Whole-byte lengths have no pad bits in front, so the data comes back unchanged.
			if (fieldLength % 8 == 0)
			{
				return fieldData;
			}
			// Keeps only the low FieldLength % 8 bits of the first byte. For 30 bits that is 6
			// bits, so the mask is 2^6 - 1 = 63 and the 2 top bits are cleared. The array is
			// changed in place and also returned.
			fieldData[0] = (byte)(fieldData[0] & (byte)(Math.Pow(2, fieldLength % 8) - 1));
			return fieldData;
		}

		// Algorithm to calc if a field should be 1 or 0 if its a evenparity or aoddparitty
		// field
		public static bool EvaluateMaskOdd(byte[] arBinaryCardData, CardProfileField pCardProfileField)
		{
			// If the cardprofile mask is longer then the bitstream, something is 
			// terribly wrong.
			if (pCardProfileField.FieldData.Length > arBinaryCardData.Length)
			{
				throw new InvalidOperationException(
					"Faulty parity bitmask detected! mask longer then binary field");
			}

			// we need to create a bytemask that we can use to apply the xor 
			// on all bytes.
			var arBytePattern = new byte[pCardProfileField.FieldData.Length];

			// The mask is lined up with the end of the card data, matching the right-aligned byte
			// layout.
			var iDifference = arBinaryCardData.Length - pCardProfileField.FieldData.Length;

			// We pretend here that a 100% bitlength bitstream is available. 
			// All the bits that are not be used, will equal 0 value since its byte arrays.
			//
			// This allow out bitmask indicator to also work on a masked off bitstream, 
			// since the indicator will just return false on this non set (not used) bits. 
			for (var i = 0; i < pCardProfileField.FieldData.Length; i++)
			{
				// FieldData.ToArray() runs on every loop pass. Only the bits selected by the mask
				// take part.
				arBytePattern[i] = (byte) (pCardProfileField.FieldData.ToArray()[i] & arBinaryCardData[i + iDifference]);
			}

			var iDiff = false;

			foreach (var pByte in arBytePattern)
			{
				// The byte counter goes 1, 2, 4 … 128. It then shifts to 0 and the loop stops, so
				// all 8 bits are checked.
				for (byte i = 0b1; i > 0; i <<= 1)
				{
					if ((pByte & i) > 0)
					{
						iDiff = !iDiff;
					}
				}
			}

			// Returns true when the selected bits have an odd number of ones. For example, 0b1011
			// under a full mask gives true.
			return iDiff;
		}

		public static bool EvaluateMaskEven(byte[] arBinaryCardData, CardProfileField pCardProfileField)
		{
			// This is always the exact inverse of EvaluateMaskOdd over the same mask.
			return (!EvaluateMaskOdd(arBinaryCardData, pCardProfileField));
		}


		// Replaces the field data with the decompiled card data
		public static void ExtractFieldsFromBinaryData(Card pCard)
		{
			ExtractFieldsFromBinaryData(pCard, pCard.CardProfile);
		}

		// Replaces the field data with the decompiled card data
		public static void ExtractFieldsFromBinaryData(Card pCard, CardProfile pCardProfile)
		{
			ExtractFieldsFromBinaryData(pCard, pCardProfile, pCardProfile.CardProfileFields.ToList());
		}

		// Replaces the field data with the decompiled card data
		public static void ExtractFieldsFromBinaryData(Card pCard, CardProfile pCardProfile, List<CardProfileField> pFields)
		{

			// Tecnically this never happends, since length of data is a precalced
			// value thats based a the cardprolicefields length (see CardProfileFields.Length)
			var iDataLength = Length(pCardProfile) / 8 + (Length(pCardProfile) % 8 != 0 ? 1 : 0);
			// The working array is ceil(profile bits / 8) bytes. For example, a 26-bit profile
			// gives 4 bytes.
			var arData = new byte[iDataLength];


			// Copies the carddata to our workign array, sync it backwards, to 
			// compensate for old and bad cardformats. 
			var iSourceStart = (pCard.BinaryCardData.Length >= iDataLength)
				? pCard.BinaryCardData.Length - iDataLength
				: 0;
			// If the card data is longer, only its last iDataLength bytes are used. If it is
			// shorter, it is copied to the end of arData and the front is left as zeros. Either
			// way the data stays right-aligned.
			var iDestStart = (iDataLength >= pCard.BinaryCardData.Length) ? iDataLength - pCard.BinaryCardData.Length : 0;
			var iAffectedFields = Math.Min(iDataLength, pCard.BinaryCardData.Length);
			Array.Copy(pCard.BinaryCardData.ToArray(), iSourceStart, arData, iDestStart, iAffectedFields);



			// Extract fields
			foreach (var pField in pFields.Where(c => !c.IsDeleted).OrderBy(c => c.StartPos))
			{
				// Only the four value fields are read back. Static and parity fields come from the
				// profile when the card is recompiled below.
				switch ((CardProfileFieldType) pField.FieldType)
				{
					case CardProfileFieldType.SystemNumber:
						pCard.SystemNumber = ExtractFieldData(pField, arData);
						break;
					case CardProfileFieldType.CardNumber:
						pCard.CardNumber = ExtractFieldData(pField, arData);
						break;
					case CardProfileFieldType.VersionNumber:
						pCard.VersionNumber = ExtractFieldData(pField, arData);
						break;
					case CardProfileFieldType.Misc:
						pCard.MiscNumber = ExtractFieldData(pField, arData);
						break;
				}
			}


			// fill all possible entries for a complete array field block
			pCard.BinaryCardData = PadCardData(pCard.BinaryCardData.ToArray()).ToArray();

			var arBytesClone = new byte[pCard.BinaryCardData.Length];
			Array.Copy(pCard.BinaryCardData.ToArray(), arBytesClone, pCard.BinaryCardData.Length);

			// We recompile the data we just extracted,
			// to see if everything is OK (i.e recognizing multipleparity fields
			CompileFieldsToBinaryData(pCard, pCardProfile, pFields);


			// verify if the carddata we got out of out calculated dataset (recompiled)
			// is the same as the orginal input we got from the carddatabase
			//
			// This means that all data fields where under correct circumstances and no
			// overlaying occured i.e. Error Status = 0.
			//
			// If TRUE, the profile is allright and the mapping succeeded.
			// If FALSE, we revert the old carddata, and still thhrow an exception,
			// s.t. its known and acknowledges by evenryone dealing with this.
			if (!PadCardData(arData).SequenceEqual(pCard.BinaryCardData.ToArray()))
			{
				var arBytes = new byte[arBytesClone.Length];
				Array.Copy(arBytesClone, arBytes, arBytesClone.Length);
				pCard.BinaryCardData = arBytes;
				throw new InvalidOperationException("Card decompilation verify error.");
			}
		}

		public static string ExtractFieldData(CardProfileField pField, byte[] binData)
		{
			// This bound check uses the raw StartPos. The read itself uses the offset computed
			// below.
			if ((binData.Length * 8) < (pField.StartPos + pField.FieldLength))
			{
				throw new System.InvalidOperationException("Field out of bounds.");
			}
            // Fields are located from the end of the data. Example: 4 bytes (32 bits), a 26-bit
            // profile and StartPos 1 give bit index 32 - 26 + 1 = 7.
            var iStartPos = (binData.Length * 8) - Length(pField.CardProfile) + pField.StartPos;
            var arBytes = BytesToBools(binData, iStartPos, pField.FieldLength);
			switch ((CardProfileFieldInputFormat)pField.InputFormat)
			{
				case CardProfileFieldInputFormat.Decimal:
					// The decimal string is left-padded to the digit count of 2^FieldLength - 1.
					// For 30 bits that is 10 digits.
					return BoolsToDecimalString(arBytes);
				case CardProfileFieldInputFormat.BCD:
					return BoolsToBcdString(arBytes);
				case CardProfileFieldInputFormat.Hex:
					return BoolsToHexString(arBytes);
			}
			return string.Empty;
		}

		public static string ExtractFieldDataFromField(CardProfileField pField, byte[] binData)
        {
            // The whole array is decoded, including the pad bits of the first byte. Its length is
            // not cut to FieldLength.
            var arBytes = BytesToBools(binData, 0);
            switch ((CardProfileFieldInputFormat)pField.InputFormat)
            {
                case CardProfileFieldInputFormat.Decimal:
                    return BoolsToDecimalString(arBytes);
                case CardProfileFieldInputFormat.BCD:
                    return BoolsToBcdString(arBytes);
                case CardProfileFieldInputFormat.Hex:
                    return BoolsToHexString(arBytes);
            }
            return string.Empty;
        }

		// This recursive function is used in creating a dependency list of
		// bitsparityfields
        public static List<CardProfileField> GetCrcDependencies(CardProfileField pField, List<CardProfileField> pUnsortedList, params CardProfileField[] pVecIgnoredFields)
		{
			var lstResult = new List<CardProfileField>();
			// The ignore list grows with every field visited, so a cycle in the dependencies
			// cannot recurse forever.
			var lstIgnoredItems = pVecIgnoredFields.ToList();

			foreach (var pItem in pUnsortedList)
			{
				// Check if its an dependency (ie; True only when pField is an parityfield
				// that needs to use the value of pItem as part of its calculations.
				if (!CardProfileFieldExtensions.IsDependantOn(pField, pItem)
				    || lstIgnoredItems.Contains(pItem))
				{
					// ignore if its not an dependency
					continue;
				}

				lstResult.Add(pItem);
				lstIgnoredItems.Add(pItem);
				// The recursion collects transitive dependencies. If A uses B and B uses C, A's
				// list holds B and C.
				var vecOther = GetCrcDependencies(pItem, pUnsortedList, lstIgnoredItems.ToArray());
				lstResult.AddRange(vecOther);
			}

			return lstResult;
		}

		// Convert Methods needed to evaluate the binary data.
		//
		// SOme implemented on BigIntegers so we support big national numbers.
		// and have limitless bitlength. 
		public static byte[] DecimalToBytes(string strValue, int iBitLength)
		{
			var bigTemp = BigInteger.Parse(strValue);
			// The largest value allowed is 2^iBitLength - 1. For 30 bits that is 1073741823. A
			// value that does not parse as an integer throws from BigInteger.Parse. A negative
			// value gives all zero bytes, because the loop below never runs.
			if (bigTemp > GetMaxDecimal(iBitLength))
			{
				throw new ArgumentOutOfRangeException("strValue", strValue, string.Format(
					string.Format("Value is too big to fit in byte array of length {0} ", iBitLength)));
			}

			var arResult = new byte[iBitLength / 8 + (iBitLength % 8 != 0 ? 1 : 0)];

			var iResultPosition = arResult.Length - 1;
			while (bigTemp > 0 && iResultPosition >= 0)
			{
				// Bytes are written from the last one backwards, so the result is big-endian and
				// right-aligned.
				arResult[iResultPosition] = (byte)(bigTemp % 256);
				bigTemp /= 256;
				iResultPosition--;
			}

			return arResult;
		}

		public static byte[] BcdToBytes(string strBcd, int iBitLength)
		{
			// The string is padded to ceil(bits / 4) digits, one nibble per digit, then to an even
			// length. For 30 bits and "12" this gives "00000012", which is 4 bytes.
			strBcd = strBcd.PadLeft(iBitLength / 4 + (iBitLength % 4 != 0 ? 1 : 0), '0');
			if (strBcd.Length % 2 != 0)
			{
				strBcd = "0" + strBcd;
			}
			var iArraySize = strBcd.Length / 2;

			var arResult = new byte[iArraySize];

			var iPos = 0;
			for (var n = 0; n < iArraySize; n++)
			{
				// Each pair of digits is parsed as hex, so BCD "12" becomes byte 0x12. Digits
				// above 9 are accepted as well.
				arResult[n] = BcdToByte(strBcd.Substring(iPos, 2));
				iPos += 2;
			}

			return arResult;
		}

		public static byte[] HexToBytes(string strHex, int iBitLength)
		{
			// Padding uses ceil(bits / 4) here. A 30-bit field pads to 8 digits, and a 26-bit
			// field pads to 7 digits, then to 8 digits by the odd-length step.
			strHex = strHex.PadLeft(iBitLength / 4 + (iBitLength % 4 != 0 ? 1 : 0), '0');
			if (strHex.Length % 2 != 0)
			{
				strHex = "0" + strHex;
			}
			var iArraySize = strHex.Length / 2;

			var arResult = new byte[iArraySize];

			var iPos = 0;
			for (var i = 0; i < iArraySize; i++)
			{
				arResult[i] = HexToByte(strHex.Substring(iPos, 2));
				iPos += 2;
			}

			return arResult;
		}

		public static byte[] HexToBytesPadRight(string strHex, int iBitLength)
		{
			strHex = strHex.PadLeft(iBitLength / 4, '0');
			if (strHex.Length % 2 != 0)
			{
				// For an odd-length string the extra '0' goes at the end, which shifts the value
				// one nibble to the left.
				strHex = strHex + "0";
			}
			var iArraySize = strHex.Length / 2;

			var arResult = new byte[iArraySize];

			var iPos = 0;
			for (var i = 0; i < iArraySize; i++)
			{
				arResult[i] = HexToByte(strHex.Substring(iPos, 2));
				iPos += 2;
			}

			return arResult;
		}

		public static byte HexToByte(string strHex)
		{
			// Takes one or two characters. Non-hex characters throw from byte.Parse.
			if (strHex.Length > 2 || strHex.Length <= 0)
			{
				throw new ArgumentException("Parameter must be 1 or 2 characters in length.");
			}

			var iValue = byte.Parse(strHex, NumberStyles.HexNumber,
				CultureInfo.InvariantCulture.NumberFormat);
			return iValue;
		}

		public static byte BcdToByte(string strBcd)
		{
			if (strBcd.Length > 2 || strBcd.Length <= 0)
			{
				throw new ArgumentException("Parameter must be 1 or 2 characters in length.");
			}

			var iValue = byte.Parse(strBcd, NumberStyles.HexNumber,
				CultureInfo.InvariantCulture.NumberFormat);
			return iValue;
		}

		public static bool[] ReplaceBoolArrays(bool[] arDest, bool[] arSrc, int iStartPos)
		{
			// The source must fit completely from iStartPos onward. The destination array is
			// changed in place and also returned.
			if ((arSrc.Length + iStartPos) > arDest.Length)
			{
				throw new ArgumentException(
					"Source array is too large! Selected incorrect card profile?");
			}


			foreach (var pBool in arSrc)
			{
				arDest[iStartPos++] = pBool;
			}

			return arDest;
		}

		public static bool[] BytesToBools(byte[] arBytes, int iLength)
		{
			// The output starts with the most significant bit of the first byte, and iLength is
			// the number of leading bits to drop.
			var arResult = new bool[arBytes.Length * 8];

			// Bool Array 0 is always equal to the highest bit of the first byte.
			//
			// example: b00000001 -> 0.0.0.0.0.0.0.1 bits
			for (var i = 0; i < arBytes.Length; i++)
			{
				arResult[(i * 8) + 7] = ((arBytes[i] & 0b00000001) > 0);
				arResult[(i * 8) + 6] = ((arBytes[i] & 0b00000010) > 0);
                arResult[(i * 8) + 5] = ((arBytes[i] & 0b00000100) > 0);
				arResult[(i * 8) + 4] = ((arBytes[i] & 0b00001000) > 0);
				arResult[(i * 8) + 3] = ((arBytes[i] & 0b00010000) > 0);
				arResult[(i * 8) + 2] = ((arBytes[i] & 0b00100000) > 0);
				arResult[(i * 8) + 1] = ((arBytes[i] & 0b01000000) > 0);
				arResult[(i * 8) + 0] = ((arBytes[i] & 0b10000000) > 0);
            }

			return arResult.Skip(iLength).ToArray();
		}


        public static bool[] BytesToBools(byte[] arBytes, int iStartPos, int iLength)
        {
            var arResult = new bool[arBytes.Length * 8];

            // Bool Array 0 is always equal to the highest bit of the first byte.
            //
            // example: b00000001 -> 0.0.0.0.0.0.0.1 bits
            for (var i = 0; i < arBytes.Length; i++)
            {
                arResult[(i * 8) + 7] = ((arBytes[i] & 0b00000001) > 0);
                arResult[(i * 8) + 6] = ((arBytes[i] & 0b00000010) > 0);
                arResult[(i * 8) + 5] = ((arBytes[i] & 0b00000100) > 0);
                arResult[(i * 8) + 4] = ((arBytes[i] & 0b00001000) > 0);
                arResult[(i * 8) + 3] = ((arBytes[i] & 0b00010000) > 0);
                arResult[(i * 8) + 2] = ((arBytes[i] & 0b00100000) > 0);
                arResult[(i * 8) + 1] = ((arBytes[i] & 0b01000000) > 0);
                arResult[(i * 8) + 0] = ((arBytes[i] & 0b10000000) > 0);
            }
            // Returns iLength bits starting at bit iStartPos, counting from the top bit of the
            // first byte.
            return arResult.Skip(iStartPos).Take(iLength).ToArray();
        }

        public static bool[] HexToBools(string strHex, int iStartPos, int iBitLength)
		{
			var arBytes = HexToBytes(strHex, iBitLength);
			return BytesToBools(arBytes, iStartPos);
		}

		public static byte[] BoolsToBytes(bool[] arBools)
		{
			var arResult = new byte[(arBools.Length / 8) + (arBools.Length % 8 != 0 ? 1 : 0)];


			// We 'simulate' a full 8 byte long set of all FieldData bits          
			//
			// We have a boolarray that contains the field processed data in byte format
			// that includes all adjecent fields, and all bytes needed for all fields.
			//
			// This means that we have squezzed the data into the correct bytestream for saving to database.
			//
			// the problem is that the FieldData is stored as a continuious line of bytes.
			//
			// For example: HID card profile field #2 indicates the cardnumber that has a length of 30 bits but storage needs atleast 32 bits.
			// if we read the bits from position #32 to position #2 we're reading the mixed up and combined filed of # 2 and 3.
			//
			// Using this trick we make sure that the bitmask starts in front of the boolArray. s.t. the start position of a field of multiple byte length
			// starts at bit 0
			// That is sizeOfByteArray(32) - sizoOfField(30) = 2. 
			// Then we fill the first 2 bits with a bitmask that cut off the precise nuymber of bits as indicated.
			var arBytes = new bool[arBools.Length + ((arBools.Length % 8 > 0) ? (8 - (arBools.Length % 8)) : 0)];
			arBytes = ReplaceBoolArrays(arBytes, arBools, ((arBools.Length % 8 > 0) ? (8 - (arBools.Length % 8)) : 0));

			for (var i = 0; i < arResult.Length; i++)
			{
				arResult[i] += (byte) (arBytes[(i * 8) + 7] != false ? 0b00000001 : 0b00000000);
				arResult[i] += (byte) (arBytes[(i * 8) + 6] ? 0b00000010 : 0b00000000);
				arResult[i] += (byte) (arBytes[(i * 8) + 5] ? 0b00000100 : 0b00000000);
				arResult[i] += (byte) (arBytes[(i * 8) + 4] ? 0b00001000 : 0b00000000);
				arResult[i] += (byte) (arBytes[(i * 8) + 3] ? 0b00010000 : 0b00000000);
				arResult[i] += (byte) (arBytes[(i * 8) + 2] ? 0b00100000 : 0b00000000);
				arResult[i] += (byte) (arBytes[(i * 8) + 1] ? 0b01000000 : 0b00000000);
				arResult[i] += (byte) (arBytes[(i * 8) + 0] ? 0b10000000 : 0b00000000);
			}

			return arResult;
		}

		public static string BoolsToHexString(bool[] arBools)
		{
			var arBytes = BoolsToBytes(arBools);
			// Keeps only ceil(bits / 4) hex digits from the right. For example, 26 bits give 4
			// bytes, which is 8 digits, and the last 7 are kept.
			return BytesToHexString(arBytes).Substring(arBytes.Length * 2 -
			                                           ((arBools.Length / 4) + (arBools.Length % 4 != 0 ? 1 : 0)));
		}

		public static string BytesToHexString(byte[] arBytes)
		{
			var builder = new StringBuilder();

			foreach (var t in arBytes)
			{
				builder.Append(t.ToString("X2"));
			}

			return builder.ToString();
		}

		public static string BoolsToBcdString(bool[] arBools)
		{
			// BCD is shown the same way as hex, one digit per nibble, which is the inverse of
			// BcdToBytes.
			return BoolsToHexString(arBools);
		}

		public static string BoolsToDecimalString(bool[] arBools)
		{
			BigInteger bigTemp = 0;
			var iCount = arBools.Length - 1;

			foreach (var bBool in arBools)
			{
				if (bBool)
				{
					// The first bool is the most significant bit.
					bigTemp += BigInteger.One << iCount;
				}
				iCount--;
			}

			var bigMaxValue = (BigInteger.Pow(2, arBools.Length) - 1);

			return bigTemp.ToString(CultureInfo.InvariantCulture).PadLeft(
				bigMaxValue.ToString(CultureInfo.InvariantCulture).Length, '0');
		}

		internal static BigInteger GetMaxDecimal(int numberOfBits)
		{
			return BigInteger.Pow(2, numberOfBits) - 1;
		}

		public static void DeCompileCard(this Card pCard)
		{
			DeCompileCard(pCard, pCard.CardProfile);
		}

		public static void DeCompileCard(this Card pCard, CardProfile pCardProfile)
		{
			string strMessage;
			// The profile is checked first, so an invalid profile throws with the validation
			// message and never touches the card.
			if (Validate(pCardProfile, out strMessage))
			{
				ExtractFieldsFromBinaryData(pCard, pCardProfile, pCardProfile.CardProfileFields.ToList());
				return;
			}

			throw new InvalidOperationException(strMessage);
		}

		public static bool Validate(this CardProfile self, out string strMessage)
		{
			strMessage = "CardProfile Validated!";

			// Nothing to check here
			if (self.CardProfileFields.Any() == false)
			{
				return true;
			}

			// Check if the profile is larger then the maximum field size
			if (self.Length() > MaxProfileLength)
			{
				return false;
			}


			// sort a list of all the evenParity and OddParity fields that has been configured for this cardprofile
			var evenOdd = self.CardProfileFields.Where(c => ((c.FieldType == (int)CardProfileFieldType.OddParity ||
			                                             c.FieldType == (int)CardProfileFieldType.EvenParity) && !c.IsDeleted))
				.OrderBy(c => c.StartPos).ToList();

			// Create a list of field dependencies (those are the other fields that 
			// need to be evaluatied or are required before the current item can be calculated.
			var dctDependencyList = new Dictionary<CardProfileField, List<CardProfileField>>();
			// Only parity fields that are not deleted are checked for dependency cycles, using the
			// same ordering as CompileCardData.
			foreach (var item in evenOdd)
			{
				dctDependencyList.Add(item,
					GetCrcDependencies(item, evenOdd, Array.Empty<CardProfileField>()));
			}


			foreach (var iItem in dctDependencyList.OrderBy(c => c.Value.Count))
			{
				// Circular dependencies check
				if (iItem.Value.Count != 0)
				{
					// If this branch is reached, the dependency list is not empty, so index 0
					// exists.
					strMessage = string.Format(
						"CardProfileValidation for '{2}' Failed! Fields at start position {0} and {1} Depends on eachother.",
						iItem.Key.StartPos, iItem.Value[0].StartPos, self.Name);
					return false;
				}

				var pair = iItem;
				// removes the dependency on this item on all items
				foreach (var pValue in
				         dctDependencyList.Where(c => c.Value.Contains(pair.Key)))
				{
					pValue.Value.Remove(iItem.Key);
				}
			}

			//Mem to store previous field in loop
			var pPrevField = new[] { self.CardProfileFields.Where(c => c.IsDeleted == false).OrderBy(c => c.StartPos).First() };
			// The fields are walked in StartPos order, and each one is compared with the field
			// just before it.
			foreach (var pField in self.CardProfileFields.Where(c => pPrevField[0] != null && c != pPrevField[0] && c.IsDeleted == false)
				         .OrderBy(c => c.StartPos))
			{
				if (pPrevField[0].StartPos + pPrevField[0].FieldLength > pField.StartPos)
				{
					strMessage = string.Format(
						"CardProfileValidation for '{6}' Failed! Field {0} and {1} overlap! range {2}-{3} overlaps {4}-{5}.",
						(CardProfileFieldType) pField.FieldType,
						(CardProfileFieldType) pPrevField[0].FieldType,
						pField.StartPos,
						pField.StartPos + pField.FieldLength,
						pPrevField[0].StartPos,
						pPrevField[0].StartPos + pPrevField[0].FieldLength,
						self.Name);
					return false;
				}

				pPrevField[0] = pField;
			}

			// Static Fields that have no Data is useless.
			foreach (var pField in
			         self.CardProfileFields.Where(c => c.IsDeleted == false).OrderBy(c => c.StartPos))
			{
				if (pField.FieldType == (int) CardProfileFieldType.Static)
				{
					if (pField.FieldData == null)
					{
						strMessage = string.Format(
							"CardProfileValidation for '{1}' Failed! Static Field {0} has no Data!",
							(CardProfileFieldType) pField.FieldType, self.Name);
						return false;
					}

					// The static data must hold at least ceil(FieldLength / 8) bytes. For example,
					// 12 bits need 2 bytes.
					if (pField.FieldData.Length < pField.FieldLength / 8 +
					    (pField.FieldLength % 8 != 0 ? 1 : 0))
					{
						strMessage = string.Format(
							"CardProfileValidation for '{1}' Failed! Static Field {0} is to small for FieldLength {2}!",
							(CardProfileFieldType)pField.FieldType, self.Name, pField.FieldLength);
						return false;
					}
				}
			}

			return true;
		}

		public static void CompileName(this Card self, CardProfile pCardProfile)
		{
			var sbName = new StringBuilder();
			// The name is each value field in StartPos order followed by ", ", then the profile
			// name. For example: "1234, 56, Profile".
			foreach (var pField in pCardProfile.CardProfileFields.Where(f => !f.IsDeleted).OrderBy(c => c.StartPos))
			{
				switch ((CardProfileFieldType)pField.FieldType)
				{
					case CardProfileFieldType.CardNumber:
						sbName.AppendFormat("{0}, ", self.CardNumber);
						break;
					case CardProfileFieldType.SystemNumber:
						sbName.AppendFormat("{0}, ", self.SystemNumber);
						break;
					case CardProfileFieldType.VersionNumber:
						sbName.AppendFormat("{0}, ", self.VersionNumber);
						break;
					case CardProfileFieldType.Misc:
						sbName.AppendFormat("{0}, ", self.MiscNumber);
						break;
				}
			}
			sbName.Append(pCardProfile.Name);

			self.Name = sbName.ToString();
		}

		/// <summary>
		///     See CreateCard(ulong? ,ulong?,ulong?,ulong?)
		/// </summary>
		public static Card CreateCard(this CardProfile cardProfile, ulong? cardNumber, ulong? systemNumber, ulong? versionNumber, ulong? miscNumber)
		{
			// Rule: a null profile gives a null card, not an exception.
			if (cardProfile == null)
			{
				return null;
			}
			// Only the first field of each type that is not deleted supplies the format and
			// length. A type that is missing gives an empty string.
			var strCardNumber = GetFieldValue(cardProfile.CardProfileFields.FirstOrDefault(f => !f.IsDeleted && f.FieldType == (int)CardProfileFieldType.CardNumber), cardNumber);
			var strSystemNumber = GetFieldValue(cardProfile.CardProfileFields.FirstOrDefault(f => !f.IsDeleted && f.FieldType == (int)CardProfileFieldType.SystemNumber), systemNumber);
			var strVersionNumber = GetFieldValue(cardProfile.CardProfileFields.FirstOrDefault(f => !f.IsDeleted && f.FieldType == (int)CardProfileFieldType.VersionNumber), versionNumber);
			var strMiscNumber = GetFieldValue(cardProfile.CardProfileFields.FirstOrDefault(f => !f.IsDeleted && f.FieldType == (int)CardProfileFieldType.Misc), miscNumber);

			var result = new Card
			{
				CardProfileFk = cardProfile.Pk,
				CardNumber = strCardNumber,
				SystemNumber = strSystemNumber,
				VersionNumber = strVersionNumber,
				MiscNumber = strMiscNumber,
				XmlData = string.Empty
			};

			result.CompileFieldsToBinaryData(cardProfile);
			result.DeCompileCard(cardProfile);
			result.CompileName(cardProfile);

			//Sanity check if fields are as expected.
			if(cardNumber.HasValue && result.CardNumber != strCardNumber)
			{
				throw new OutOfRangeCardProfileFieldException(CardProfileFieldType.CardNumber, cardNumber.Value, strCardNumber);
			}

			if (systemNumber.HasValue && result.SystemNumber != strSystemNumber)
			{
				throw new OutOfRangeCardProfileFieldException(CardProfileFieldType.SystemNumber, systemNumber.Value, strSystemNumber);
			}

			if (versionNumber.HasValue && result.VersionNumber != strVersionNumber)
			{
				throw new OutOfRangeCardProfileFieldException(CardProfileFieldType.VersionNumber, versionNumber.Value, strVersionNumber);
			}

			if (miscNumber.HasValue && result.MiscNumber != strMiscNumber)
			{
				throw new OutOfRangeCardProfileFieldException(CardProfileFieldType.Misc, miscNumber.Value, strMiscNumber);
			}

			return result;
		}

		private static string GetFieldValue(this CardProfileField field, ulong? fieldValue)
		{
			if (field == null)
			{
				return String.Empty;
			}
			if (fieldValue.HasValue)
			{
				return ToByteString((CardProfileFieldInputFormat)field.InputFormat, field.FieldLength, fieldValue);
			}
			else if (field.FieldData != null)
            {
                // With no value given, the field's stored FieldData is shown as the default. This
                // is used for value fields that carry preset data.
                return CardExtensions.ExtractFieldDataFromField(field, field.FieldData);
			}
			return String.Empty;
		}

		public static string ToByteString(this CardProfileFieldInputFormat? fieldInputFormat, ulong? number)
		{
			if (!fieldInputFormat.HasValue)
			{
				return string.Empty;
			}
			return ToByteString(fieldInputFormat.Value, number);
		}
		public static string ToByteString(this CardProfileFieldInputFormat fieldFormat, int fieldLength, ulong? number)
		{
			var bcdFormatResult = ToByteString(fieldFormat, number);
			switch (fieldFormat)
			{
				case CardProfileFieldInputFormat.Decimal:
					BigInteger maxDecimalValue = GetMaxDecimal(fieldLength);
					// Decimal values are padded to the digit count of the largest value that fits.
					// For 16 bits that is 65535, so 5 digits.
					return bcdFormatResult.PadLeft(maxDecimalValue.ToString().Length, '0');
				case CardProfileFieldInputFormat.BCD:
				case CardProfileFieldInputFormat.Hex:
					// Padding uses ceil(length / 4) digits, as the card's fields read back. A 30-bit
					// field pads to 8 digits.
					return bcdFormatResult.PadLeft(fieldLength / 4 + (fieldLength % 4 != 0 ? 1 : 0), '0');
			}
			return String.Empty;
		}
		public static string ToByteString(this CardProfileFieldInputFormat fieldInputFormat, ulong? number)
		{
			if (!number.HasValue)
			{
				return string.Empty;
			}
			switch (fieldInputFormat)
			{
				case CardProfileFieldInputFormat.Decimal:
					return number.Value.ToString(CultureInfo.InvariantCulture);
				case CardProfileFieldInputFormat.Hex:
					// "X2" gives at least two hex digits, so 5 becomes "05".
					return number.Value.ToString("X2", CultureInfo.InvariantCulture);
				case CardProfileFieldInputFormat.BCD:
					// For BCD, the decimal digits are used as the nibbles, which matches
					// BcdToBytes.
					return number.Value.ToString(CultureInfo.InvariantCulture);
			}
			return string.Empty;
		}

		public static ulong? FromByteString(this CardProfileFieldInputFormat? fieldInputFormat, string fieldDetails)
		{
			if (!fieldInputFormat.HasValue)
			{
                return null;
			}
			return FromByteString(fieldInputFormat.Value, fieldDetails);
		}
		public static ulong? FromByteString(this CardProfileFieldInputFormat fieldInputFormat, string fieldDetails)
		{
			// Empty or whitespace input gives null. Text that is not valid for the format throws
			// from ulong.Parse.
			if (string.IsNullOrWhiteSpace(fieldDetails))
			{
				return null;
			}
			switch (fieldInputFormat)
			{
				case CardProfileFieldInputFormat.Decimal:
					return ulong.Parse(fieldDetails);
				case CardProfileFieldInputFormat.Hex:
					return ulong.Parse(fieldDetails, NumberStyles.HexNumber);
				case CardProfileFieldInputFormat.BCD:
					// A BCD string is read back as decimal digits, which is the inverse of
					// ToByteString for BCD.
					return ulong.Parse(fieldDetails);
			}
			return null;
		}

		/// <summary>
		///     Sets the field value for card status if the card was disabled via commands from 3rd party or the Command
		///     Dashboard
		/// </summary>
		/// <param name="self">Card that was disabled via Command or 3rd party</param>
		public static void SetBlockedByCommandStatus(this Card self)
		{
			if (self.IsCardBlockedByCommand == false)
			{
				// The value 4 sets bit 2. The other status bits are kept.
				self.CardStatus = self.CardStatus | 4;
			}
		}
		/// <summary>
		///     Reset the field value for card status if the card was activcated via commands from 3rd party or the Command
		///     Dashboard
		/// </summary>
		/// <param name="self">Card that was activated via Command or 3rd party</param>
		public static void RestoreBlockedByCommandStatus(this Card self)
		{
			if (self.IsCardBlockedByCommand == true)
			{
				// Masking with 3 keeps only bits 0 and 1, so bit 2 is cleared, along with any
				// higher bits.
				self.CardStatus = self.CardStatus & 3;
			}
		}

		/// <summary>
		/// Carries the field type, the numeric value requested and its formatted string, so callers
		/// can report which input did not survive the round trip.
		/// </summary>
		public class OutOfRangeCardProfileFieldException : Exception
        {
            public CardProfileFieldType Field { get; private set; }

            public ulong FieldValue { get; private set; }

            public string FieldValueStr { get; private set; }

            public OutOfRangeCardProfileFieldException(CardProfileFieldType field, ulong value, string byteString)
            {
                this.Field = field;
                this.FieldValue = value;
                this.FieldValueStr = byteString;
            }
        }
    }

}
