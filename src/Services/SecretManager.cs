using System.Security.Cryptography;
using System.Text;

namespace BelraDex.Desktop.POS.Services
{
    /// <summary>
    /// Reads an encrypted settings file: a 16-byte IV followed by the AES-256-CBC (PKCS7)
    /// ciphertext of the settings JSON, keyed by the SHA-256 of BELRADEX_SECRETS_KEY.
    /// </summary>
    public static class SecretManager
    {
        public const string KeyVariable = "BELRADEX_SECRETS_KEY";

        public static string DecryptSecrets(string fileName)
        {
            var secret = Environment.GetEnvironmentVariable(KeyVariable);
            if (string.IsNullOrEmpty(secret))
            {
                throw new InvalidOperationException(KeyVariable + " is not set");
            }

            byte[] data = File.ReadAllBytes(fileName);
            using var sha = SHA256.Create();
            using var aes = Aes.Create();
            aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(secret));
            aes.IV = data.Take(16).ToArray();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            using var decryptor = aes.CreateDecryptor();
            return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 16, data.Length - 16));
        }
    }
}
