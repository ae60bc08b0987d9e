using System.Net;
using System.Security;

namespace WELNETEC.Support
{
    public static class SecureStringExtensions
    {
        /// <summary>
        /// Null gives null; otherwise the plain text comes back as an ordinary string.
        /// </summary>
        public static string ConvertSecureStringToString(this SecureString value)
        {
            return value == null ? null : new NetworkCredential(string.Empty, value).Password;
        }
    }
}
