/*
 * The seven report titles set in Report Setup; they caption the calculator's inputs and the
 * report columns C1 to C7.
 */
namespace QuanoTro.Models
{
    public class ReportSettingModel
    {
        public string ReportTitle1 { get; set; }
        public string ReportTitle2 { get; set; }
        public string ReportTitle3 { get; set; }
        public string ReportTitle4 { get; set; }
        public string ReportTitle5 { get; set; }
        public string ReportTitle6 { get; set; }
        public string ReportTitle7 { get; set; }
    }
}
