/*
 * Identifies this machine for licensing: a SHA-256 of the machine name and the operating
 * system's machine ID (where the system keeps one), shown as five groups of four hex digits.
 */
using System.Security.Cryptography;
using System.Text;

namespace QuanoTro.Licensing
{
    public static class MachineFingerprint
    {
        private static readonly string[] MachineIdFiles = { "/etc/machine-id", "/var/lib/dbus/machine-id" };

        public static string Get()
        {
            string systemId = MachineIdFiles.Where(File.Exists).Select(f => File.ReadAllText(f).Trim()).FirstOrDefault() ?? "";

            using var sha = SHA256.Create();
            var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "|" + systemId));
            var hex = BitConverter.ToString(hash, 0, 10).Replace("-", "");

            return string.Join("-", Enumerable.Range(0, 5).Select(i => hex.Substring(i * 4, 4)));
        }
    }
}
