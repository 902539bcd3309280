/*
 * Builds a borderless, rounded window where serial-port settings for the measuring device are
 * picked, tested and saved. On load it lists the machine's COM ports and fills every input from
 * the controller's stored settings. Save validates the two numeric boxes, copies all six inputs
 * into a settings model and hands it to the controller. Test turns the same inputs into a
 * SerialPort, opens and closes it, and reports the result in a message box. Every handler reads
 * the control fields built in InitializeUI, so that method must run before OnLoad or any click.
 */
using System;
using System.Drawing;
using System.IO.Ports;
using System.Windows.Forms;
using QuanoTro.Helpers.Controls;
using QuanoTro.Controllers;
using QuanoTro.Services;

namespace QuanoTro.Views
{
    public class PortSetupForm : Form
    {
        private ComboBox cmbPortName = null!;
        private ComboBox cmbStopBits = null!;
        private ComboBox cmbParity = null!;
        private ComboBox cmbHandshake = null!;
        private TextBox txtBaudRate = null!;
        private TextBox txtDataBits = null!;

        /// <summary>
        /// Supplies the stored settings in OnLoad and persists them in SaveSettings; between those
        /// calls the form holds the settings only as control values.
        /// </summary>
        private readonly PortSettingsController _controller = new();

        readonly Color Accent = Color.FromArgb(0, 120, 215);
        readonly Color TextDark = Color.FromArgb(40, 40, 40);
        readonly Color TextMuted = Color.FromArgb(110, 110, 110);

        readonly Font LabelFont = new("Segoe UI", 9.5F);
        readonly Font InputFont = new("Segoe UI", 10.5F);

        public PortSetupForm()
        {
            InitializeUI();
        }

        // =========================
        // BUILD UI
        // =========================
        private void InitializeUI()
        {
            Text = "COM Port Settings";
            StartPosition = FormStartPosition.CenterScreen;
            Size = new Size(600, 420);
            BackColor = Color.FromArgb(240, 242, 247);

            // With no system border, the window is clipped to a rounded rectangle of radius 16.
            // The clip is rebuilt whenever the size changes, because a Region is a fixed shape.
            FormBorderStyle = FormBorderStyle.None;

            Resize += (_, __) =>
            {
                Region = new Region(
                    RoundedHelper.GetRoundedRect(ClientRectangle, 16));
            };

            // ======================
            // ROOT (2 ROWS)
            // ======================
            var root = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                Padding = new Padding(24),
                RowCount = 2
            };

            // The card row takes all height left after the auto-sized button row, so the buttons
            // keep their height when the window grows.
            root.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            root.RowStyles.Add(new RowStyle(SizeType.AutoSize));

            Controls.Add(root);

            // =====================
            // CARD (TOP ROW)
            // =====================
            var card = new RoundedPanel(14)
            {
                Dock = DockStyle.Fill,
                BackColor = Color.White,
                Padding = new Padding(20)
            };

            root.Controls.Add(card, 0, 0);

            // =====================
            // GRID FORM
            // =====================
            var form = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                ColumnCount = 2
            };

