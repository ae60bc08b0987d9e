namespace Solrovia.Unison.Abstractions.Client
{
	/// <summary>
	/// Permission index for the alarm live log.
	/// </summary>
	public enum AlarmLiveLogPermission
	{
		// Edit Transactions Permissions
		ClearHistory = 0
	}
}
