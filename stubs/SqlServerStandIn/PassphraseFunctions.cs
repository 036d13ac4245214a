// Stand-in for SQL Server: SQL Server can't run on these machines, so this ADO.NET provider runs the
// site's T-SQL on SQLite (Mono.Data.Sqlite). Production uses System.Data.SqlClient instead.
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    /// <summary>
    /// ENCRYPTBYPASSPHRASE / DECRYPTBYPASSPHRASE as SQLite functions. The blob is a random IV (16 bytes),
    /// the AES-256-CBC ciphertext, then 16 bytes of HMAC-SHA256 over both; the keys are SHA-256 hashes
    /// of the passphrase. A wrong passphrase or damaged data decrypts to NULL, as in SQL Server.
    /// Decryption returns the plaintext as UTF-8 text (SQL Server returns varbinary).
    /// </summary>
    static class PassphraseFunctions
    {
        internal static void Register()
        {
            SqliteFunction.RegisterFunction(typeof(EncryptByPassphrase));
            SqliteFunction.RegisterFunction(typeof(DecryptByPassphrase));
        }

        static bool IsNull(object v) { return v == null || v is DBNull; }

        static byte[] Key(object passphrase, string purpose)
        {
            string text = purpose + ":" + Convert.ToString(passphrase, CultureInfo.InvariantCulture);
            using (var sha = SHA256.Create()) return sha.ComputeHash(Encoding.UTF8.GetBytes(text));
        }

        static Aes Cipher(object passphrase)
        {
            Aes aes = Aes.Create();
            aes.Key = Key(passphrase, "aes");
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            return aes;
        }

        static byte[] Mac(object passphrase, byte[] data, int count)
        {
            using (var hmac = new HMACSHA256(Key(passphrase, "mac")))
            {
                byte[] mac = new byte[16];
                Array.Copy(hmac.ComputeHash(data, 0, count), mac, 16);
                return mac;
            }
        }

        internal static object Encrypt(object passphrase, object text)
        {
            if (IsNull(passphrase) || IsNull(text)) return DBNull.Value;
            byte[] plain = text as byte[] ?? Encoding.UTF8.GetBytes(Convert.ToString(text, CultureInfo.InvariantCulture));
            using (Aes aes = Cipher(passphrase))
            using (ICryptoTransform enc = aes.CreateEncryptor())
            {
                byte[] cipher = enc.TransformFinalBlock(plain, 0, plain.Length);
                byte[] blob = new byte[16 + cipher.Length + 16];
                aes.IV.CopyTo(blob, 0);
                cipher.CopyTo(blob, 16);
                Mac(passphrase, blob, 16 + cipher.Length).CopyTo(blob, 16 + cipher.Length);
                return blob;
            }
        }

        internal static object Decrypt(object passphrase, object data)
        {
            byte[] blob = data as byte[];
            if (IsNull(passphrase) || blob == null || blob.Length < 48 || blob.Length % 16 != 0) return DBNull.Value;
            int body = blob.Length - 16, diff = 0;
            byte[] mac = Mac(passphrase, blob, body);
            for (int i = 0; i < 16; i++) diff |= mac[i] ^ blob[body + i];
            if (diff != 0) return DBNull.Value;
            using (Aes aes = Cipher(passphrase))
            {
                byte[] iv = new byte[16];
                Array.Copy(blob, iv, 16);
                aes.IV = iv;
                try
                {
                    using (ICryptoTransform dec = aes.CreateDecryptor())
                        return Encoding.UTF8.GetString(dec.TransformFinalBlock(blob, 16, body - 16));
                }
                catch (CryptographicException) { return DBNull.Value; }
            }
        }
    }

    [SqliteFunction(Name = "ENCRYPTBYPASSPHRASE", Arguments = 2, FuncType = FunctionType.Scalar)]
    public sealed class EncryptByPassphrase : SqliteFunction
    {
        public override object Invoke(object[] args) { return PassphraseFunctions.Encrypt(args[0], args[1]); }
    }

    [SqliteFunction(Name = "DECRYPTBYPASSPHRASE", Arguments = 2, FuncType = FunctionType.Scalar)]
    public sealed class DecryptByPassphrase : SqliteFunction
    {
        public override object Invoke(object[] args) { return PassphraseFunctions.Decrypt(args[0], args[1]); }
    }
}
