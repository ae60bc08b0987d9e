using System.Collections.Generic;

namespace SSMS.Schema.Nodes
{
    /// <summary>
    /// Links a card profile to a customer code and card format.
    /// </summary>
    public class MapCardProfile
    {
        public string CardProfileName { get; set; }

        public int CardProfilePk { get; set; }

        /// <summary>
        /// used to match the ssms card number bytes=3 to the CP  DivisionCode
        /// </summary>
        public int CustomerCode { get; set; }

        /// <summary>
        /// to use in the UI
        /// </summary>
        public string CardFormatName { get; set; }

        /// <summary>
        /// to use to add to the unison card
        /// </summary>
        public int CardFormat { get; set; }

        public static string SerializeList(ICollection<MapCardProfile> obj)
        {
            return JsonSerialisationHelper<ICollection<MapCardProfile>>.Serialise(obj);
        }

        public static List<MapCardProfile> DeserializeList(string json)
        {
            // A null result from the helper becomes an empty list, so callers never receive null.
            return JsonSerialisationHelper<List<MapCardProfile>>.Deserialise(json) ?? new List<MapCardProfile>();
        }
    }
}
