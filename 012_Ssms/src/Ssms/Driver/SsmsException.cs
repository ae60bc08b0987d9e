/*
 * Exception carrying the same reason and communication-error fields as Ack.
 */
using System;

namespace SSMS.Driver
{
    public class SsmsException : Exception
    {
        public bool IsCommunicationError { get; private set; }
        public string FailureReason { get; private set; }
        
        public SsmsException(string failureReason, bool isCommunicationError = false)
        {
            // The reason is not passed to the base constructor, so Message keeps the default text.
            FailureReason = failureReason;
            IsCommunicationError = isCommunicationError;
        }
    }
}
