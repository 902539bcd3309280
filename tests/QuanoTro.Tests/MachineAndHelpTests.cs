/*
 * Exercises the serial link against an external scale process on /dev/ttyUSB90. It covers Port
 * Setup's Test Connection, the top bar's status and the calculator's machine reading. It also
 * checks the offline status when the port will not open, weight parsing from raw readings, and
 * scrolling of the two help screens.
 */
using System.Diagnostics;
using QuanoTro.Controllers;
using QuanoTro.Models;
using QuanoTro.Views;

namespace QuanoTro.Tests
{
    [Collection("App")]
    public class MachineAndHelpTests
    {
        /// <summary>
        /// A fixed device path, which the scale process must create before anything opens it.
        /// </summary>
        const string Port = "/dev/ttyUSB90";

        /// <summary>Starts the weighing-machine stand-in that stubs/scale/run.sh builds.</summary>
        static Process Scale()
        {
            // Walks up from the test binary folder to the first folder holding stubs, so the test
            // works at any build output depth.
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!Directory.Exists(Path.Combine(dir.FullName, "stubs"))) dir = dir.Parent;
            var scale = Process.Start(new ProcessStartInfo(Path.Combine(dir.FullName, "stubs", "scale", "build", "scale"), Port + " 0.05") { UseShellExecute = false });
            // The port path exists only once the process has created it; opening it any earlier
            // would fail.
            Ui.WaitFor(() => File.Exists(Port));
            return scale;
        }

        [Fact]
        public void Machine_ConnectsToTheScale_AndReadWeightFillsTheParsedReading()
        {
            AppData.Reset();
            // The setting names use the spellings CreatePort parses: One for stop bits and None
            // for parity and handshake.
            new PortSettingsController().Save(new PortSettingsModel { PortName = Port, BaudRate = 9600, DataBits = 8, StopBits = "One", Parity = "None", Handshake = "None" });
            using var scale = Scale();
            try
            {
                var setup = new PortSetupForm();
                using (Ui.Host(setup))
                {
                    Assert.Contains(Port, Ui.Field<ComboBox>(setup, "cmbPortName").Items.Cast<string>());
                    Assert.StartsWith("Connection successful", Ui.Run(Ui.Button(setup, "Test Connection").PerformClick).Single());
                }

                using var main = Ui.Show(new MainForm(Ui.StoredCompany()));
                var status = Ui.Field<Label>(main, "lblMachineStatus");
                // "Machine Connected" is the text SerialCommunicationService.Start reports once
                // the port opens; the test also expects it in green.
                Ui.WaitFor(() => status.Text == "Machine Connected" && status.ForeColor == Color.Green);
                var calc = Ui.Field<CalculatorForm>(main, "_calculator");
                // Waiting until a reading has been parsed ensures Read machine weight has a value
                // to copy.
                Ui.WaitFor(() => Ui.Field<string>(calc, "_lastParsedValue") != "");

                Ui.Button(calc, "Read machine weight", 0).PerformClick();
                var read = Ui.Field<TextBox>(calc, "_atmAirBox").Text;
                // The filled weight is a plain decimal with at most four places, between 0 and
                // 100. The raw reading kept in _lastMachineValue has a sign, a four-digit integer
                // part, four decimals and " g".
                Assert.Matches(@"^\d+(\.\d{1,4})?$", read);
                Assert.InRange(double.Parse(read), 0, 100);
                Assert.Matches(@"^\+\d{4}\.\d{4} g$", Ui.Field<string>(calc, "_lastMachineValue"));
            }
            finally { Process.Start("kill", scale.Id.ToString()).WaitForExit(); scale.WaitForExit(5000); }
        }

        [Fact]
        public void Machine_WithAPortThatWillNotOpen_ShowsTheFailureInRed()
        {
            AppData.Reset();
            using var main = Ui.Show(new MainForm(Ui.StoredCompany()));
            var status = Ui.Field<Label>(main, "lblMachineStatus");
            // "Machine Offline" is the text Start reports when Open throws; the test expects it in
            // red.
            Ui.WaitFor(() => status.Text == "Machine Offline");
            Assert.Equal(Color.Red, status.ForeColor);
        }

        [Fact]
        public void ParseWeight_TakesTheSignedDecimalOutOfAReading()
        {
            var calc = new CalculatorForm();
            string Parse(string raw)
            {
                calc.SetLiveMachineData(raw);
                return Ui.Field<string>(calc, "_lastParsedValue");
            }
            // The sign plus, leading zeros and unit are dropped, and so are trailing zeros, as in
            // −5.2. Text with no number, such as OL, gives 0.0000.
            Assert.Equal("12.3456", Parse("ST,GS,+0012.3456 g"));
            Assert.Equal("250", Parse("  250 g"));
            Assert.Equal("-5.2", Parse("ST,GS,-0005.2000 g"));
            Assert.Equal("0.0000", Parse("OL"));
        }

        [Fact]
        public void HelpScreens_OpenAndScroll()
        {
            foreach (Form view in new Form[] { new HowToUseForm(), new AboutUsForm() })
                using (Ui.Host(view))
                {
                    // Each help screen has one top-level panel. Scrolling to 400 must move it more
                    // than 300 pixels, and WinForms reports AutoScrollPosition negated, hence the
                    // negative check.
                    var panel = view.Controls.OfType<Panel>().Single();
                    Assert.True(panel.VerticalScroll.Visible);
                    panel.AutoScrollPosition = new Point(0, 400);
                    Assert.True(panel.AutoScrollPosition.Y < -300);
                }
        }
    }
}
