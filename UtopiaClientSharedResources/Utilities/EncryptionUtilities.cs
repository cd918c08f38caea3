/*
 * Encrypt and Decrypt both get their Aes from CreateAes, which derives the same 256-bit key on
 * every call. The key comes from PASSPHRASE, SALT and ITERATIONS through Rfc2898DeriveBytes, which
 * uses SHA-1 by default. Only the IV differs from call to call. Any process using this class can
 * read back what another wrote. Changing any of the three constants leaves files written earlier
 * undecryptable.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UtopiaClientSharedResources.Utilities
{
    /// <summary>
    /// Reversible encryption of the clients' local files (settings, tokens): AES with a key derived
    /// from a fixed passphrase; the output is Base64 of the IV followed by the cipher text.
    /// Decrypt throws on text that this class did not produce.
    /// </summary>
    public static class EncryptionUtilities
    {
        private const string PASSPHRASE = "UtopiaClientSharedResources.LocalFiles";
        private static readonly byte[] SALT = Encoding.UTF8.GetBytes("Zenvivo.Client");
        private const int ITERATIONS = 1000;

        public static string Encrypt(string plainText)
        {
            using (var aes = CreateAes())
            {
                // A new random IV on each call makes the same text encrypt differently every time.
                // The IV is written unencrypted ahead of the cipher text so that Decrypt can find
                // it.
                aes.GenerateIV();
                using (var output = new MemoryStream())
                {
                    output.Write(aes.IV, 0, aes.IV.Length);
                    // Disposing the CryptoStream flushes the final padded block, so ToArray has to
                    // come after this using block.
                    using (var cryptoStream = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        var bytes = Encoding.UTF8.GetBytes(plainText);
                        cryptoStream.Write(bytes, 0, bytes.Length);
                    }

                    // For example, 5 bytes of text give a 16-byte IV plus one 16-byte block: 32
                    // bytes, or 44 Base64 characters.
                    return Convert.ToBase64String(output.ToArray());
                }
            }
        }

        public static string Decrypt(string encryptedText)
        {
            var bytes = Convert.FromBase64String(encryptedText);
            using (var aes = CreateAes())
            {
                // BlockSize is 128 bits, so the first 16 bytes are the IV. Input shorter than 16
                // bytes makes Array.Copy throw.
                var iv = new byte[aes.BlockSize / 8];
                Array.Copy(bytes, iv, iv.Length);
                aes.IV = iv;
                // The rest of the array is read in place as the cipher text.
                using (var input = new MemoryStream(bytes, iv.Length, bytes.Length - iv.Length))
                using (var cryptoStream = new CryptoStream(input, aes.CreateDecryptor(), CryptoStreamMode.Read))
                using (var reader = new StreamReader(cryptoStream, Encoding.UTF8))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        private static Aes CreateAes()
        {
            var aes = Aes.Create();
            using (var keyDerivation = new Rfc2898DeriveBytes(PASSPHRASE, SALT, ITERATIONS))
            {
                // A 32-byte key selects AES-256.
                aes.Key = keyDerivation.GetBytes(32);
            }

            return aes;
        }
    }
}
