/*
 * Encrypts and decrypts SecureString text with AES. The key is 256 bits, derived by PBKDF2 from
 * the password and a random 16-byte salt. Encrypt's base64 output holds the salt, IV and cipher
 * text in that order, and Decrypt splits the bytes apart in the same order.
 */
using System.Security;
using System.Security.Cryptography;
using System.Text;

using Solrovia.Unison.Common.Helpers;

namespace Solrovia.Unison.Common.SmartMessaging.Utility;

public static class Tools
{
   private const int SaltSize = 16;
   private const int Iterations = 10000;

   /// <summary>
   /// AES with a key derived from the password; the result is base64 of salt, IV and cipher text.
   /// </summary>
   public static string Encrypt(SecureString data, SecureString password)
   {
      var salt = new byte[SaltSize];
      using (var rng = RandomNumberGenerator.Create())
         rng.GetBytes(salt);
      using var aes = CreateAes(password, salt);
      aes.GenerateIV();
      using var encryptor = aes.CreateEncryptor();
      var plain = Encoding.UTF8.GetBytes(data.ConvertToUnsecureString());
      var cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
      return Convert.ToBase64String(salt.Concat(aes.IV).Concat(cipher).ToArray());
   }

   public static SecureString Decrypt(string encryptedData, SecureString password)
   {
      var bytes = Convert.FromBase64String(encryptedData);
      var salt = bytes.Take(SaltSize).ToArray();
      using var aes = CreateAes(password, salt);
      // With AES's 16-byte block, the IV is bytes 16 to 31 and the cipher text starts at offset
      // 32. For 64 decoded bytes, the last 32 are decrypted.
      aes.IV = bytes.Skip(SaltSize).Take(aes.BlockSize / 8).ToArray();
      var offset = SaltSize + aes.BlockSize / 8;
      using var decryptor = aes.CreateDecryptor();
      return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(bytes, offset, bytes.Length - offset)).ConvertToSecureString();
   }

   private static Aes CreateAes(SecureString password, byte[] salt)
   {
      var aes = Aes.Create();
      using var derive = new Rfc2898DeriveBytes(password.ConvertToUnsecureString(), salt, Iterations);
      // 32 bytes give an AES-256 key. Decrypt derives the same key only from the same password and
      // the salt stored at the front of the data.
      aes.Key = derive.GetBytes(32);
      return aes;
   }
}
