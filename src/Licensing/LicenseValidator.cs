/*
 * Accepts a licence only when it is activated, was issued for this machine, and its key is the
 * project's key hash of that machine ID.
 */
using QuanoTro.Models;
using QuanoTro.Services;

namespace QuanoTro.Licensing
{
    public static class LicenseValidator
    {
        public static bool Validate(LicenseInfo? lic)
        {
            if (lic == null || !lic.IsActivated)
                return false;

            if (lic.MachineId != MachineFingerprint.Get())
                return false;

            return lic.LicenseKey == CryptoService.Hash(lic.MachineId);
        }
    }
}
