/*
 * Base exception type whose three constructors pass their arguments straight to Exception.
 */
using System;

namespace Solrovia.Unison.Exceptions
{
	public class UnisonException : Exception
	{
		public UnisonException()
		{
		}

		public UnisonException(string message)
			: base(message)
		{
		}

		public UnisonException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
