/*
 * Saves and loads serial-port settings as indented JSON in portsettings.dat inside
 * AppPathHelper.DataFolder, and falls back to built-in defaults.
 */
using QuanoTro.Helpers;
using QuanoTro.Models;
using System.Text.Json;

namespace QuanoTro.Services
{
    public class PortSettingsFileService
    {
        private readonly JsonSerializerOptions _options = new JsonSerializerOptions
        {
            WriteIndented = true
        };
        public void Save(PortSettingsModel model)
        {
            if (!Directory.Exists(AppPathHelper.DataFolder))
                Directory.CreateDirectory(AppPathHelper.DataFolder);
            var json = JsonSerializer.Serialize(model, _options);
            var filePath = Path.Combine(AppPathHelper.DataFolder, "portsettings.dat");
            File.WriteAllText(filePath, json);
        }

        /// <summary>
        /// A missing file, or a file holding JSON null, yields the defaults; malformed JSON still
        /// throws from Deserialize.
        /// </summary>
        public PortSettingsModel Load()
        {
            var filePath = Path.Combine(AppPathHelper.DataFolder, "portsettings.dat");
            if (!File.Exists(filePath))
                return GetDefault();
            var json = File.ReadAllText(filePath);
            return JsonSerializer.Deserialize<PortSettingsModel>(json)
                   ?? GetDefault();
        }

        /// <summary>
        /// The defaults are COM1 at 4800 baud, 8 data bits, one stop bit, no parity and no
        /// handshake, with stop bits, parity and handshake kept as strings.
        /// </summary>
        private PortSettingsModel GetDefault()
        {
            return new PortSettingsModel
            {
                PortName = "COM1",
                BaudRate = 4800,
                DataBits = 8,
                StopBits = "One",
                Parity = "None",
                Handshake = "None"
            };
        }
    }
}
