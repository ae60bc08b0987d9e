/*
 * Maps a company and its customer codes to a personal data title and a Unison field, along with
 * that field's type, category, mask and mandatory flag. Lists of these mappings travel as JSON.
 */
using System.Collections.Generic;

namespace SSMS.Schema.Nodes
{
    public class MapUserField 
    {
        public string CompanyName { get; set; }

        public int CompanyId { get; set; }

        public List<int> CustomerCodes { get; set; }

        public string PersonalDataTitle { get; set; }

        public int PersonalDataTitleId { get; set; }

        public string UnisonFieldName { get; set; }

        /// <summary>
        /// Starts at -1 rather than 0, so a mapping whose field key was never set is not taken for
        /// key 0.
        /// </summary>
        public int UnisonFieldPk { get; set; } = -1;
        
        public bool IsMandatory { get; set; }

        public string FieldType { get; set; }

        public string CategoryType { get; set; }

        public string Mask { get; set; }


        public static string SerializeList(ICollection<MapUserField> obj)
        {
            return JsonSerialisationHelper<ICollection<MapUserField>>.Serialise(obj);
        }

        public static List<MapUserField> DeserializeList(string json)
        {
            // A null from the JSON helper becomes an empty list.
            return JsonSerialisationHelper<List<MapUserField>>.Deserialise(json) ?? new List<MapUserField>();
        }
    }
}
