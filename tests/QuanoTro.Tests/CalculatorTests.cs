/*
 * Drives CalculatorForm end to end. A shared setup stores seven report titles, builds the form,
 * types atmospheric and vacuum weights and presses both Calculate Density buttons. Each test then
 * checks the densities, the density index, the title captions, input rejection or saving. The
 * expected densities follow 100 / (100 − 61) = 2.5641 and 100 / (100 − 62.5) = 2.6667. Saving is
 * checked by reading the row back through ReportController.AdvancedFilter.
 */
using QuanoTro.Controllers;
using QuanoTro.Helpers.Controls;
using QuanoTro.Models;
using QuanoTro.Views;

namespace QuanoTro.Tests
{
    /// <summary>
    /// Tests in the "App" collection run one after another, which they need because they all share
    /// the files under AppPathHelper.DataFolder.
    /// </summary>
    [Collection("App")]
    public class CalculatorTests
    {
        static readonly string[] Titles = { "Customer", "Part No", "Part Name", "Material", "Heat No", "Operator", "Batch" };

        static CalculatorForm Calculator(out Form host)
        {
            // CalculatorTests saves the titles here before building CalculatorForm, so the
            // captions it checks later can match Titles.
            new ReportSettingController().SaveReport(new ReportSettingModel
            {
                ReportTitle1 = Titles[0], ReportTitle2 = Titles[1], ReportTitle3 = Titles[2], ReportTitle4 = Titles[3],
                ReportTitle5 = Titles[4], ReportTitle6 = Titles[5], ReportTitle7 = Titles[6]
            });
            var calc = new CalculatorForm();
            host = Ui.Host(calc);
            Ui.Field<TextBox>(calc, "_atmAirBox").Text = "100";
            Ui.Field<TextBox>(calc, "_atmWaterBox").Text = "61";
            Ui.Field<TextBox>(calc, "_vacAirBox").Text = "100";
            Ui.Field<TextBox>(calc, "_vacWaterBox").Text = "62.5";
            // Two buttons share this caption. The tests treat the first as the atmospheric one and
            // the second as the vacuum one.
            Ui.Button(calc, "Calculate Density", 0).PerformClick();
            Ui.Button(calc, "Calculate Density", 1).PerformClick();
            return calc;
        }

        [Fact]
        public void Calculate_GivesBothDensities_TheIndex_AndTitleCaptions()
        {
            AppData.Reset();
            var calc = Calculator(out var host);
            using (host)
            {
                Assert.Equal("2.5641", Ui.Field<TextBox>(calc, "_atmDensityBox").Text);
                Assert.Equal("2.6667", Ui.Field<TextBox>(calc, "_vacDensityBox").Text);

                // The expected −4.0014 equals (2.5641 − 2.6667) / 2.5641 × 100 taken on the
                // four-decimal densities. The unrounded densities would give −4.0000.
                Ui.Button(calc, "Calculate Density Index").PerformClick();
                Assert.Contains(Ui.All(calc).OfType<TextBox>(), t => t.Text == "-4.0014");

                var captions = new[] { "lblReportTitle1", "lblReportTitle2", "lblReportTitle3", "lblReportTitle4", "lblReportTitle5", "lblReportTitle6", "lblReportTitle7" };
                Assert.Equal(Titles, captions.Select(c => Ui.Field<Label>(calc, c).Text));

                // Drawing the first rounded card and reading its top-left pixel checks that the
                // corner is cut away: that pixel must show the parent's background colour.
                var card = Ui.All(calc).OfType<RoundedPanel>().First();
                using var drawn = new Bitmap(card.Width, card.Height);
                card.DrawToBitmap(drawn, new Rectangle(Point.Empty, card.Size));
                Assert.Equal(card.Parent.BackColor.ToArgb(), drawn.GetPixel(0, 0).ToArgb());
            }
        }

        /// <summary>
        /// "50"/"60" puts water above air and "abc" is not a number; both must give the same single
        /// message.
        /// </summary>
        [Theory]
        [InlineData("50", "60")]
        [InlineData("abc", "10")]
        public void Calculate_RefusesWaterNotBelowAir_AndNonNumbers(string air, string water)
        {
            AppData.Reset();
            var calc = Calculator(out var host);
            using (host)
            {
                Ui.Field<TextBox>(calc, "_atmAirBox").Text = air;
                Ui.Field<TextBox>(calc, "_atmWaterBox").Text = water;
                var boxes = Ui.Run(Ui.Button(calc, "Calculate Density", 0).PerformClick);
                Assert.Equal(new[] { "Please enter valid weights" }, boxes);
                // The density from the shared setup is still there, so a refused input must leave
                // the last result untouched.
                Assert.Equal("2.5641", Ui.Field<TextBox>(calc, "_atmDensityBox").Text);
            }
        }

        [Fact]
        public void Save_StoresWeightsDensitiesIndexAndTitleFields()
        {
            AppData.Reset();
            var calc = Calculator(out var host);
            using (host)
            {
                // These seven boxes hold the title fields that land in columns C1 to C7.
                for (int i = 1; i <= 7; i++)
                    Ui.Field<TextBox>(calc, "ReportTitle" + i).Text = "value " + i;
                var boxes = Ui.Run(Ui.Button(calc, "Save").PerformClick);
                Assert.Equal(new[] { "Report saved successfully" }, boxes);
            }

            // From today to tomorrow, with empty customer and part, no density bounds and page 1
            // of size 10, only the report just saved can match.
            var rows = new ReportController().AdvancedFilter("", "", null, null, DateTime.Today, DateTime.Today.AddDays(1), 1, 10, out var total);
            Assert.Equal(1, total);
            var row = rows.Rows[0];
            Assert.Equal(new object[] { 100.0, 61.0, 2.5641, 100.0, 62.5, 2.6667 },
                new[] { "AtmAir", "AtmWater", "AtmDensity", "VacAir", "VacWater", "VacDensity" }.Select(c => row[c]));
            // The index is compared as a double to four decimal places, not as an exact value.
            Assert.Equal(-4.0014, (double)row["DensityIndex"], 4);
            Assert.Equal(Enumerable.Range(1, 7).Select(i => "value " + i), Enumerable.Range(1, 7).Select(i => (string)row["C" + i]));
        }
    }
}
