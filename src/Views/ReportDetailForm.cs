/*
 * Shows one grid row as pairs of a label and a read-only text box, one pair per cell, with the
 * column header as the label, plus a Close button. The constructor sets the window properties,
 * then builds the controls from the row passed in.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuanoTro.Views
{
    public class ReportDetailForm : Form
    {
        public ReportDetailForm(DataGridViewRow row)
        {
            InitForm();
            BuildUI(row);
        }

        private void InitForm()
        {
            Text = "Report Details";
            Size = new Size(520, 520);
            StartPosition = FormStartPosition.CenterParent;
            BackColor = Color.White;
            Font = new Font("Segoe UI", 9.5f);
        }

        private void BuildUI(DataGridViewRow row)
        {
            Panel container = new Panel
            {
                Dock = DockStyle.Fill,
                Padding = new Padding(20),
                AutoScroll = true
            };

            TableLayoutPanel layout = new TableLayoutPanel
            {
                Dock = DockStyle.Top,
                AutoSize = true,
                ColumnCount = 2
            };
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 60));

            // Without explicit positions, the two-column layout fills cells left to right, so each
            // label and its text box share a row. A row of N cells yields N layout rows, and the Close
            // button takes one more below them.
            foreach (DataGridViewCell cell in row.Cells)
            {
                // Headers come from the grid that owns the row, matched by the cell's column
                // index.
                string header = row.DataGridView.Columns[cell.ColumnIndex].HeaderText;
                // Convert.ToString turns a null cell value into an empty string.
                string value = Convert.ToString(cell.Value);

                Label lbl = new Label
                {
                    Text = header,
                    AutoSize = true,
                    Font = new Font(Font, FontStyle.Bold),
                    Padding = new Padding(0, 6, 0, 6)
                };

                TextBox txt = new TextBox
                {
                    Text = value,
                    ReadOnly = true,
                    BorderStyle = BorderStyle.FixedSingle,
                    Width = 260
                };

                layout.Controls.Add(lbl);
                layout.Controls.Add(txt);
            }

            Button btnClose = new Button
            {
                Text = "Close",
                Width = 100,
                Height = 32,
                BackColor = Color.FromArgb(52, 152, 219),
                ForeColor = Color.White,
                FlatStyle = FlatStyle.Flat,
                Margin = new Padding(0, 20, 0, 0)
            };

            // Closes the form without setting a dialog result.
            btnClose.Click += (s, e) => this.Close();

            container.Controls.Add(layout);
            layout.Controls.Add(btnClose);
            Controls.Add(container);
        }
    }
}
