using System.Data.SqlClient;
using System.Security;

namespace Solrovia.Unison.Common.Helpers;

public static class ConnectionStringExtensions
{
   private const string UnisonClientLogin = "UnisonClient";

   private static readonly string[] LocalHostNames = { "localhost", ".", "(local)", "127.0.0.1", "::1", "(localdb)" };

   /// <summary>
   /// True when the server part of the data source (before any "\instance" or ",port") names this
   /// machine in a way other machines can't reach.
   /// </summary>
   public static bool IsDataSourceLocalHost(this SqlConnectionStringBuilder builder)
   {
      var server = (builder.DataSource ?? string.Empty).Trim();
      if (server.StartsWith("tcp:", StringComparison.OrdinalIgnoreCase))
         server = server.Substring(4);
      server = server.Split('\\', ',')[0].Trim();
      return LocalHostNames.Any(n => string.Equals(n, server, StringComparison.OrdinalIgnoreCase));
   }

   public static bool IsUnisonClientLogin(this SqlConnectionStringBuilder builder)
   {
      return !builder.IntegratedSecurity && string.Equals(builder.UserID, UnisonClientLogin, StringComparison.OrdinalIgnoreCase);
   }

   /// <summary>
   /// A connection is custom when it sets anything beyond server, database and login.
   /// </summary>
   public static bool IsCustomConnection(this SqlConnectionStringBuilder builder)
   {
      var standardKeys = new[] { "Data Source", "Initial Catalog", "Integrated Security", "User ID", "Password" };
      return builder.Keys.Cast<string>().Any(k => !standardKeys.Contains(k, StringComparer.OrdinalIgnoreCase));
   }

   public static SecureString ConvertToSecureString(this string value)
   {
      var secure = new SecureString();
      foreach (var c in value ?? string.Empty)
         secure.AppendChar(c);
      secure.MakeReadOnly();
      return secure;
   }

   public static string ConvertToUnsecureString(this SecureString value)
   {
      return value == null ? string.Empty : new System.Net.NetworkCredential(string.Empty, value).Password;
   }
}
