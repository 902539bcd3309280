/*
 * Hashes a string by appending a fixed secret, taking SHA-256 of the UTF-8 bytes and returning the
 * 32-byte digest as 44 Base64 characters.
 */
using System.Security.Cryptography;
using System.Text;

namespace QuanoTro.Services
{
    public static class CryptoService
    {
        private static readonly string Secret = "<YOUR_SECRET_HERE>";

        public static string Hash(string input)
        {
            using var sha = SHA256.Create();

            var data = Encoding.UTF8.GetBytes(input + Secret);

            return Convert.ToBase64String(sha.ComputeHash(data));
        }
    }
}
