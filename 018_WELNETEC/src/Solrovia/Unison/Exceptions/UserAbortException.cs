/*
 * A UnisonException whose only constructor fixes the message to "Aborted by user".
 */
namespace Solrovia.Unison.Exceptions
{
	public class UserAbortException : UnisonException
	{
		public UserAbortException()
			: base("Aborted by user")
		{
		}
	}
}
