/*
 * Attach an error handler that takes a nullable int and an Exception, then call
 * PerformStatusSetup.
 */
using System;

namespace Solrovia.Unison.Driver.Status.Engine
{
    internal interface IStatusSetupProcessor
    {
        IStatusSetupProcessor WithErrorHandler(Action<int?, Exception> errorHandler);
        void PerformStatusSetup();
    }
}
