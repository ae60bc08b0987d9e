/*
 * Mutable property bag with no logic: an int priority value, string fields for a prefix symbol,
 * colours and font, a GlobalSettingID and an int Pk, built through an empty constructor.
 */
namespace WELNETEC
{
    public class AlarmFormatsByPriority
    {
        public int PriorityValue { get; set; }
        public string PrefixSymbol { get; set; }
        public string SymbolColor { get; set; }
        public string TextColor { get; set; }
        public string BGColor { get; set; }
        public string HighlightColor { get; set; }
        public string FontName { get; set; }
        public string FontStyle { get; set; }
        public Solrovia.Unison.Abstractions.Enums.GlobalSettingID SettingID { get; set; }
        public int Pk { get; set; }

        public AlarmFormatsByPriority()
        {

        }
    }
}
