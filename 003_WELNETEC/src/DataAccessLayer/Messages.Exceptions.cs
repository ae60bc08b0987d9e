/*
 * Declares two exception types that add nothing to System.Exception beyond its parameterless and
 * message-only constructors, so callers can catch them by type.
 */
using System;
namespace WELNETEC.DataAccessLayer
{
    #region EAbortSubmit
    /// <summary>
    /// The message, when given, is passed unchanged to the base constructor.
    /// </summary>
    public class EAbortSubmit : System.Exception
    {
        /// <summary>Class initializer </summary> 
        public EAbortSubmit()
			: base()
		{
		}

        /// <summary>Class initializer </summary> 
        public EAbortSubmit(string strMessage) :
            base(strMessage)
		{
		}
    }
    #endregion

    #region SaveGraphicsException
    public class SaveGraphicsException : System.Exception
    {
        /// <summary>Class initializer </summary> 
        public SaveGraphicsException()
			: base()
		{
		}

        /// <summary>Class initializer </summary> 
        public SaveGraphicsException(string strMessage) :
            base(strMessage)
		{
		}
    }
    #endregion

}
