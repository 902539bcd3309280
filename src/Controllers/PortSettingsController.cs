/*
 * Hands the serial-port settings on to PortSettingsFileService.
 */
using QuanoTro.Models;
using QuanoTro.Services;

namespace QuanoTro.Controllers
{
    /// <summary>
    /// Each controller creates its own PortSettingsFileService. Load and Save pass straight
    /// through, so that service alone chooses where the settings live and how they are stored.
    /// </summary>
    public class PortSettingsController
    {
        private readonly PortSettingsFileService _service = new PortSettingsFileService();

        public PortSettingsModel Load() => _service.Load();

        public void Save(PortSettingsModel model) => _service.Save(model);
    }
}
