using System.Data.SqlClient;
using System.Runtime.Serialization;
using System.Security;
using System.Text;
using System.Xml;

using Solrovia.Unison.Common.Helpers;
using Solrovia.Unison.Common.SmartMessaging.Utility;

namespace Solrovia.Unison.Common.DatabaseConnection;

/// <summary>
/// The Primary (main) and Log database connection strings. A SQL login's password is stored in
/// the strings encrypted with <see cref="CredentialKey"/>.
/// </summary>
[DataContract]
public abstract class DatabaseConnectionInfo
{
   /// <summary>
   /// Key of the passwords stored in the connection strings.
   /// </summary>
   public const string CredentialKey = "Solrovia.Unison.DatabaseConnection";

   [DataMember]
   public string MainConnectionString { get; protected set; } = string.Empty;

   [DataMember]
   public string LogConnectionString { get; protected set; } = string.Empty;

   public string MainConnectionStringWithoutUserAndPassword => GetMainCSWithoutUserAndPassword();

   public string LogConnectionStringWithoutUserAndPassword => GetLogCSWithoutUserAndPassword();

   /// <summary>
   /// Drops whatever a derived class keeps built from the strings.
   /// </summary>
   protected virtual void ClearCachedData()
   {
   }

   protected virtual string GetMainCSWithoutUserAndPassword() => WithoutUserAndPassword(MainConnectionString);

   protected virtual string GetLogCSWithoutUserAndPassword() => WithoutUserAndPassword(LogConnectionString);

   protected virtual (string username, SecureString password) GetMainCSUserAndPassword() => UserAndPassword(MainConnectionString);

   protected virtual (string username, SecureString password) GetLogCSUserAndPassword() => UserAndPassword(LogConnectionString);

   protected static void ClearBuilderUserIdAndPassword(SqlConnectionStringBuilder builder)
   {
      builder.Remove("User ID");
      builder.Remove("Password");
   }

   private static string WithoutUserAndPassword(string connectionString)
   {
      var builder = new SqlConnectionStringBuilder(connectionString);
      ClearBuilderUserIdAndPassword(builder);
      return builder.ToString();
   }

   /// <summary>
   /// The user is null with integrated security or without a user; the password is decrypted.
   /// </summary>
   private static (string username, SecureString password) UserAndPassword(string connectionString)
   {
      var builder = new SqlConnectionStringBuilder(connectionString);
      if (builder.IntegratedSecurity || string.IsNullOrWhiteSpace(builder.UserID))
         return (null, null);
      var password = string.IsNullOrEmpty(builder.Password)
         ? string.Empty.ConvertToSecureString()
         : Tools.Decrypt(builder.Password, CredentialKey.ConvertToSecureString());
      return (builder.UserID, password);
   }

   /// <summary>
   /// The data-contract XML of this info; encrypted as a whole when a password is given.
   /// </summary>
   public virtual string Serialize(string password = null)
   {
      var output = new StringBuilder();
      using (var writer = XmlWriter.Create(output))
         new DataContractSerializer(GetType()).WriteObject(writer, this);
      return password == null ? output.ToString() : Tools.Encrypt(output.ToString().ConvertToSecureString(), password.ConvertToSecureString());
   }

   protected static T DeserializeCore<T>(string encryptedData, string password = null) where T : DatabaseConnectionInfo
   {
      var xml = password == null ? encryptedData : Tools.Decrypt(encryptedData, password.ConvertToSecureString()).ConvertToUnsecureString();
      using var reader = XmlReader.Create(new StringReader(xml));
      var info = (T)new DataContractSerializer(typeof(T)).ReadObject(reader);
      info.ClearCachedData();
      return info;
   }
}
