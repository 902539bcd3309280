/*
 * Drives the port and report setup views inside a host window from Ui.Host, typing into their
 * private fields and clicking their buttons through Ui.Run, which records the text of each message
 * box. Every test first calls AppData.Reset so stored settings start empty. It then checks what
 * the form shows, what it saves, and what a new form or controller reads back.
 */
using QuanoTro.Controllers;
using QuanoTro.Models;
using QuanoTro.Views;

namespace QuanoTro.Tests
{
    [Collection("App")]
    public class SettingsTests
    {
        [Fact]
        public void PortSetup_ShowsDefaults_ValidatesBaudAndDataBits_AndStoresSettings()
        {
            AppData.Reset();
            var form = new PortSetupForm();
            using (var host = Ui.Host(form))
            {
                Assert.Equal(("4800", "8", "One", "None", "None"), (Ui.Field<TextBox>(form, "txtBaudRate").Text, Ui.Field<TextBox>(form, "txtDataBits").Text,
                    Ui.Field<ComboBox>(form, "cmbStopBits").Text, Ui.Field<ComboBox>(form, "cmbParity").Text, Ui.Field<ComboBox>(form, "cmbHandshake").Text));
                var ports = Ui.Field<ComboBox>(form, "cmbPortName");
                // The port list must equal the machine's serial ports, or the single item "No
                // Ports" when there are none.
                Assert.Equal(System.IO.Ports.SerialPort.GetPortNames().DefaultIfEmpty("No Ports"), ports.Items.Cast<string>());

                var save = Ui.Button(form, "Save Settings");
                Ui.Field<TextBox>(form, "txtBaudRate").Text = "0";
                // Run returns every message box text, so a one-item list means a baud rate of 0
                // raises exactly one box.
                Assert.Equal(new[] { "Invalid Baud Rate" }, Ui.Run(save.PerformClick));
                Ui.Field<TextBox>(form, "txtBaudRate").Text = "9600";
                Ui.Field<TextBox>(form, "txtDataBits").Text = "9";
                Assert.Equal(new[] { "Data Bits must be between 5 and 8" }, Ui.Run(save.PerformClick));
                Ui.Field<TextBox>(form, "txtDataBits").Text = "7";
                Ui.Field<ComboBox>(form, "cmbParity").Text = "Even";
                // With 9600 baud, 7 data bits and Even parity the save goes through.
                Assert.Equal(new[] { "COM Port settings saved successfully." }, Ui.Run(save.PerformClick));
            }

            // The host is disposed by now, so these checks read the stored values through a new
            // controller and a new form, not the first form's controls.
            var stored = new PortSettingsController().Load();
            Assert.Equal((9600, 7, "Even"), (stored.BaudRate, stored.DataBits, stored.Parity));
            var again = new PortSetupForm();
            using (Ui.Host(again))
                Assert.Equal(("9600", "7", "Even"), (Ui.Field<TextBox>(again, "txtBaudRate").Text, Ui.Field<TextBox>(again, "txtDataBits").Text, Ui.Field<ComboBox>(again, "cmbParity").Text));
        }

        [Fact]
        public void PortSetup_TestConnection_ReportsAPortThatWillNotOpen()
        {
            AppData.Reset();
            var form = new PortSetupForm();
            using (Ui.Host(form))
            {
                // The made-up device name is added to the list so it can be selected, and opening
                // it must fail.
                Ui.Field<ComboBox>(form, "cmbPortName").Items.Add("/dev/ttyUSB-none");
                Ui.Field<ComboBox>(form, "cmbPortName").Text = "/dev/ttyUSB-none";
                var boxes = Ui.Run(Ui.Button(form, "Test Connection").PerformClick);
                Assert.StartsWith("Connection failed", boxes.Single());
            }
        }

        [Fact]
        public void ReportSetup_LoadsAndUpdatesTitles_WhichHeadTheReportColumns()
        {
            AppData.Reset();
            var form = new ReportSetupForm();
            var boxes = new[] { "txtCustomer", "txtPartNo", "txtPartName", "txtMaterial", "txtCertificate", "txtHeat", "txtPreparedBy" };
            using (Ui.Host(form))
            {
                Assert.All(boxes, b => Assert.Equal("", Ui.Field<TextBox>(form, b).Text));
                for (int i = 0; i < 7; i++)
                    Ui.Field<TextBox>(form, boxes[i]).Text = "Title " + (i + 1);
                // Only the start of the message is checked, so the box may say more after "Report
                // saved successfully.".
                Assert.StartsWith("Report saved successfully.", Ui.Run(Ui.Button(form, "Update Report").PerformClick).Single());
            }

            var reopened = new ReportSetupForm();
            using (Ui.Host(reopened))
                Assert.Equal("Title 7", Ui.Field<TextBox>(reopened, "txtPreparedBy").Text);

            var list = new ReportListForm();
            using (Ui.Host(list))
            {
                var grid = Ui.Field<DataGridView>(list, "grid");
                // The grid may get its columns after the form shows, so WaitFor pumps messages for
                // up to 8 seconds until column C7 exists, and fails with "timed out" otherwise.
                Ui.WaitFor(() => grid.Columns.Contains("C7"));
                Assert.Equal(Enumerable.Range(1, 7).Select(i => "Title " + i), Enumerable.Range(1, 7).Select(i => grid.Columns["C" + i].HeaderText));
            }
        }
    }
}
