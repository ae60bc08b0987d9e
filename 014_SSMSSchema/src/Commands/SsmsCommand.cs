using WELNETEC.Support;
using System;
using System.Runtime.Serialization;

namespace SSMS.Schema.Commands
{
    /// <summary>
    /// One command with its code, tail options and command type.
    /// </summary>
    [Serializable]
    public class SsmsCommandDetail
    {
        public int CommandId { get; set; }
        public int CommandCode { get; set; }
        public string CommandDescription { get; set; }

        public int TailStructureNumber { get; set; }
        public string TailInfoOption { get; set; }

        public CommandType CommandType { get; set; }

        /// <summary>
        /// This is not serialized and is only set manually in code.
        /// </summary>
        [IgnoreDataMember]
        public string LinkedUnisonCommand { get; set; }

        /// <inheritdoc />
        public override string ToString()
        {
            // Used as display text, so lists show the description.
            return CommandDescription;
        }

        public static string Serialize(SsmsCommandDetail obj)
        {
            return SerializationTools.SerializeObject(obj);
        }

        public static SsmsCommandDetail Deserialize(string xml)
        {
            return SerializationTools.DeserializeString<SsmsCommandDetail>(xml);
        }

        public static string SerializeCommands(SsmsCommandDetail[] obj)
        {
            return SerializationTools.SerializeObject(obj);
        }

        public static SsmsCommandDetail[] DeserializeCommands(string xml)
        {
            // Null, empty or non-XML input (the Command_Input/Output/Reader resources hold display
            // formats, not command lists) gives an empty array before any parsing is tried.
            if (string.IsNullOrEmpty(xml) || !xml.TrimStart().StartsWith("<")) return new SsmsCommandDetail[0];
            // A null parse result also becomes an empty array, so callers never receive null.
            return SerializationTools.DeserializeString<SsmsCommandDetail[]>(xml) ?? new SsmsCommandDetail[0];
        }
    }

    public enum CommandType
    {
        AllCommand,
        ManualCommand,
        ConditionalCommand,
        ScheduledCommand
    }
}
