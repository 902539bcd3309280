/*
 * Hands the report titles on to ReportFileService.
 */
using QuanoTro.Models;
using QuanoTro.Services;

namespace QuanoTro.Controllers
{
    public class ReportSettingController
    {
        /// <summary>
        /// One ReportFileService per controller, and both calls pass straight to it.
        /// </summary>
        private readonly ReportFileService _service = new ReportFileService();

        public ReportSettingModel LoadReport() => _service.Load();

        public void SaveReport(ReportSettingModel model) => _service.Save(model);
    }
}
