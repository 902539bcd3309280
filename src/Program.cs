/*
 * Startup sequence that runs each gate in order and exits quietly if any one fails. It initialises
 * the UI defaults and the database, then shows a splash for about 1.5 seconds. Next it checks the
 * stored license, offering activation if needed. It builds the controller and requires a company
 * profile. Only then does it run the main window. Any exception is shown in an error box and ends
 * the app.
 */
using QuanoTro.Controllers;
using QuanoTro.Licensing;
using QuanoTro.Services;
using QuanoTro.Views;

namespace QuanoTro;

static class Program
{
    [STAThread]
    static void Main()
    {
        try
        {
            ApplicationConfiguration.Initialize();
            DatabaseService.Initialize();

            // Splash
            using(var splash = new SplashForm()){ splash.Show(); Application.DoEvents(); Thread.Sleep(1500); }

            // License check
            if(!LicenseValidator.Validate(LicenseStorageService.Load()))
            {
                using(var dlg = new LicenseActivationForm()) if(dlg.ShowDialog()!=DialogResult.OK) return;
                // An OK result is not enough: the license is loaded from storage and validated
                // again, so the activation dialog must have persisted a valid one.
                if(!LicenseValidator.Validate(LicenseStorageService.Load()))
                { MessageBox.Show("Application not activated"); return; }
            }

            var ctrl = new AppController(); ctrl.Initialize();

            // Company
            if(ctrl.CompanyController.Company == null)
            {
                // The app ends if the dialog is cancelled or leaves no result, so the main window
                // never opens without a saved company.
                using(var d = new CompanySetupForm(null)) if(d.ShowDialog()!=DialogResult.OK || d.Result==null)
                { MessageBox.Show("Company profile is required."); return; }
                else ctrl.CompanyController.Save(d.Result);
            }

            Application.Run(new MainForm(ctrl));
        }
        catch(Exception ex) { MessageBox.Show("Application failed to start.\n\n"+ex.Message,"Startup Error",MessageBoxButtons.OK,MessageBoxIcon.Error); }
    }
}
