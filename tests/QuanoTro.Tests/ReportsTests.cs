/*
 * Checks ReportListForm against reports seeded through ReportController. It covers paging and
 * page-size change, the customer, part and date filters, reset, CSV export, printing, the details
 * window and delete confirmation. Seed fixes the data so every count can be worked out: the first
 * seven reports belong to the Tata customer, odd indexes are Housing, and part numbers cycle PN-0
 * to PN-2 by index modulo 3.
 */
using System.Drawing.Printing;
using QuanoTro.Controllers;
using QuanoTro.Views;

namespace QuanoTro.Tests
{
    [Collection("App")]
    public class ReportsTests
    {
        /// <summary>count reports: the first seven for "Tata Motors, Pune", parts PN-0..PN-2, Piston "A" or Housing.</summary>
        static void Seed(int count)
        {
            var reports = new ReportController();
            // Every report carries the same weights and results. Only the seven text fields,
            // stored as C1 to C7, vary with i.
            for (int i = 0; i < count; i++)
                reports.Save(100, 61, 2.5641, 100, 62.5, 2.6667, -4.0014,
                    i < 7 ? "Tata Motors, Pune" : "Mahindra", "PN-" + i % 3, i % 2 == 0 ? "Piston \"A\"" : "Housing", "LM6", "H-" + i, "Ravi", "12");
        }

        static ReportListForm List(out Form host, string records)
        {
            var list = new ReportListForm();
            host = Ui.Host(list);
            // The list is handed back only once its count label shows the expected record total.
            Ui.WaitFor(() => Ui.Field<ToolStripStatusLabel>(list, "lblCount").Text == records);
            return list;
        }

        [Fact]
        public void Reports_Page_AndFilterByDateCustomerAndPart()
        {
            AppData.Reset();
            Seed(12);
            var list = List(out var host, "Records: 12");
            using (host)
            {
                var grid = Ui.Field<DataGridView>(list, "grid");
                var page = Ui.Field<Label>(list, "lblPage");
                var count = Ui.Field<ToolStripStatusLabel>(list, "lblCount");
                // Each expectation waits until the page label, the record count and the visible
                // row count all match at once.
                void Expect(string pageText, string records, int rows) =>
                    Ui.WaitFor(() => page.Text == pageText && count.Text == records && grid.Rows.Count == rows);

                // At first all 12 fit on one page. Size index 0 gives 10 a page, so 12 records
                // make two pages of 10 and 2.
                Expect("Page 1 / 1", "Records: 12", 12);
                Ui.Field<ComboBox>(list, "cmbPageSize").SelectedIndex = 0;
                Expect("Page 1 / 2", "Records: 12", 10);
                Ui.Field<Button>(list, "btnNext").PerformClick();
                Expect("Page 2 / 2", "Records: 12", 2);
                // Next on the last page stays there.
                Ui.Field<Button>(list, "btnNext").PerformClick();
                Expect("Page 2 / 2", "Records: 12", 2);
                Ui.Field<Button>(list, "btnPrev").PerformClick();
                Expect("Page 1 / 2", "Records: 12", 10);

                // The customer filter matches "tata" regardless of case, and i from 0 to 6 gives 7
                // records.
                Ui.Field<TextBox>(list, "txtCustomer").Text = "tata";
                Ui.Field<Button>(list, "btnSearch").PerformClick();
                Expect("Page 1 / 1", "Records: 7", 7);
                // With the customer still set, "housing" matches the part name of odd i (1, 3, 5),
                // and "PN-1" matches the part number where i % 3 == 1 (1, 4). So the part box is
                // expected to search both fields.
                Ui.Field<TextBox>(list, "txtPart").Text = "housing";
                Ui.Field<Button>(list, "btnSearch").PerformClick();
                Expect("Page 1 / 1", "Records: 3", 3);
                Ui.Field<TextBox>(list, "txtPart").Text = "PN-1";
                Ui.Field<Button>(list, "btnSearch").PerformClick();
                Expect("Page 1 / 1", "Records: 2", 2);

                // A from-date of tomorrow excludes everything saved today.
                Ui.Field<DateTimePicker>(list, "dtFrom").Value = DateTime.Today.AddDays(1);
                Ui.Field<Button>(list, "btnSearch").PerformClick();
                Expect("Page 1 / 1", "Records: 0", 0);

                // Reset clears both text boxes and shows all 12 records again, still 10 a page.
                Ui.Field<Button>(list, "btnReset").PerformClick();
                Expect("Page 1 / 2", "Records: 12", 10);
                Assert.Equal("", Ui.Field<TextBox>(list, "txtCustomer").Text + Ui.Field<TextBox>(list, "txtPart").Text);
            }
        }

