/*
 * Checks the company profile across CompanySetupForm, CompanyController and MainForm. It covers
 * the first-run form's validation messages in order, the phone rule, CompanyInfo.IsValid, the
 * sidebar and menus, and editing the profile from Settings. Persistence is checked each time by a
 * fresh AppController, whose Initialize reads company.dat back through CompanyController.Load.
 */
using QuanoTro.Controllers;
using QuanoTro.Helpers;
using QuanoTro.Models;
using QuanoTro.Views;

namespace QuanoTro.Tests
{
    [Collection("App")]
    public class CompanyTests
    {
        [Fact]
        public void FirstRun_GivesEachValidationMessage_ThenStoresProfileWithCopiedLogo()
        {
            AppData.Reset();
            var app = new AppController();
            app.Initialize();
            // With no company.dat, Load leaves Company null, which is the first-run state.
            Assert.Null(app.CompanyController.Company);

            // A null profile opens the form empty, ready for a new company.
            using var form = Ui.Show(new CompanySetupForm(null));
            var save = (Button)form.AcceptButton;
            string Save() => Ui.Run(save.PerformClick).SingleOrDefault();

            // The messages come one field at a time in the order name, phone, address, logo. Each
            // step fills one field and expects the next message.
            Assert.Equal("Please enter company name.", Save());
            Ui.Field<TextBox>(form, "txtName").Text = "Acme Castings";
            Ui.Field<TextBox>(form, "txtPhone").Text = "12345";
            // Only the start is matched, so the rest of the phone message may change.
            Assert.StartsWith("Please enter a valid Indian phone number.", Save());
            Ui.Field<TextBox>(form, "txtPhone").Text = "+919876543210";
            Assert.Equal("Please enter company address.", Save());
            Ui.Field<TextBox>(form, "txtAddress").Text = "Plot 7, MIDC, Pune";
            Assert.Equal("Please select a company logo.", Save());

            // The file has a .png name but text content. The test expects it refused, picLogo left
            // empty and the logo message still shown.
            var notImage = Path.Combine(Path.GetTempPath(), "not-an-image.png");
            File.WriteAllText(notImage, "text");
            Assert.Equal(new[] { "Please select a valid image file." }, Ui.Run(Ui.Button(form, "Browse Logo").PerformClick, window: Ui.FileAnswer(notImage)));
            Assert.Null(Ui.Field<PictureBox>(form, "picLogo").Image);
            Assert.Equal("Please select a company logo.", Save());

            var logo = Ui.StoredCompany().CompanyController.Company.LogoPath;
            AppData.Reset();
            Ui.Run(Ui.Button(form, "Browse Logo").PerformClick, window: Ui.FileAnswer(logo));
            Assert.NotNull(Ui.Field<PictureBox>(form, "picLogo").Image);
            // A complete form gives no message, closes with DialogResult.OK and offers the profile
            // as Result.
            Assert.Null(Save());
            Assert.Equal(DialogResult.OK, form.DialogResult);

            // The test stores form.Result itself through CompanyController.Save, which writes
            // company.dat and then sets Company.
            app.CompanyController.Save(form.Result);
            var next = new AppController();
            next.Initialize();
            var stored = next.CompanyController.Company;
            Assert.Equal(("Acme Castings", "+919876543210", "Plot 7, MIDC, Pune"), (stored.Name, stored.Phone, stored.Address));
            // The chosen logo is expected under the data folder's logos subfolder, and the file
            // must exist there.
            Assert.Equal(Path.Combine(AppPathHelper.DataFolder, "logos", "acme-logo.png"), stored.LogoPath);
            Assert.True(File.Exists(stored.LogoPath));
        }

