/*
 * Prints one grid row as a single page, a bold title followed by one "header : value" line per
 * cell, after the user confirms a print dialog.
 */
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace QuanoTro.Services
{
    public static class PrintService
    {
        public static void PrintReport(DataGridViewRow row)
        {
            if (row == null) return;

            using var doc = new PrintDocument();

            // Cell lines start at y = 80 and step down by 22, so the tenth cell is drawn at 278; a
            // null cell value prints as an empty string.
            doc.PrintPage += (s, e) =>
            {
                float y = 40;
                float x = 40;

                using Font titleFont = new Font("Segoe UI", 14, FontStyle.Bold);
                using Font textFont = new Font("Segoe UI", 10);

                e.Graphics.DrawString("Density Test Report", titleFont, Brushes.Black, x, y);

                y += 40;

                foreach (DataGridViewCell cell in row.Cells)
                {
                    string col = cell.OwningColumn.HeaderText;
                    string value = cell.Value?.ToString() ?? "";

                    e.Graphics.DrawString(
                        $"{col} : {value}",
                        textFont,
                        Brushes.Black,
                        x,
                        y);

                    y += 22;
                }
            };

            using var dialog = new PrintDialog
            {
                Document = doc
            };

            // Nothing prints if the dialog is cancelled.
            if (dialog.ShowDialog() == DialogResult.OK)
                doc.Print();
        }
    }
}