        [Fact]
        public void Reports_Export_DeleteOnYesOnly_PrintPreview_AndDetails()
        {
            AppData.Reset();
            Ui.StoredCompany();
            Seed(3);
            var list = List(out var host, "Records: 3");
            using (host)
            {
                var grid = Ui.Field<DataGridView>(list, "grid");
                var count = Ui.Field<ToolStripStatusLabel>(list, "lblCount");
                void Cell(string column, int row) =>
                    Ui.Raise(grid, "OnCellClick", new DataGridViewCellEventArgs(grid.Columns[column].Index, row));

                var csv = Path.Combine(Path.GetTempPath(), "quanotro-export.csv");
                File.Delete(csv);
                Assert.Equal(new[] { "Export completed" }, Ui.Run(Ui.Field<Button>(list, "btnExport").PerformClick, window: Ui.FileAnswer(csv)));
                var lines = File.ReadAllLines(csv);
                // A header line plus one line per record.
                Assert.Equal(4, lines.Length);
                Assert.StartsWith("Id,CreatedOn,AtmAir,AtmWater,AtmDensity", lines[0]);
                // The first data line is the i = 2 report, the last one saved. Fields with a comma
                // or a quote are wrapped in quotes with inner quotes doubled, and 100.0 is written
                // as 100.
                Assert.EndsWith(@",2.5641,100,62.5,2.6667,-4.0014,""Tata Motors, Pune"",PN-2,""Piston """"A"""""",LM6,H-2,Ravi,12", lines[1]);

                var printed = new List<PrintDocument>();
                // The handler records the preview dialog's document and queues the dialog's
                // closing, so each print action can return.
                Action<Form> preview = f => { printed.Add(((PrintPreviewDialog)f).Document); f.BeginInvoke(new Action(f.Close)); };
                Ui.Run(() => Cell("Print", 0), window: preview);
                Ui.Run(Ui.Field<Button>(list, "btnPrint").PerformClick, window: preview);
                // Printing one row and printing the whole list each open one preview.
                Assert.Equal(2, printed.Count);
                // More than 1000 pixels of exact Color.Orange in the page's top-left corner are
                // taken as the logo being drawn.
                Assert.True(OrangePixels(printed[0]) > 1000, "the company logo heads the printed report");

                var details = new List<string>();
                bool closeBelowDetails = false;
                // Double-clicking a cell opens the details window. The handler collects its text
                // boxes' texts and checks that the Close button starts no higher than the lowest
                // box's bottom edge, then presses it.
                Ui.Run(() => Ui.Raise(grid, "OnCellDoubleClick", new DataGridViewCellEventArgs(3, 0)), window: f =>
                {
                    var boxes = Ui.All(f).OfType<TextBox>().ToList();
                    details.AddRange(boxes.Select(t => t.Text));
                    var close = Ui.Button(f, "Close");
                    closeBelowDetails = close.PointToScreen(Point.Empty).Y >= boxes.Max(t => t.PointToScreen(new Point(0, t.Height)).Y);
                    f.BeginInvoke(new Action(close.PerformClick));
                });
                Assert.True(closeBelowDetails);
                Assert.Contains("Tata Motors, Pune", details);
                Assert.Contains("H-2", details);

                var id = Convert.ToInt32(grid.Rows[0].Cells["Id"].Value);
                // Answering No keeps all three records. Only Yes removes the row, and its Id must
                // then be gone from the grid.
                Assert.Equal(new[] { "Delete this record?" }, Ui.Run(() => Cell("Delete", 0), reply: "No"));
                Ui.WaitFor(() => count.Text == "Records: 3");
                Ui.Run(() => Cell("Delete", 0), reply: "Yes");
                Ui.WaitFor(() => count.Text == "Records: 2");
                Assert.DoesNotContain(grid.Rows.Cast<DataGridViewRow>(), r => Convert.ToInt32(r.Cells["Id"].Value) == id);
            }
        }

        /// <summary>
        /// Renders the document through PreviewPrintController and requires exactly one page. It
        /// then counts pixels exactly equal to Color.Orange in the top-left 200 by 200 area.
        /// </summary>
        static int OrangePixels(PrintDocument doc)
        {
            var preview = new PreviewPrintController();
            doc.PrintController = preview;
            doc.Print();
            var page = preview.GetPreviewPageInfo().Single().Image;
            using var bmp = new Bitmap(page.Width, page.Height);
            using (var g = Graphics.FromImage(bmp)) g.DrawImage(page, 0, 0, page.Width, page.Height);
            int orange = 0;
            for (int x = 0; x < 200; x++)
                for (int y = 0; y < 200; y++)
                    if (bmp.GetPixel(x, y).ToArgb() == Color.Orange.ToArgb()) orange++;
            return orange;
        }
    }
}
