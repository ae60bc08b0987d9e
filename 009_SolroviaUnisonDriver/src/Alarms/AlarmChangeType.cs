namespace Solrovia.Unison.Driver.Alarms
{
	/// <summary>
	/// The type of alarm change
	/// </summary>
	public enum AlarmChangeType
	{
		/// <summary>
		/// None
		/// </summary>
		None,

		/// <summary>
		/// Alarm has been created
		/// </summary>
		Create,

		/// <summary>
		/// Alarm has been acknowledged
		/// </summary>
		Acknowledge,

		/// <summary>
		/// Alarm has been reset
		/// </summary>
		Reset,

		/// <summary>
		/// Alarm has been closed
		/// </summary>
		Close
	}
}
