/*
 * The shared data folder (the common application-data folder plus QuanoTro) that holds the
 * settings files.
 */
namespace QuanoTro.Helpers
{
    public static class AppPathHelper
    {
        public static readonly string DataFolder =
            Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                "QuanoTro");

        public static readonly string ReportFile = Path.Combine(DataFolder, "reportsettings.dat");
    }
}
