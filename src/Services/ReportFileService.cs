/*
 * Stores the report header settings as indented JSON at AppPathHelper.ReportFile and creates the
 * data folder when it is absent.
 */
using QuanoTro.Helpers;
using QuanoTro.Models;
using System.Text.Json;

namespace QuanoTro.Services
{
    public class ReportFileService
    {
        private readonly JsonSerializerOptions _options = new JsonSerializerOptions
        {
            WriteIndented = true
        };
        public void Save(ReportSettingModel model)
        {
            if (!Directory.Exists(AppPathHelper.DataFolder))
                Directory.CreateDirectory(AppPathHelper.DataFolder);

            var json = JsonSerializer.Serialize(model, _options);

            File.WriteAllText(AppPathHelper.ReportFile, json);
        }

        /// <summary>
        /// A missing file, or one holding JSON null, gives an empty ReportSettingModel instead of
        /// null, so callers can read its properties directly.
        /// </summary>
        public ReportSettingModel Load()
        {
            if (!File.Exists(AppPathHelper.ReportFile))
                return new ReportSettingModel();

            var json = File.ReadAllText(AppPathHelper.ReportFile);

            return JsonSerializer.Deserialize<ReportSettingModel>(json) ?? new ReportSettingModel();
        }
    }
}
