using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Solrovia.Unison.Driver.Status.Engine
{
	/// <summary>
	/// Object used internally to return custom block status values from a block status command.
	/// </summary>
	[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/WELNETEC.Devices.Reserved")]
	public class BlockStatusResponse
	{
		/// <summary>
		/// Maps an int key to a list of int status values; keys and values are not interpreted in
		/// this class.
		/// </summary>
		private Dictionary<int, List<int>> m_pStatus;
		/// <summary>
		/// Expected to hold UTC; a value with a different Kind serializes with its own kind, not
		/// converted.
		/// </summary>
		private DateTime m_dtUntil;
	    private DateTime m_dtHWUntil;

        /// <summary>
        /// Returns the status values to set.
        /// </summary>
		[DataMember]
		public Dictionary<int, List<int>> Status
		{
			get { return m_pStatus; }
			set { m_pStatus = value; }
		}

        /// <summary>
        /// Returns the time that the statuses will revert to their default values. This value is in UTC.
        /// </summary>
		[DataMember]
		public DateTime UntilTime
		{
			get { return m_dtUntil; }
			set { m_dtUntil = value; }
		}

        /// <summary>
        /// Returns the time that the hardware unblock that was sent to the device.
        /// </summary>
        [DataMember]
        public DateTime HWUntilTime
        {
            get { return m_dtHWUntil; }
            set { m_dtHWUntil = value; }
        }
	}
}
