/*
 * Describes a named card format with a description and a number, and moves lists of formats to and
 * from JSON.
 */
using System;
using System.Collections.Generic;

namespace SSMS.Schema.Nodes
{
    [Serializable]
    public class CardFormat
    {
        public string Name { get; set; }
        public int Value { get; set; }
        public string Description { get; set; }

        public CardFormat(string name, string description, int version)
        {
            Name = name;
            Description = description;
            // The version argument is stored in Value. For example, new CardFormat("A", "d", 3)
            // gives Value 3.
            Value = version;
        }

        public static string SerializeList(ICollection<CardFormat> obj)
        {
            return JsonSerialisationHelper<ICollection<CardFormat>>.Serialise(obj);
        }

        public static List<CardFormat> DeserializeList(string json)
        {
            // A null result from the helper becomes an empty list, so callers never receive null.
            return JsonSerialisationHelper<List<CardFormat>>.Deserialise(json) ?? new List<CardFormat>();
        }
    }
}
