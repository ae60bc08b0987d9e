/*
 * Description of one card profile field (its type, input format, starting position, length and raw
 * data bytes) that only this assembly can set.
 */
using Solrovia.Unison.Abstractions.Enums;

namespace Solrovia.Unison.Driver.CardProfiles
{
    /// <summary>
    /// Represents a field within a card profile
    /// </summary>
    public class CardProfileFieldInfo
    {
        public CardProfileFieldType FieldType { get; internal set; }

        public CardProfileFieldInputFormat InputFormat { get; internal set; }

        public int StartPos { get; internal set; }

        public int FieldLength { get; internal set; }

        public byte[] FieldData { get; internal set; }
    }
}