            form.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            form.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));

            card.Controls.Add(form);

            // =====================
            // INPUTS
            // =====================
            cmbPortName = CreateCombo();

            // These defaults show only until OnLoad overwrites them with stored values.
            txtBaudRate = CreateNumericTextBox("9600");
            txtDataBits = CreateNumericTextBox("8");

            cmbStopBits = CreateCombo("One", "Two");
            cmbParity = CreateCombo("None", "Odd", "Even");
            // The item texts must stay in step with SerialCommunicationService.CreatePort, which
            // parses them as enum names or maps RTS and RTSXOnXOff explicitly.
            cmbHandshake = CreateCombo("None", "XOnXOff", "RTS", "RTSXOnXOff");

            // The fields fill a two-column grid, two per row across three rows.
            form.Controls.Add(Field("COM Port", cmbPortName), 0, 0);
            form.Controls.Add(Field("Baud Rate", txtBaudRate), 1, 0);

            form.Controls.Add(Field("Data Bits", txtDataBits), 0, 1);
            form.Controls.Add(Field("Stop Bits", cmbStopBits), 1, 1);

            form.Controls.Add(Field("Parity", cmbParity), 0, 2);
            form.Controls.Add(Field("Handshake", cmbHandshake), 1, 2);

            // =====================
            // BUTTONS
            // =====================
            var btnTest = new RoundedButton
            {
                Text = "Test Connection",
                Height = 44,
                AutoSize = true,
                BackColor = Color.Gray,
                ForeColor = Color.White,
                Font = new Font("Segoe UI", 10F, FontStyle.Bold),
                Margin = new Padding(0, 16, 12, 0),
                Dock = DockStyle.Left
            };

            var btnSave = new RoundedButton
            {
                Text = "Save Settings",
                Height = 44,
                AutoSize = true,
                BackColor = Accent,
                ForeColor = Color.White,
                Font = new Font("Segoe UI", 10.5F, FontStyle.Bold),
                Margin = new Padding(0, 16, 0, 0),
                Dock = DockStyle.Right
            };

            btnTest.Click += TestConnection;
            btnSave.Click += SaveSettings;

            var buttonPanel = new Panel
            {
                Dock = DockStyle.Fill,
                Height = 50
            };

            buttonPanel.Controls.Add(btnSave);
            buttonPanel.Controls.Add(btnTest);

            root.Controls.Add(buttonPanel, 0, 1);

            // Pressing Enter anywhere in the form runs SaveSettings.
            AcceptButton = btnSave;
        }
        // =========================
        // FIELD TEMPLATE
        // =========================
        private Control Field(string label, Control input)
        {
            // Both children dock to the top, and WinForms docks the last-added control first. So
            // the label, though listed second, sits above the input frame.
            return new Panel
            {
                Dock = DockStyle.Fill,
                Padding = new Padding(0, 0, 16, 14),
                Controls =
                {
                    new RoundedInput(8)
                    {
                        Dock = DockStyle.Top,
                        Height = 38,
                        Controls = { input }
                    },

                    new Label
                    {
                        Text = label,
                        Font = LabelFont,
                        ForeColor = TextMuted,
                        Dock = DockStyle.Top,
                        Height = 22
                    }
                }
            };
        }

        // =========================
        // LOAD / SAVE
        // =========================
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The list is cleared first so it is rebuilt from the current ports each time the form
            // loads.
            cmbPortName.Items.Clear();
            cmbPortName.Items.AddRange(SerialPort.GetPortNames());

            // When no ports are found, a placeholder item keeps the list from being empty.
            if (cmbPortName.Items.Count == 0)
                cmbPortName.Items.Add("No Ports");

            var settings = _controller.Load();

            // In DropDownList style, setting Text selects the item whose text matches. A stored
            // name must equal an item text to be selected.
            cmbPortName.Text = settings.PortName;
            txtBaudRate.Text = settings.BaudRate.ToString();
            txtDataBits.Text = settings.DataBits.ToString();
            cmbStopBits.Text = settings.StopBits;
            cmbParity.Text = settings.Parity;
            cmbHandshake.Text = settings.Handshake;
        }

        private void TestConnection(object sender, EventArgs e)
        {
            try
            {
                // This only checks that the port opens with these settings; nothing is sent or
                // read. The using declaration disposes the port even when Open throws.
                using var port = BuildSerialPort();
                port.Open();
                port.Close();

                MessageBox.Show(
                    "Connection successful ✅",
                    "Test",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information
                );
            }
            catch (Exception ex)
            {
                // Any failure lands here, including parse errors from BuildSerialPort such as
                // empty data bits or an unselected stop-bits list. The exception message is
                // appended to the error text.
                MessageBox.Show(
                    "Connection failed ❌\n" + ex.Message,
                    "Error",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error
                );
            }
        }

        private void SaveSettings(object sender, EventArgs e)
        {
            // Returns before anything is built, so int.Parse below only sees text that
            // ValidateInput has already parsed.
            if (!ValidateInput())
                return;
            var settings = new Models.PortSettingsModel
            {
                PortName = cmbPortName.Text,
                BaudRate = int.Parse(txtBaudRate.Text),
                DataBits = int.Parse(txtDataBits.Text),
                StopBits = cmbStopBits.Text,
                Parity = cmbParity.Text,
                Handshake = cmbHandshake.Text
            };
            _controller.Save(settings);
            MessageBox.Show("COM Port settings saved successfully.", "Success", MessageBoxButtons.OK, MessageBoxIcon.Information);
    }
        private SerialPort BuildSerialPort()
        {
            // Test runs without ValidateInput, so data bits are forced into 5–8, the range
            // SerialPort accepts. For example, 9 becomes 8 and 3 becomes 5. An empty box still
            // makes int.Parse throw, which TestConnection catches.
            int bits = int.Parse(txtDataBits.Text);
            bits = Math.Max(5, Math.Min(bits, 8));

            // The combo texts map to the port's enums the way the machine connection maps the
            // stored settings.
            return SerialCommunicationService.CreatePort(new Models.PortSettingsModel
            {
                PortName = cmbPortName.Text,
                BaudRate = int.Parse(txtBaudRate.Text),
                DataBits = bits,
                StopBits = cmbStopBits.Text,
                Parity = cmbParity.Text,
                Handshake = cmbHandshake.Text
            });
        }

        // =========================
        // INPUT FACTORY
        // =========================
        private TextBox CreateNumericTextBox(string text)
        {
            var txt = new TextBox
            {
                Text = text,
                BorderStyle = BorderStyle.None,
                Dock = DockStyle.Fill,
                Font = InputFont,
                ForeColor = TextDark,
                Margin = new Padding(8, 8, 8, 6)
            };

            // Swallows every key that is neither a digit nor a control key. Backspace still works,
            // but signs, spaces and letters cannot be typed.
            txt.KeyPress += (s, e) =>
            {
                if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar))
                    e.Handled = true;
            };

            return txt;
        }

        private ComboBox CreateCombo(params string[] items)
        {
            // DropDownList lets the user pick only listed items, never type free text.
            var cmb = new ComboBox
            {
                DropDownStyle = ComboBoxStyle.DropDownList,
                Dock = DockStyle.Fill,
                Font = InputFont,
                ForeColor = TextDark,
                Margin = new Padding(6)
            };

            // The port combo is created with no items; OnLoad adds them.
            if (items.Length > 0)
                cmb.Items.AddRange(items);

            return cmb;
        }

        private bool ValidateInput()
        {
            // Empty text fails TryParse, and zero or negative rates are rejected.
            if (!int.TryParse(txtBaudRate.Text, out int baud) || baud <= 0)
            {
                MessageBox.Show("Invalid Baud Rate");
                return false;
            }

            // This is the same 5–8 range that BuildSerialPort clamps to.
            if (!int.TryParse(txtDataBits.Text, out int data) || data < 5 || data > 8)
            {
                MessageBox.Show("Data Bits must be between 5 and 8");
                return false;
            }

            return true;
        }
    }
}