        /// <summary>
        /// Accepts a +91 mobile and an 11-digit number starting with 0, and rejects a seven-digit
        /// one.
        /// </summary>
        [Theory]
        [InlineData("+919876543210", true)]
        [InlineData("02223456789", true)]
        [InlineData("1234567", false)]
        public void PhoneCheck_TakesIndianMobilesAndLandlinesOnly(string phone, bool valid)
        {
            using var form = new CompanySetupForm(null);
            // The check is private, so it is reached by reflection under the name
            // IsValidIndianPhone. Renaming the method breaks this test.
            var check = typeof(CompanySetupForm).GetMethod("IsValidIndianPhone", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            Assert.Equal(valid, (bool)check.Invoke(form, new object[] { phone }));
        }

        [Fact]
        public void Profile_IsValidOnlyWithNamePhoneAndAddress()
        {
            // Whitespace counts as missing, just like null, because IsValid uses
            // IsNullOrWhiteSpace.
            Assert.True(new CompanyInfo { Name = "A", Phone = "9876543210", Address = "B" }.IsValid());
            Assert.False(new CompanyInfo { Name = "A", Phone = " ", Address = "B" }.IsValid());
            Assert.False(new CompanyInfo { Name = null, Phone = "9876543210", Address = "B" }.IsValid());
        }

        [Fact]
        public void MainWindow_StartedFromAnotherFolder_ShowsBrand_TitleClock_AndMenus()
        {
            AppData.Reset();
            var app = Ui.StoredCompany();
            // The window is built with the current directory moved to the temp folder, so whatever
            // it loads must not depend on relative paths. The finally puts the directory back so
            // later tests are unaffected.
            Directory.SetCurrentDirectory(Path.GetTempPath());
            MainForm created;
            try { created = new MainForm(app); }
            finally { Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory); }
            using var main = Ui.Show(created);

            Assert.Equal("Acme Castings", Ui.Field<Label>(main, "lblCompanyName").Text);
            Assert.NotNull(Ui.Field<PictureBox>(main, "picCompanyLogo").Image);
            Assert.Equal("Calculator", Ui.Field<Label>(main, "lblTabTitle").Text);
            // The clock label is matched by its exact text, with two spaces between date and time.
            // It is waited for rather than checked once, because the minute can roll over.
            Ui.WaitFor(() => Ui.All(main).OfType<Label>().Any(l => l.Text == DateTime.Now.ToString("MMM dd, yyyy  HH:mm")));

            // Each menu button toggles its submenu: the first click shows it with a non-zero
            // height, and the second hides it.
            foreach (var (button, menu) in new[] { ("btnSettings", "settingsSubMenu"), ("btnHelp", "helpSubMenu") })
            {
                var sub = Ui.Field<Panel>(main, menu);
                Ui.Field<Button>(main, button).PerformClick();
                Assert.True(sub.Visible && sub.Height > 0);
                Ui.Field<Button>(main, button).PerformClick();
                Assert.False(sub.Visible);
            }
        }

        [Fact]
        public void CompanySetup_FromSettings_ShowsStoredProfile_SavesChange_AndRefreshesSidebar()
        {
            AppData.Reset();
            var app = Ui.StoredCompany();
            using var main = Ui.Show(new MainForm(app));
            Ui.Field<Button>(main, "btnSettings").PerformClick();
            Ui.Field<Button>(main, "btnCompanySetup").PerformClick();

            // The setup form is found among the main window's own controls, so from Settings it
            // opens inside the window.
            var setup = Ui.All(main).OfType<CompanySetupForm>().Single();
            Assert.Equal("Acme Castings", Ui.Field<TextBox>(setup, "txtName").Text);
            Ui.Field<TextBox>(setup, "txtName").Text = "Acme Foundry";
            var boxes = Ui.Run(((Button)setup.AcceptButton).PerformClick);

            Assert.Equal(new[] { "Company profile saved successfully." }, boxes);
            // After saving, the sidebar name updates, exactly one CalculatorForm is back in the
            // window, the setup form is disposed, and a fresh AppController reads the new name
            // from disk.
            Assert.Equal("Acme Foundry", Ui.Field<Label>(main, "lblCompanyName").Text);
            Assert.Single(Ui.All(main).OfType<CalculatorForm>());
            Assert.True(setup.IsDisposed);
            var next = new AppController();
            next.Initialize();
            Assert.Equal("Acme Foundry", next.CompanyController.Company.Name);
        }
    }
}
