namespace Solrovia.Unison.Abstractions.Client
{
	/// <summary>
	/// Permission index for the communication live log.
	/// </summary>
	public enum CommunicationLiveLogPermission
	{
		// Edit Transactions Permissions
		ClearHistory = 0
	}
}
