namespace Solrovia.Unison.Abstractions.Client
{
	/// <summary>
	/// Permission index for program options.
	/// </summary>
	public enum ProgramOptionsPermission
	{
		// Edit Transactions Permissions
		AllowSavePrivateRole = 0
	}
}
