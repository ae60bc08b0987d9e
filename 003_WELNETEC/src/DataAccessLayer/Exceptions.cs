/*
 * Defines an exception family rooted in ENIMException, which is itself an
 * InvalidOperationException, so callers can catch the whole family or the framework base type.
 * EConnectionFail and EAuthorizationFailed derive from it directly, EMaintenanceMode derives from
 * EConnectionFail, and EHistoryUnsyncronized carries the Subscriber it was raised for. Every type
 * is marked Serializable and has a protected (SerializationInfo, StreamingContext) constructor
 * that passes straight to its base.
 */
using WELNETEC.Properties;
using System;
using System.Runtime.Serialization;

namespace WELNETEC.DataAccessLayer
{
    [Serializable]
    public class ENIMException : InvalidOperationException
    {
        /// <summary>
        /// Passes a null inner exception through the two-argument constructor.
        /// </summary>
        public ENIMException(string strMessage) : this(strMessage, null) { }
        public ENIMException(string strMessage, Exception pInnerException)
            : base(strMessage, pInnerException)
        {
        }
        //This constructor is needed for serialization.
        protected ENIMException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class EHistoryUnsyncronized : ENIMException
    {
        /// <summary>
        /// Read only by the private Subscriber property. GetObjectData is not overridden and the
        /// serialization constructor does not restore it, so it is null after deserialization. It
        /// is also null when the public (message, inner) constructor is used.
        /// </summary>
        private readonly Subscriber m_pSubscriber;

        internal EHistoryUnsyncronized(Subscriber pSubscriber)
            : base("Subscriber out of sync with history")
        {
            m_pSubscriber = pSubscriber;
        }

        private Subscriber Subscriber
        {
            get { return m_pSubscriber; }
        }

        //This constructor is needed for serialization.
        public EHistoryUnsyncronized(string message, Exception inner) : base(message, inner) { }
        protected EHistoryUnsyncronized(SerializationInfo info,StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class EConnectionFail : ENIMException
    {
        /// <summary>
        /// Takes the inner exception's Message as its own, so pInnerException must not be null: its
        /// Message is read before the base constructor runs.
        /// </summary>
        internal EConnectionFail(Exception pInnerException)
            : base(pInnerException.Message, pInnerException)
        {
        }
        //This constructor is needed for serialization.
        public EConnectionFail(string message, Exception inner) : base(message, inner) { }
        protected EConnectionFail(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class EMaintenanceMode : EConnectionFail
    {
        /// <summary>
        /// Built from a message with a null inner exception, yet still a subtype of
        /// EConnectionFail, so catch blocks for EConnectionFail also receive it.
        /// </summary>
        public EMaintenanceMode(string strMessage) : base(strMessage, null) { }
        //This constructor is needed for serialization.
        public EMaintenanceMode(string message, Exception inner) : base(message, inner) { }
        protected EMaintenanceMode(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class EAuthorizationFailed : ENIMException
    {
        /// <summary>
        /// The parameterless and inner-only forms take their message from the AuthorizationFailed
        /// resource string, and all four constructors route to the (message, inner) one.
        /// </summary>
        public EAuthorizationFailed() : this(Resources.AuthorizationFailed, null) { }
        public EAuthorizationFailed(string message) : this(message, null) { }
        public EAuthorizationFailed(Exception inner) : this(Resources.AuthorizationFailed, inner) { }
        public EAuthorizationFailed(string message, Exception inner) : base(message, inner) { }
        protected EAuthorizationFailed(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
