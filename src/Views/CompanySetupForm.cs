/*
 * Edits a company profile (name, phone, address and logo) held in a CompanyInfo and hands the
 * edited object back. The constructor takes the given profile or a new one, builds the controls
 * from its values, then LoadExisting fills the fields again and previews the saved logo.
 * BrowseLogo loads a chosen image into the preview and records its path in logoPath. Save
 * validates the fields in order, copies the logo into a shared logos folder, writes the values
 * back into the same CompanyInfo, and then either raises OnSave (embedded use) or closes with
 * DialogResult.OK.
 */
using QuanoTro.Helpers.Controls;
using QuanoTro.Models;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
namespace QuanoTro.Views
{
    public class CompanySetupForm : Form
    {
        private TextBox txtName, txtPhone, txtAddress;
        private PictureBox picLogo;
        /// <summary>
        /// Path of the chosen logo file. BrowseLogo sets it only after the file loads as an image,
        /// LoadExisting sets it when the saved path still exists, and Save requires it.
        /// </summary>
        private string logoPath;
        /// <summary>
        /// The profile being edited. Save writes into this same object and publishes it as Result,
        /// so a caller that passed one in sees it changed.
        /// </summary>
        private CompanyInfo company;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsEmbedded { get; set; }
        /// <summary>
        /// Raised by Save with the updated profile, only when IsEmbedded is true.
        /// </summary>
        public event Action<CompanyInfo> OnSave;
        /// <summary>
        /// Stays null until Save passes every check.
        /// </summary>
        public CompanyInfo Result { get; private set; }
        private readonly Color Accent = Color.FromArgb(0, 120, 215);
        private readonly Color TextDark = Color.FromArgb(40, 40, 40);
        private readonly Color TextMuted = Color.FromArgb(110, 110, 110);
        private readonly Font LabelFont = new Font("Segoe UI", 9.5f);
        private readonly Font InputFont = new Font("Segoe UI", 10.5f);
        public CompanySetupForm(CompanyInfo existing)
        {
            StartPosition = FormStartPosition.CenterScreen;
            MinimumSize = new Size(700, 600);
        // Must be set before InitializeUI, because CreateTextBox reads the profile's fields while
        // the controls are built.
        company = existing ?? new CompanyInfo();
        InitializeUI();
        LoadExisting();
        }
        private void InitializeUI()
        {
            Text = "Company Profile";
            BackColor = Color.FromArgb(240, 242, 247);
            Icon = new Icon(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "favicon.ico"));
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            // Clips the window to a rounded rectangle of radius 16 each time its size changes.
            Resize += (_, __) => Region = new Region(Helpers.Controls.RoundedHelper.GetRoundedRect(ClientRectangle, 16));
            TableLayoutPanel root = new TableLayoutPanel()
            {
                Dock = DockStyle.Fill,
                ColumnCount = 1,
                RowCount = 2,
                Padding = new Padding(24)
            };
            // Row 0 takes all spare height for the card, and row 1 sizes itself to the save
            // button.
            root.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            root.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            Controls.Add(root);
            RoundedPanel card = new RoundedPanel(14)
            {
                Dock = DockStyle.Fill,
                BackColor = Color.White,
                Padding = new Padding(20)
            };
            root.Controls.Add(card, 0, 0);
            TableLayoutPanel grid = new TableLayoutPanel()
            {
                Dock = DockStyle.Fill,
                ColumnCount = 2,
                RowCount = 2
            };
            grid.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            grid.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            // The top row holds name and phone side by side, and the taller bottom row holds the
            // multiline address and the logo picker.
            grid.RowStyles.Add(new RowStyle(SizeType.Percent, 20));
            grid.RowStyles.Add(new RowStyle(SizeType.Percent, 80));
            txtName = CreateTextBox(company.Name);
            txtPhone = CreateTextBox(company.Phone);
            txtAddress = CreateTextBox(company.Address, true);
            // KeyPress blocks unwanted typed characters, while TextChanged strips spaces and
            // hyphens from any change, pasted text included.
            txtPhone.KeyPress += Phone_KeyPress;
            txtPhone.TextChanged += Phone_TextChanged;
            picLogo = new PictureBox()
            {
                Dock = DockStyle.Fill,
                BorderStyle = BorderStyle.FixedSingle,
                SizeMode = PictureBoxSizeMode.Zoom,
                BackColor = Color.White
            };
            Panel logoContainer = new Panel() { Dock = DockStyle.Fill };
            Panel uploadButtonPanel = new Panel() { Dock = DockStyle.Bottom, Height = 50 };
            RoundedButton btnUpload = new RoundedButton()
            {
                Text = "Browse Logo",
                Height = 36,
                AutoSize = true,
                BackColor = Accent,
                ForeColor = Color.White,
                Dock = DockStyle.Right
            };
            btnUpload.Click += BrowseLogo;
            uploadButtonPanel.Controls.Add(btnUpload);
            // picLogo is added before the bottom strip, so docking gives the strip its 50 pixels
            // first and the picture fills what is left.
            logoContainer.Controls.Add(picLogo);
            logoContainer.Controls.Add(uploadButtonPanel);
            grid.Controls.Add(Field("Company Name", txtName), 0, 0);
            grid.Controls.Add(Field("Phone No", txtPhone), 1, 0);
            grid.Controls.Add(Field("Address", txtAddress), 0, 1);
            grid.Controls.Add(Field("Logo", logoContainer), 1, 1);
            card.Controls.Add(grid);
            RoundedButton btnSave = new RoundedButton()
            {
                Text = "Save / Continue",
                Height = 44,
                AutoSize = true,
                BackColor = Accent,
                ForeColor = Color.White,
                Dock = DockStyle.Right
            };
            btnSave.Click += Save;
            root.Controls.Add(btnSave, 0, 1);
            AcceptButton = btnSave;
        }
        /// <summary>
        /// Wraps an input in a rounded frame with a caption above it. The caption is added after
        /// the frame so it claims its top strip before the frame fills the rest, and the right and
        /// bottom padding make the gaps between grid cells.
        /// </summary>
        private Panel Field(string label, Control input)
        {
            return new Panel
            {
                Dock = DockStyle.Fill,
                Padding = new Padding(0, 0, 16, 14),
                Controls =
                {
            new RoundedInput(8)
            {
                Dock = DockStyle.Fill,
                Controls = { input }
            },
            new Label
            {
                Text = label,
                Dock = DockStyle.Top,
                Font = LabelFont,
                ForeColor = TextMuted,
                Height = 22
            }
        }
            };
        }
        /// <summary>
        /// Borderless so the surrounding RoundedInput draws the frame, and a null text becomes
        /// empty. Only the multiline box gets a vertical scroll bar.
        /// </summary>
        private TextBox CreateTextBox(string text, bool multiline = false)
        {
            return new TextBox
            {
                Text = text ?? "",
                BorderStyle = BorderStyle.None,
                Dock = DockStyle.Fill,
                Font = InputFont,
                ForeColor = TextDark,
                Multiline = multiline,
                ScrollBars = multiline ? ScrollBars.Vertical : ScrollBars.None,
                Margin = new Padding(6)
            };
        }
        /// <summary>
        /// Lets through control keys such as Backspace, digits and '+', and swallows anything else.
        /// </summary>
        private void Phone_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar) && e.KeyChar != '+')
            {
                e.Handled = true;
                return;
            }

            // + only at the beginning
            if (e.KeyChar == '+' && ((TextBox)sender).SelectionStart != 0)
            {
                e.Handled = true;
            }
        }
        /// <summary>
        /// Removes spaces and hyphens and puts the caret back where it was, clamped to the new
        /// length. For example, caret 7 in "98-76 54" leaves "987654" (6 characters) with the caret
        /// at 6.
        /// </summary>
        private void Phone_TextChanged(object sender, EventArgs e)
        {
            TextBox tb = (TextBox)sender;
            int pos = tb.SelectionStart;
            tb.Text = tb.Text.Replace(" ", "").Replace("-", "");
            tb.SelectionStart = Math.Min(pos, tb.Text.Length);
        }
        /// <summary>
        /// Accepts an optional +91 prefix followed by either a ten-digit number starting with 6 to
        /// 9, or a digit run matched by the second pattern, whose two parts together allow any 8 to
        /// 12 digits. Traces: "+919876543210" drops the prefix to "9876543210" and passes the first
        /// test, while "02223456789" has 11 digits and passes the second.
        /// </summary>
        private bool IsValidIndianPhone(string input)
        {
            if (string.IsNullOrWhiteSpace(input))
                return false;

            // Remove +91 if exists
            string clean =
                input.StartsWith("+91")
                ? input.Substring(3)
                : input;

            // Indian mobile (starts with 6-9)
            if (Regex.IsMatch(clean, @"^[6-9]\d{9}$"))
                return true;

            // Landline with area code
            if (Regex.IsMatch(clean, @"^\d{2,4}\d{6,8}$"))
                return true;

            return false;
        }
        /// <summary>
        /// Checks run in the order name, phone, address, logo and stop at the first failure,
        /// focusing the matching box where there is one. Nothing is written to the profile until
        /// all of them pass.
        /// </summary>
        private void Save(object s, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(txtName.Text))
            {
                MessageBox.Show(
                    "Please enter company name.",
                    "Validation Error",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);

                txtName.Focus();
                return;
            }

            string phone = txtPhone.Text.Trim();

            if (!IsValidIndianPhone(phone))
            {
                MessageBox.Show(
                    "Please enter a valid Indian phone number.\n\n" +
                    "Examples:\n" +
                    "• 9876543210\n" +
                    "• +919876543210\n" +
                    "• 02223456789 (landline)",
                    "Invalid Phone Number",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);

                txtPhone.Focus();
                return;
            }

            if (string.IsNullOrWhiteSpace(txtAddress.Text))
            {
                MessageBox.Show(
                    "Please enter company address.",
                    "Validation Error",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);

                txtAddress.Focus();
                return;
            }

            // Also rejects a remembered path whose file no longer exists.
            if (string.IsNullOrEmpty(logoPath)
            ||
            !System.IO.File.Exists(logoPath))
            {
                MessageBox.Show(
                    "Please select a company logo.",
                    "Validation Error",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);

                return;
            }

            company.Name = txtName.Text.Trim();
            company.Phone = phone;
            company.Address = txtAddress.Text.Trim();

        // The logo is kept under the all-users application data folder, in QuanoTro\logos, with
        // its original file name, replacing any file of that name.
        string folder =
