/*
 * Carries the outcome of a protocol call: an Ack starts out successful with an empty reason,
 * Failed switches it to failure with a reason and communication-error flag, and Ack<T> adds a
 * payload.
 */
namespace SSMS.Driver.Protocol
{
    public class Ack
    {
        public bool Successful { get; private set; }
        public bool IsCommunicationError { get; private set; }
        public string FailureReason { get; private set; }
        
        public Ack()
        {
            Successful = true;
            FailureReason = string.Empty;
        }

        public void Failed(string failureReason, bool isCommunicationError = false)
        {
            Successful = false;
            FailureReason = failureReason;
            IsCommunicationError = isCommunicationError;
        }

        /// <summary>
        /// Lets callers test an Ack directly in a condition.
        /// </summary>
        public static implicit operator bool(Ack ack)
        {
            return ack.Successful;
        }
    }
    
    public class Ack<T> : Ack
    {
        public T Data { get; set; }

        public Ack()
            : base()
        {
        }
    }
}
