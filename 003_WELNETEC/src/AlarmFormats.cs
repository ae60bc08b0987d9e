/*
 * Shared alarm constants: the priority-setting ID range and the ';' value delimiter.
 */
namespace WELNETEC
{
    public static class AlarmFormats
    {
        public const int PrioritySettingStart = 12001;
        public const int PrioritySettingEnd = 13000;
        public const char ValueDelimter = ';';
    }
}
