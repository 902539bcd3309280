/*
 * Persists licence info as JSON, encrypted with Windows DPAPI at machine scope, in license.dat
 * under the shared program-data folder, and reads it back.
 */
using QuanoTro.Models;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace QuanoTro.Services
{
    public static class LicenseStorageService
    {
        private static readonly string BasePath =
            Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                "QuanoTro");

        private static readonly string FilePath =
            Path.Combine(BasePath, "license.dat");

        /// <summary>
        /// Errors here are not caught and reach the caller.
        /// </summary>
        public static void Save(LicenseInfo lic)
        {
            Directory.CreateDirectory(BasePath);

            var json = JsonSerializer.Serialize(lic);

            var bytes = Encoding.UTF8.GetBytes(json);

            // LocalMachine scope lets any user account on this computer decrypt the file, while a
            // copy taken to another computer cannot be decrypted.
            var protectedData = System.Security.Cryptography.ProtectedData.Protect(
                bytes,
                null,
                DataProtectionScope.LocalMachine);

            File.WriteAllBytes(FilePath, protectedData);
        }

        /// <summary>
        /// Returns null for every kind of failure alike: no file, data that will not decrypt on
        /// this machine, or JSON that fails to parse.
        /// </summary>
        public static LicenseInfo? Load()
        {
            try
            {
                if (!File.Exists(FilePath))
                    return null;

                var bytes = File.ReadAllBytes(FilePath);

                var unprotected = System.Security.Cryptography.ProtectedData.Unprotect(
                    bytes,
                    null,
                    DataProtectionScope.LocalMachine);

                var json = Encoding.UTF8.GetString(unprotected);

                return JsonSerializer.Deserialize<LicenseInfo>(json);
            }
            catch
            {
                return null;
            }
        }
    }
}
