/*
 * Shows a fixed-size activation dialog with this machine's ID from MachineFingerprint.Get() and a
 * box for a license key. Activate builds a LicenseInfo from the two trimmed values and asks
 * LicenseValidator.Validate to accept it. Only then does it store the license through
 * LicenseStorageService.Save and close with DialogResult.OK. A missing or rejected key leaves the
 * form open with a message in lblStatus.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using QuanoTro.Licensing;
using QuanoTro.Models;
using QuanoTro.Services;
namespace QuanoTro.Views
{
    public class LicenseActivationForm : Form
    {
        /// <summary>
        /// Read-only and filled once when the UI is built. The Copy button copies its text, and
        /// Activate sends it with the key.
        /// </summary>
        private TextBox txtMachineId;
        private TextBox txtKey;
        /// <summary>
        /// Shared status line for the copy confirmation (green) and activation errors (red by
        /// default).
        /// </summary>
        private Label lblStatus;
        public LicenseActivationForm()
        {
            Icon = new System.Drawing.Icon(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "favicon.ico"));
            ShowIcon = true;
            StartPosition = FormStartPosition.CenterScreen;
            BuildUI();
        }
        private void BuildUI()
        {
            Text = "Activate GS Density Index Calculator";
            Size = new Size(720, 420);
            StartPosition = FormStartPosition.CenterScreen;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            BackColor = Color.FromArgb(245, 247, 250);
            Font = new Font("Segoe UI", 10);
            // Controls sit at fixed pixel positions inside a 640 by 300 card, which fits the
            // fixed-border 720 by 420 window.
            Panel card = new Panel
            {
                Size = new Size(640, 300),
                Location = new Point(40, 40),
                BackColor = Color.White
            };
            Controls.Add(card);
            // Draws a one-pixel light border just inside the card's edges on each repaint.
            card.Paint += (s, e) =>
            {
                e.Graphics.DrawRectangle(
                    new Pen(Color.FromArgb(220, 224, 230)),
                    0,
                    0,
                    card.Width - 1,
                    card.Height - 1);
            };
            Label title = new Label
            {
                Text = "License Activation",
                Font = new Font("Segoe UI", 16, FontStyle.Bold),
                ForeColor = Color.FromArgb(33, 33, 33),
                AutoSize = true,
                Location = new Point(24, 20)
            };
            card.Controls.Add(title);
            Label subtitle = new Label
            {
                Text = "Activate this software using the license key provided.",
                AutoSize = true,
                ForeColor = Color.FromArgb(120, 120, 120),
                Location = new Point(26, 55)
            };
            card.Controls.Add(subtitle);
            card.Controls.Add(new Label
            {
                Text = "Machine ID",
                Location = new Point(26, 90),
                ForeColor = Color.FromArgb(80, 80, 80)
            });
            txtMachineId = new TextBox
            {
                Location = new Point(26, 115),
                Width = 520,
                ReadOnly = true,
                Text = MachineFingerprint.Get(),
                BackColor = Color.FromArgb(245, 247, 250)
            };
            card.Controls.Add(txtMachineId);

            Button btnCopy = new Button
            {
                Text = "Copy",
                Location = new Point(555, 113),
                Width = 60,
                Height = 40
            };
            // Puts the displayed ID on the clipboard and confirms it in green on the status line.
            btnCopy.Click += (s, e) =>
            {
                Clipboard.SetText(txtMachineId.Text);
                lblStatus.Text = "Machine ID copied to clipboard.";
                lblStatus.ForeColor = Color.FromArgb(46, 125, 50);
            };
            card.Controls.Add(btnCopy);
            card.Controls.Add(new Label
            {
                Text = "License Key",
                Location = new Point(26, 155),
                ForeColor = Color.FromArgb(80, 80, 80)
            });
            txtKey = new TextBox
            {
                Location = new Point(26, 180),
                Width = 590
            };
            card.Controls.Add(txtKey);
            lblStatus = new Label
            {
                AutoSize = true,
                Location = new Point(26, 215),
                ForeColor = Color.FromArgb(180, 0, 0)
            };
            card.Controls.Add(lblStatus);
            Button btnActivate = new Button
            {
                Text = "Activate License",
                Width = 200,
                Height = 40,
                Location = new Point(26, 245),
                BackColor = Color.FromArgb(25, 118, 210),
                ForeColor = Color.White,
                FlatStyle = FlatStyle.Flat
            };
            btnActivate.FlatAppearance.BorderSize = 0;
            btnActivate.Click += Activate;
            card.Controls.Add(btnActivate);
        }
        /// <summary>
        /// Clears any previous message first, so only the outcome of this attempt is shown.
        /// </summary>
        private void Activate(object s, EventArgs e)
        {
            lblStatus.Text = "";
            if (string.IsNullOrWhiteSpace(txtKey.Text))
            {
                lblStatus.Text = "Please enter a license key.";
                return;
            }
            // The record is marked as activated with the current local time before validation, and
            // it is stored only if Validate returns true.
            LicenseInfo license = new LicenseInfo
            {
                MachineId = txtMachineId.Text.Trim(),
                LicenseKey = txtKey.Text.Trim(),
                ActivatedOn = DateTime.Now,
                IsActivated = true
            };
            bool valid = LicenseValidator.Validate(license);
            if (!valid)
            {
                lblStatus.Text = "Invalid license key. Please check and try again.";
                return;
            }
            LicenseStorageService.Save(license);
            MessageBox.Show(
                "License activated successfully.\nThe application will now unlock.",
                "Activation Successful",
                MessageBoxButtons.OK,
                MessageBoxIcon.Information);
            // OK tells the code that showed this form modally that activation succeeded. Closing
            // the form any other way leaves a different result.
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
