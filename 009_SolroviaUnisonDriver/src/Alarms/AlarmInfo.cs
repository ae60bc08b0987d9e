using System;
using Solrovia.Unison.Driver.Node;
using Solrovia.Unison.Model.Entities;

namespace Solrovia.Unison.Driver.Alarms
{
	/// <summary>
	/// Unison driver alarm information class
	/// </summary>
	public class AlarmInfo
	{
		/// <summary>
		/// Alarm id in database
		/// </summary>
		public int Pk { get; internal set; }

		/// <summary>
		/// Flag to indicate whether alarm has been deleted
		/// </summary>
		public bool IsDeleted { get; internal set; }

		/// <summary>
		/// The node containing the event that raised the alarm
		/// </summary>
		public IUnisonNodeDetail Node { get; internal set; }
        
        /// <summary>
        /// The <see cref="AlarmType"/> name
        /// </summary>
        public string AlarmTypeName { get; internal set; }

	    /// <summary>
	    /// The <see cref="Event"/> name
	    /// </summary>
	    public string EventTypeName { get; internal set; }

		/// <summary>
		/// Alarm priority
		/// </summary>
		public int Priority { get; internal set; }

		/// <summary>
		/// Flag to indicate whether alarm has been generated within test mode
		/// </summary>
		public bool TestMode { get; internal set; }

		/// <summary>
		/// Alarm event value
		/// </summary>
		public int EventValue { get; internal set; }
        
		/// <summary>
		/// Alarm event text
		/// </summary>
		public string EventText { get; internal set; }

        /// <summary>
        /// The source date (the date the event occured)
        /// </summary>
        public DateTime SourceDate { get; internal set; }

		/// <summary>
		/// Alarm cookie
		/// </summary>
		public string Cookie { get; internal set; }

		/// <summary>
		/// The date the alarm has been activated
		/// </summary>
		public DateTime ActivatedDate { get; internal set; }

		/// <summary>
		/// The date the alarm has been deactivated
		/// </summary>
		public DateTime? DeactivatedDate { get; internal set; }

		/// <summary>
		/// The date the alarm has been acknowledged
		/// </summary>
		public DateTime? AckDate { get; internal set; }

		/// <summary>
		/// Flag to indicate whether alarm has been acknowledged
		/// </summary>
		public bool IsAcknowledged => AckDate.HasValue;

		/// <summary>
		/// The operator name that has acknowledged the alarm
		/// </summary>
		public string AckOperatorName { get; internal set; }

		/// <summary>
		/// The date the alarm has been reset
		/// </summary>
		public DateTime? ResetDate { get; internal set; }

		/// <summary>
		/// Flag to indicate whether alarm has been reset
		/// </summary>
		public bool IsReset => ResetDate.HasValue;

		/// <summary>
		/// The operator name that has reset the alarm
		/// </summary>
		public string ResetOperatorName { get; internal set; }

		/// <summary>
		/// The date the alarm has been closed
		/// </summary>
		public DateTime? CloseDate { get; internal set; }
        
		/// <summary>
		/// Flag to indicate whether alarm has been closed
		/// </summary>
		public bool IsClosed => CloseDate.HasValue;
                
		/// <summary>
		/// The operator name that has closed the alarm
		/// </summary>
		public string CloseOperatorName { get; internal set; }

		/// <summary>
		/// The alarm user state (status)
		/// </summary>
		public int UserState { get; internal set; }

		/// <summary>
		/// Flag to indicate whether alarm is active
		/// </summary>
		public bool Active { get; internal set; }
        
		/// <summary>
		/// Indicates the number of times the alarm has been recycled
		/// </summary>
		public int RecycleCount { get; internal set; }
	}
}
