/*
 * Writes Entity Framework validation failures and inner exceptions to the supervisor log as
 * warnings. The validation helper logs one warning for each failing property of each failing
 * entity. The inner-exception helper follows the exception chain to its deepest exception and logs
 * only that one.
 */
using System;
using System.Data.Entity.Validation;
using Solrovia.Unison.Common.Logger;

namespace Solrovia.Unison.Data.Extensions
{
	public static class LoggingExtensions
	{
		public static void LogValidationErrors(this DbEntityValidationException exception)
		{
			foreach (var error in exception.EntityValidationErrors)
			{
				foreach (var validationError in error.ValidationErrors)
				{
					SupervisorLog.Warning($"DB Model Validation Error on Property <{error.Entry.Entity}.{validationError.PropertyName}>: { validationError.ErrorMessage }", "LogValidationErrors");
				}
			}
		}

        public static void LogInnerException(this Exception exception)
        {
            // An exception with no inner exception logs nothing.
            if (exception.InnerException == null)
                return;

            var mostInner = GetInnerMostException(exception);
            SupervisorLog.Warning("InnerException", mostInner, nameof(LogInnerException));
        }

        /// <summary>
        /// Follows InnerException links until one is null, so a root with no inner exception is
        /// returned as it is. For A wrapping B wrapping C, the result is C.
        /// </summary>
        public static Exception GetInnerMostException(Exception root)
        {
            var current = root;
            var inner = root.InnerException;
            while (inner != null)
            {
                current = inner;
                inner = current.InnerException;
            }

            return current;
        }
    }
}
