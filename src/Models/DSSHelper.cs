/*
 * Persists per-user Exchange gadget settings in the Dynamic Data Store. Records are keyed by
 * YourEpiUserName. The master password is TripleDES-encrypted on Save and decrypted on
 * LoadSettings, using a key hashed from a fixed string. The file also holds a string-joining
 * extension and the view model the controller passes to its views.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using EPiServer.Data;
using EPiServer.Data.Dynamic;
using EPiServer.Models.Exchange;

namespace BiggieSmalls.Models
{
    public class DSSHelper
    {
        private static readonly string key = "ENCRYPTION_KEY_PLACEHOLDER";
        /// <summary>
        /// This holds the store from the latest GadgetSettingsStore call and is reassigned on each
        /// call.
        /// </summary>
        public static DynamicDataStore<Settings> store;

        public static Settings LoadSettings(string username)
        {
            // Only the first record whose YourEpiUserName matches is used.
            Settings siteSettings = GadgetSettingsStore().Find("YourEpiUserName", username).FirstOrDefault();

            // When no record exists, a new Settings is returned, so callers never receive null.
            if (siteSettings == null)
            {
                siteSettings = new Settings();
            }
            // Decryption errors are swallowed and MasterPassWord is left as loaded. This covers a
            // new Settings with a null password and a value that is not valid ciphertext.
            try
            {
                siteSettings.MasterPassWord = DecryptMessage(siteSettings.MasterPassWord, key);
            }
            catch { }
            return siteSettings;
        }

        public static void Save(Settings settings)
        {
            // A null password is saved without encryption.
            if (!string.IsNullOrEmpty(key) && settings.MasterPassWord != null)
                settings.MasterPassWord = EncryptMessage(settings.MasterPassWord, key);

            GadgetSettingsStore().Save(settings);
        }


        public static DynamicDataStore<Settings> GadgetSettingsStore()
        {
            store = DynamicDataStore<Settings>.CreateStore("ExchangeUsers", true);
            return store;
        }


        private static string EncryptMessage(string plainMessage, string password)
        {
            var des = new TripleDESCryptoServiceProvider { IV = new byte[8] };
            // Mono has no PasswordDeriveBytes.CryptDeriveKey; for ("RC2", "MD5", 128) it gave the MD5 hash of the password.
            des.Key = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(password));

            var ms = new MemoryStream(plainMessage.Length * 2);
            var encStream = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write);

            var plainBytes = Encoding.UTF8.GetBytes(plainMessage);
            encStream.Write(plainBytes, 0, plainBytes.Length);
            // FlushFinalBlock writes the padded final block; reading ms before this call would
            // miss it. The output is a whole number of 8-byte blocks, so a 5-byte password gives 8
            // bytes, which is 12 Base64 characters.
            encStream.FlushFinalBlock();

            var encryptedBytes = new byte[ms.Length];
            ms.Position = 0;
            ms.Read(encryptedBytes, 0, (int)ms.Length);
            encStream.Close();
            return Convert.ToBase64String(encryptedBytes);
        }

        private static string DecryptMessage(string encryptedBase64, string password)
        {
            var des = new TripleDESCryptoServiceProvider { IV = new byte[8] };
            // Mono has no PasswordDeriveBytes.CryptDeriveKey; for ("RC2", "MD5", 128) it gave the MD5 hash of the password.
            des.Key = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(password));

            var encryptedBytes = Convert.FromBase64String(encryptedBase64);

            // The capacity is only an initial size, and the stream grows if needed.
            var ms = new MemoryStream(encryptedBase64.Length);
            var decStream = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Write);
            decStream.Write(encryptedBytes, 0, encryptedBytes.Length);
            decStream.FlushFinalBlock();

            var plainBytes = new byte[ms.Length];
            ms.Position = 0;
            ms.Read(plainBytes, 0, (int)ms.Length);
            decStream.Close();
            // The decryptor strips the padding, so the buffer holds exactly the original UTF-8
            // bytes.
            return Encoding.UTF8.GetString(plainBytes);
        }

    }
    public static class IEnumerableTExtensions
    {
        /// <summary>
        /// Joins func(item) for each item with the separator between them. For example, {1,2,3}
        /// with "," and x =&gt; x.ToString() gives "1,2,3". A null or empty sequence gives an empty
        /// string.
        /// </summary>
        public static string StringJoin<T>(this IEnumerable<T> items, string separator, Func<T, string> func)
        {
            StringBuilder builder = new StringBuilder();
            bool isFirst = true;

            if (items == null)
                return string.Empty;

            foreach (T item in items)
            {
                if (!isFirst)
                    builder.Append(separator);
                builder.Append(func(item));
                isFirst = false;
            }

            return builder.ToString();
        }
    }
    /// <summary>
    /// This is the view model for the calendar views: the user's name plus that user's settings
    /// record.
    /// </summary>
    public class ExchangeUserInfo
    {
        public string uniqueID { get; set; }
        public Settings settings { get; set; }
    }
}
