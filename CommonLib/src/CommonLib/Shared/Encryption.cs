/*
 * Encrypts and decrypts text with AES, using a key and IV that both come from a password and a
 * random salt through PBKDF2 (Rfc2898DeriveBytes). EncryptString writes the salt first and the
 * ciphertext after it, then Base64-encodes the whole. DecryptString splits that layout apart
 * again, so both methods must share CreateAes, the salt length and the iteration count.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace CommonLib.Shared
{
    /// <summary>
    /// Passwortbasierte, umkehrbare Verschluesselung von Texten (AES, Ergebnis als Base64-Text).
    /// </summary>
    public static class Encryption
    {
        /// <summary>
        /// Changing either constant makes every string encrypted earlier impossible to decrypt.
        /// </summary>
        private const int SALT_LAENGE = 16;
        private const int ITERATIONEN = 1000;

        public static string EncryptString(string plainText, string password)
        {
            byte[] salt = new byte[SALT_LAENGE];
            using (var rng = RandomNumberGenerator.Create())
                rng.GetBytes(salt);

            using (Aes aes = CreateAes(password, salt))
            using (var ms = new MemoryStream())
            {
                // The salt is written in front, unencrypted, so decryption can derive the same key
                // again; it goes in before the CryptoStream starts writing.
                ms.Write(salt, 0, salt.Length);
                using (var cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    byte[] data = Encoding.UTF8.GetBytes(plainText);
                    cs.Write(data, 0, data.Length);
                }
                // Runs after the CryptoStream is disposed, which writes the final padded block;
                // MemoryStream.ToArray still works on the closed stream.
                return Convert.ToBase64String(ms.ToArray());
            }
        }

        /// <summary>
        /// Wirft eine CryptographicException, wenn das Passwort nicht passt.
        /// </summary>
        public static string DecryptString(string cipherText, string password)
        {
            byte[] all = Convert.FromBase64String(cipherText);
            byte[] salt = new byte[SALT_LAENGE];
            // Input shorter than the salt length makes this copy throw before any decryption is
            // tried.
            Array.Copy(all, salt, SALT_LAENGE);

            using (Aes aes = CreateAes(password, salt))
            using (var ms = new MemoryStream())
            {
                using (var cs = new CryptoStream(ms, aes.CreateDecryptor(), CryptoStreamMode.Write))
                    cs.Write(all, SALT_LAENGE, all.Length - SALT_LAENGE);
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        private static Aes CreateAes(string password, byte[] salt)
        {
            var key = new Rfc2898DeriveBytes(password, salt, ITERATIONEN);
            Aes aes = Aes.Create();
            // Key and IV are read in sequence from one derivation: the first 32 bytes form the key
            // (AES-256) and the next 16 form the IV, so this order must match on both sides.
            aes.Key = key.GetBytes(32);
            aes.IV = key.GetBytes(16);
            return aes;
        }
    }
}
