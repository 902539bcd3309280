/*
 * Keeps the company profile as indented JSON in company.dat inside AppPathHelper.DataFolder.
 * Company stays null until a profile is stored.
 */
using QuanoTro.Helpers;
using QuanoTro.Models;
using System.Text.Json;

namespace QuanoTro.Controllers
{
    public class CompanyController
    {
        private static readonly string FilePath = Path.Combine(AppPathHelper.DataFolder, "company.dat");

        public CompanyInfo Company { get; private set; }

        public void Load()
        {
            Company = File.Exists(FilePath)
                ? JsonSerializer.Deserialize<CompanyInfo>(File.ReadAllText(FilePath))
                : null;
        }

        public void Save(CompanyInfo company)
        {
            Directory.CreateDirectory(AppPathHelper.DataFolder);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(company, new JsonSerializerOptions { WriteIndented = true }));
            Company = company;
        }
    }
}
