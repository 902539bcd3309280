/*
 * Edits the seven report header fields that are stored through ReportSettingController. The window
 * is borderless with a rounded clip region, and a root table holds a white rounded card with a
 * two-column grid of labelled inputs above an update button. OnLoad replaces each box's initial
 * text with the saved value. Clicking the button or pressing Enter copies all seven boxes into a
 * new model, saves it and confirms with a message box.
 */
using QuanoTro.Controllers;
using QuanoTro.Helpers.Controls;
using QuanoTro.Models;

namespace QuanoTro.Views
{
    public class ReportSetupForm : Form
    {
        /// <summary>
        /// One controller instance serves both the load in OnLoad and the save on click.
        /// </summary>
        private readonly ReportSettingController _controller = new ReportSettingController();

        /// <summary>
        /// The boxes map to ReportTitle1 to ReportTitle7 by position, from txtCustomer as title 1
        /// to txtPreparedBy as title 7, both when loading and when saving.
        /// </summary>
        private TextBox txtCustomer;
        private TextBox txtPartNo;
        private TextBox txtPartName;
        private TextBox txtMaterial;
        private TextBox txtCertificate;
        private TextBox txtHeat;
        private TextBox txtPreparedBy;

        private readonly Color Accent = Color.FromArgb(0, 120, 215);
        private readonly Color Border = Color.FromArgb(210, 215, 222);
        private readonly Color TextDark = Color.FromArgb(40, 40, 40);
        private readonly Color TextMuted = Color.FromArgb(110, 110, 110);

        private readonly Font LabelFont = new Font("Segoe UI", 9.5f);
        private readonly Font InputFont = new Font("Segoe UI", 10.5f);

        public ReportSetupForm()
        {
            InitializeUI();
        }

        private void InitializeUI()
        {
            Text = "Report Details";
            StartPosition = FormStartPosition.CenterScreen;
            Size = new Size(620, 440);
            BackColor = Color.FromArgb(240, 242, 247);
            FormBorderStyle = FormBorderStyle.None;

            // The clip region depends on the client size, so it is rebuilt on every resize;
            // without a region the borderless window keeps square corners.
            Resize += (_, __) =>
            {
                Region = new Region(RoundedHelper.GetRoundedRect(ClientRectangle, 16));
            };

            var root = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                Padding = new Padding(24),
                RowCount = 2
            };

            // Row 0 takes all leftover height for the card, and row 1 sizes itself to the button,
            // which keeps the button pinned below the card.
            root.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            root.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            Controls.Add(root);

            var card = new RoundedPanel(14)
            {
                Dock = DockStyle.Fill,
                BackColor = Color.White,
                Padding = new Padding(20)
            };

            root.Controls.Add(card, 0, 0);

            var grid = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                ColumnCount = 2
            };

            grid.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            grid.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));

            card.Controls.Add(grid);

            // These strings are only initial text, because OnLoad overwrites every box with the
            // saved value, including empty ones.
            txtCustomer = CreateTextBox("Customer Name");
            txtPartNo = CreateTextBox("Part No.");
            txtPartName = CreateTextBox("Part Name");
            txtMaterial = CreateTextBox("Material Grade");
            txtCertificate = CreateTextBox("Certificate No.");
            txtHeat = CreateTextBox("Heat No.");
            txtPreparedBy = CreateTextBox("Prepared By");

            // The captions read Report Title 1 to 7 whatever the box holds; the seventh field
            // leaves the right cell of row 3 empty.
            grid.Controls.Add(Field("Report Title 1", txtCustomer), 0, 0);
            grid.Controls.Add(Field("Report Title 2", txtPartNo), 1, 0);
            grid.Controls.Add(Field("Report Title 3", txtPartName), 0, 1);
            grid.Controls.Add(Field("Report Title 4", txtMaterial), 1, 1);
            grid.Controls.Add(Field("Report Title 5", txtCertificate), 0, 2);
            grid.Controls.Add(Field("Report Title 6", txtHeat), 1, 2);
            grid.Controls.Add(Field("Report Title 7", txtPreparedBy), 0, 3);

            var btnUpdate = new RoundedButton
            {
                Text = "Update Report",
                Height = 44,
                AutoSize = true,
                Dock = DockStyle.Right,
                BackColor = Accent,
                ForeColor = Color.White,
                Font = new Font("Segoe UI", 10.5f, FontStyle.Bold),
                Margin = new Padding(0, 16, 0, 0)
            };

            btnUpdate.FlatAppearance.BorderSize = 0;

            // The model is rebuilt from scratch on each click, so every stored title is
            // overwritten with the current box text, including empty strings.
            btnUpdate.Click += (s, e) =>
            {
                ReportSettingModel m = new ReportSettingModel
                {
                    ReportTitle1 = txtCustomer.Text,
                    ReportTitle2 = txtPartNo.Text,
                    ReportTitle3 = txtPartName.Text,
                    ReportTitle4 = txtMaterial.Text,
                    ReportTitle5 = txtCertificate.Text,
                    ReportTitle6 = txtHeat.Text,
                    ReportTitle7 = txtPreparedBy.Text
                };

                _controller.SaveReport(m);

                MessageBox.Show(
        "Report saved successfully.\nLocation:\nC:\\ProgramData\\QuanoTro",
        "Success",
        MessageBoxButtons.OK,
        MessageBoxIcon.Information);
            };

            root.Controls.Add(btnUpdate, 0, 1);

            // Enter in any box triggers the same save as a click.
            AcceptButton = btnUpdate;
        }

        /// <summary>
        /// Wraps an input in a 38 px RoundedInput(8) under a 22 px muted label; the right and
        /// bottom padding spaces the grid cells apart.
        /// </summary>
        private Control Field(string label, Control input)
        {
            Panel panel = new Panel
            {
                Text = label,
                Dock = DockStyle.Fill,
                Padding = new Padding(0, 0, 16, 14)
            };

            Label lbl = new Label
            {
                Text = label,
                Font = LabelFont,
                ForeColor = TextMuted,
                Dock = DockStyle.Top,
                Height = 22
            };

            RoundedInput box = new RoundedInput(8)
            {
                Dock = DockStyle.Top,
                Height = 38
            };

            box.Controls.Add(input);

            panel.Controls.Add(box);
            // With both children docked Top, the control added last is docked first, so adding the
            // label after the box puts the label above it.
            panel.Controls.Add(lbl);

            return panel;
        }

        private TextBox CreateTextBox(string text) =>
            new TextBox
            {
                Text = text,
                BorderStyle = BorderStyle.None,
                Dock = DockStyle.Fill,
                Font = InputFont,
                ForeColor = TextDark,
                Margin = new Padding(8, 8, 8, 6)
            };

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // This runs after InitializeUI has created the boxes, so all seven exist here, and
            // each one is set from the matching ReportTitle property.
            ReportSettingModel model = _controller.LoadReport();

            txtCustomer.Text = model.ReportTitle1;
            txtPartNo.Text = model.ReportTitle2;
            txtPartName.Text = model.ReportTitle3;
            txtMaterial.Text = model.ReportTitle4;
            txtCertificate.Text = model.ReportTitle5;
            txtHeat.Text = model.ReportTitle6;
            txtPreparedBy.Text = model.ReportTitle7;
        }
    }
}