System.IO.Path.Combine(
Environment.GetFolderPath(
Environment.SpecialFolder.CommonApplicationData),
"QuanoTro",
"logos");

// Does nothing if the folder already exists.
System.IO.Directory.CreateDirectory(folder);

string fileName =
System.IO.Path.GetFileName(logoPath);

string newPath =
System.IO.Path.Combine(folder, fileName);

// Skips the copy when the chosen logo already is the stored file, so a profile reloaded from its
// saved path is not copied onto itself. The comparison ignores case.
if (!string.Equals(
System.IO.Path.GetFullPath(logoPath),
System.IO.Path.GetFullPath(newPath),
StringComparison.OrdinalIgnoreCase))
{
System.IO.File.Copy(logoPath, newPath, true);
}

// The profile stores the copy's full path, not the path the user browsed to.
company.LogoPath =
System.IO.Path.GetFullPath(newPath);

            Result = company;

            if (IsEmbedded)
            {
                OnSave?.Invoke(company);
                MessageBox.Show("Company profile saved successfully.");
            }
            else
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private void BrowseLogo(object s, EventArgs e)
        {
            using OpenFileDialog dlg = new OpenFileDialog
            {
                Filter = "Images|*.png;*.jpg;*.jpeg"
            };

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // The logo and its preview change only when the file reads as an image
                try
                {
                    // Image.FromFile keeps the file open while img lives. Copying it into a new
                    // Bitmap lets img and the file be released at the end of this block, and the
                    // old preview is disposed before it is replaced.
                    using (Image img =
                        Image.FromFile(dlg.FileName))
                    {
                        picLogo.Image?.Dispose();
                        // Force GDI+ bitmap
                        picLogo.Image =
                            new Bitmap(img);
                    }
                    logoPath = dlg.FileName;
                }
                catch (Exception)
                {
                    MessageBox.Show(
                        "Please select a valid image file.",
                        "Validation Error",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                }
            }
        }

        /// <summary>
        /// Copies the profile back into the text boxes. If the saved logo file still exists, it
        /// previews it and adopts its path, so Save passes the logo check without browsing again.
        /// </summary>
        private void LoadExisting()
        {
            txtName.Text = company.Name;
            txtPhone.Text = company.Phone;
            txtAddress.Text = company.Address;

            if (!string.IsNullOrEmpty(company.LogoPath)
                && File.Exists(company.LogoPath))
            {
                logoPath = company.LogoPath;
                picLogo.Image?.Dispose();

                // Reads through a stream that is closed at the end of the block and keeps a Bitmap
                // copy, so the preview does not hold the stored logo file open.
                using (var fs =
                    new FileStream(
                        logoPath,
                        FileMode.Open,
                        FileAccess.Read))
                using (var temp =
                    Image.FromStream(fs))
                {
                    picLogo.Image =
                        new Bitmap(temp);
                }
            }
        }
    }
}
