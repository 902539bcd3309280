/*
 * Holds what the whole program shares: the company profile's controller.
 */
namespace QuanoTro.Controllers
{
    public class AppController
    {
        public CompanyController CompanyController { get; private set; }

        public void Initialize()
        {
            CompanyController = new CompanyController();
            CompanyController.Load();
        }
    }
}
