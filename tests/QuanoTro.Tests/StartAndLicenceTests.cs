/*
 * Checks the licence path: starting the program with no stored licence, how the activation form
 * handles the machine id and bad keys, what LicenseValidator refuses, and LicenseStorageService
 * round trips. Tests that touch stored data call AppData.Reset first, so no licence from an
 * earlier test is found.
 */
using QuanoTro.Licensing;
using QuanoTro.Models;
using QuanoTro.Services;
using QuanoTro.Views;

namespace QuanoTro.Tests
{
    [Collection("App")]
    public class StartAndLicenceTests
    {
        [Fact]
        public void Start_FromAnotherFolder_WithoutLicence_OpensActivation_AndClosingItEndsQuietly()
        {
            AppData.Reset();
            var windows = new List<string>();
            // Runs the program with the temp folder as working directory, and the finally block
            // restores the test folder so later relative paths still resolve.
            Directory.SetCurrentDirectory(Path.GetTempPath());
            List<string> boxes;
            try
            {
                // Runs the assembly's entry point and records the type name of each new window.
                // The activation form is closed through BeginInvoke so the entry point can return.
                boxes = Ui.Run(() => typeof(MainForm).Assembly.EntryPoint.Invoke(null, null), window: f =>
                {
                    windows.Add(f.GetType().Name);
                    if (f is LicenseActivationForm) f.BeginInvoke(new Action(f.Close));
                });
            }
            finally { Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory); }

            Assert.Contains("LicenseActivationForm", windows);
            Assert.DoesNotContain("MainForm", windows);
            // No message box may appear on the way out, yet the database file must still be
            // created in the user folder.
            Assert.Empty(boxes);
            Assert.True(File.Exists(Path.Combine(AppData.UserFolder, "QuanoTro.db")));
        }

        [Fact]
        public void Activation_ShowsMachineId_RefusesEmptyAndWrongKeys_AndSavesNothing()
        {
            AppData.Reset();
            using var form = Ui.Show(new LicenseActivationForm());
            var status = Ui.Field<Label>(form, "lblStatus");
            var activate = Ui.Button(form, "Activate License");

            Assert.Equal(MachineFingerprint.Get(), Ui.Field<TextBox>(form, "txtMachineId").Text);
            Assert.Equal(MachineFingerprint.Get(), MachineFingerprint.Get());

            Ui.Button(form, "Copy").PerformClick();
            Assert.Equal(MachineFingerprint.Get(), Clipboard.GetText());

            activate.PerformClick();
            Assert.Equal("Please enter a license key.", status.Text);

            Ui.Field<TextBox>(form, "txtKey").Text = "ABCD-EFGH-IJKL";
            activate.PerformClick();
            Assert.Equal("Invalid license key. Please check and try again.", status.Text);
            // After a refused key nothing is stored, so Load gives null.
            Assert.Null(LicenseStorageService.Load());
        }

        [Fact]
        public void Validator_RefusesMissing_Inactive_ForeignAndWrongKeyLicences()
        {
            var id = MachineFingerprint.Get();
            Assert.False(LicenseValidator.Validate(null));
            Assert.False(LicenseValidator.Validate(new LicenseInfo { MachineId = id, LicenseKey = "made-up", IsActivated = false }));
            Assert.False(LicenseValidator.Validate(new LicenseInfo { MachineId = "OTHER-MACHINE", LicenseKey = "made-up", IsActivated = true }));
            // Each case fails for its own reason: no licence, not activated, another machine's id,
            // and a made-up key on this machine.
            Assert.False(LicenseValidator.Validate(new LicenseInfo { MachineId = id, LicenseKey = "made-up", IsActivated = true }));
        }

        [Fact]
        public void LicenceStorage_KeepsLicenceAcrossSaveAndLoad_AndGivesNullWhenNone()
        {
            AppData.Reset();
            Assert.Null(LicenseStorageService.Load());

            var on = new DateTime(2026, 12, 1, 10, 30, 0);
            LicenseStorageService.Save(new LicenseInfo { MachineId = "M-1", LicenseKey = "made-up", ActivatedOn = on, IsActivated = true });
            var back = LicenseStorageService.Load();

            Assert.Equal(("M-1", "made-up", on, true), (back.MachineId, back.LicenseKey, back.ActivatedOn, back.IsActivated));
        }
    }
}
