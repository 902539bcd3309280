/*
 * The activation record that LicenseStorageService keeps and LicenseValidator checks.
 */
namespace QuanoTro.Models
{
    public class LicenseInfo
    {
        public string MachineId { get; set; }
        public string LicenseKey { get; set; }
        public DateTime ActivatedOn { get; set; }
        public bool IsActivated { get; set; }
    }
}
