/*
 * Defines the attribute types that annotate status classes, and the two base classes those classes
 * build on. SsmsDeviceTypeStatuses marks a status class with one node type. Each boolean property
 * then carries SsmsActivity-derived attributes giving a response code and an ActivityType, plus
 * optional SsmsAlarmCategory and SsmsReservedEvent tags. The derived activity constructors chain
 * to SsmsActivity, which sets ActivityType.None, and only afterwards overwrite it with their own
 * kind.
 */
using System;
using System.Collections.Generic;
using Solrovia.Unison.Abstractions.Enums;
using SSMS.Schema.Nodes;
using SSMS.Schema.Statuses;

namespace SSMS.Schema.Statuses
{
    /// <summary>
    /// Empty root class. Classes that derive straight from it, unlike those deriving from
    /// SsmsStatuses, do not inherit ComError.
    /// </summary>
    public class SsmsBaseStatuses
    {
    }

    /// <summary>
    /// SsmDevice Class
    /// </summary>
    public class SsmsStatuses : SsmsBaseStatuses
    {
        /// <summary>
        /// Every SsmsStatuses subclass inherits this flag, which is set by 9509 or 9747 and cleared
        /// by 9508 or 9748.
        /// </summary>
        [SsmsAlarmCategory(GlobalAlarmType.Miscellaneous)]
        [SsmsReservedEvent(EventGlobalType.ComError)]
        [SsmsSetActivity(9509)]
        [SsmsClearActivity(9508)]
        [SsmsSetActivity(9747)]
        [SsmsClearActivity(9748)]
        public bool ComError { get; set; }
    }

    /// <summary>
    /// Without AllowMultiple, a class can carry only one node type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class SsmsDeviceTypeStatuses : Attribute
    {
        public SSMNodeType NodeType;

        public SsmsDeviceTypeStatuses(SSMNodeType nodeType)
        {
            NodeType = nodeType;
        }
    }

    public class SsmsActivity : Attribute
    {
        public ActivityType ActivityType { get; protected set; }
        public HashSet<string> SynonymEvents { get; set; }

        public int ResponseCode { get; private set; }
        public string Description { get; set; }

        /// <summary>
        /// This path leaves ResponseCode at 0, SynonymEvents null and ActivityType at the enum
        /// default. Description starts empty.
        /// </summary>
        public SsmsActivity()
        {
            Description = string.Empty;
        }

        /// <summary>
        /// Chains to the single-code constructor first, so Description is assigned after it has
        /// been reset to empty.
        /// </summary>
        public SsmsActivity(int responseCode, string description): this(responseCode)
        {
            Description = description;
        }

        public SsmsActivity(int responseCode): this()
        {
            ResponseCode = responseCode;
            ActivityType = ActivityType.None;
        }
    }

    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class SsmsToggleActivity : SsmsActivity
    {
        public SsmsToggleActivity()
        {
            ActivityType = ActivityType.Toggle;
        }

        /// <summary>
        /// Order matters here. base(responseCode) sets ActivityType.None, the chained constructor
        /// then sets Toggle, and Description is assigned last.
        /// </summary>
        public SsmsToggleActivity(int responseCode, string description): this(responseCode)
        {
            Description = description;
        }

        public SsmsToggleActivity(int responseCode) : base(responseCode)
        {
            ActivityType = ActivityType.Toggle;
        }
    }

    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class SsmsToggleAccessActivity : SsmsActivity
    {
        public SsmsToggleAccessActivity(int responseCode) : base(responseCode)
        {
            ActivityType = ActivityType.ToggleAccess;
        }
    }

    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class SsmsSetActivity : SsmsActivity
    {
        public SsmsSetActivity(int responseCode, string description) : base(responseCode, description)
        {
            ActivityType = ActivityType.Set;
        }

        public SsmsSetActivity(int responseCode) : base(responseCode)
        {
            ActivityType = ActivityType.Set;
        }
    }

    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class SsmsClearActivity : SsmsActivity
    {
        public SsmsClearActivity(int responseCode, string description) : base(responseCode, description)
        {
            ActivityType = ActivityType.Clear;
        }

        public SsmsClearActivity(int responseCode) : base(responseCode)
        {
            ActivityType = ActivityType.Clear;
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class SsmsAlarmCategory : Attribute
    {
        /// <summary>
        /// The type is nullable, yet the only constructor always assigns a value.
        /// </summary>
        public GlobalAlarmType? GlobalAlarmType { get; private set; }
        public SsmsAlarmCategory(GlobalAlarmType globalAlarmType)
        {
            GlobalAlarmType = globalAlarmType;
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class SsmsReservedEvent : Attribute
    {
        public EventGlobalType? EventGlobalType { get; private set; }

        public SsmsReservedEvent(EventGlobalType eventGlobalType)
        {
            EventGlobalType = eventGlobalType;
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class SsmsSynonymEvents : SsmsActivity
    {
        /// <summary>
        /// Goes through the parameterless base constructor, so ResponseCode stays 0. It records
        /// ActivityType.Clear and copies the names into a HashSet, which drops duplicates.
        /// </summary>
        public SsmsSynonymEvents(string[] statuses)
        {
            ActivityType = ActivityType.Clear;
            SynonymEvents = new HashSet<string>(statuses);
        }
    }

}
