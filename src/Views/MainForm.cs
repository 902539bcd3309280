/*
 * Builds the application's main window in code: a left sidebar of menu buttons with two
 * collapsible submenus, a top bar showing the page title, machine status and clock, and a body
 * panel where one embedded form is shown at a time. Each menu action highlights its button, sets
 * the title and passes a new form to LoadView, which disposes whatever was shown before. A serial
 * service is configured from saved port settings once the window is shown; its status and data
 * events are marshalled onto the UI thread, and its data goes to the calculator form. The serial
 * service is closed when the window closes.
 */
using QuanoTro.Controllers;
using QuanoTro.Services;
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;

namespace QuanoTro.Views
{
    public class MainForm : Form
    {
        /// <summary>
        /// Width shared by the sidebar, every menu and submenu button, and both submenu panels, so
        /// buttons fill the sidebar edge to edge.
        /// </summary>
        private const int SIDEBAR_EXPANDED = 220;

        private Panel sidebar;
        private Panel content;
        private Panel menuContainer;
        private Panel settingsSubMenu;
        private Panel helpSubMenu;
        private Panel topBar;
        private Panel bodyPanel;
        private PictureBox picCompanyLogo;
        private Label lblCompanyName;
        private Label lblTabTitle;
        private Label lblMachineStatus;
        private Button btnCalc;
        private Button btnReports;
        private Button btnSettings;
        private Button btnHelp;
        private Button btnCompanySetup;
        private Button btnPortSetup;
        private Button btnReportSetup;
        private Button btnHowToUse;
        private Button btnAbout;
        private Label arrowSettings;
        private Label arrowHelp;

        /// <summary>
        /// Track whether each submenu is open; the toggle methods flip these and derive the panel's
        /// visibility, height and arrow glyph from them.
        /// </summary>
        private bool settingsExpanded = false;
        private bool helpExpanded = false;
        /// <summary>
        /// Button currently drawn in ActiveColor; ClearActive restores its normal color before
        /// another button is highlighted.
        /// </summary>
        private Button _activeButton;

        private readonly AppController _app;
        private PortSettingsController _portController;
        private SerialCommunicationService _serial;
        /// <summary>
        /// Most recently created calculator; ShowCalculator replaces it each time, and incoming
        /// machine data is sent to it.
        /// </summary>
        private CalculatorForm _calculator;

        private readonly Color ActiveColor = ColorTranslator.FromHtml("#4F7DF3");
        private readonly Color MenuColor = Color.FromArgb(55, 71, 79);
        private readonly Color SubMenuColor = Color.FromArgb(45, 60, 66);

        /// <summary>
        /// BuildUI must run before the brand and calculator are loaded, because both write into
        /// controls it creates. The machine connection is not started here but in OnShown.
        /// </summary>
        public MainForm(AppController app)
        {
            _app = app;

            BuildUI();

            this.Icon = new Icon(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "favicon.ico"));

            StartPosition = FormStartPosition.CenterScreen;

            _portController = new PortSettingsController();
            _serial = new SerialCommunicationService();

            LoadCompanyBrand();

            ShowCalculator();
        }

        /// <summary>
        /// BeginInvoke queues the action on the UI thread without waiting, so serial events raised
        /// on other threads can update labels. If the window handle does not exist yet, the action
        /// is dropped with no error.
        /// </summary>
        private void SafeUI(Action action)
        {
            if (IsHandleCreated)
                BeginInvoke(action);
        }

        /// <summary>
        /// Reads the saved port settings and configures the serial service. The handlers are
        /// attached before Start so that status and data raised as soon as the port opens are not
        /// missed. Any exception from loading, configuring or starting shows "Machine Error" in red
        /// instead.
        /// </summary>
        private void InitMachine()
        {
            try
            {
                var port = _portController.Load();

                _serial.Configure(port);

                // Update status safely
                _serial.OnStatusChanged += (status) =>
                {
                    SafeUI(() =>
                    {
                        lblMachineStatus.Text = status ?? "";

                        // Green only when the text contains "Machine Connected"; for example
                        // "Machine Disconnected" does not contain it and shows red, and a null
                        // status becomes an empty, red label.
                        lblMachineStatus.ForeColor =
                            (status ?? "").Contains("Machine Connected") ? Color.Green : Color.Red;
                    });
                };

                // Read machine data safely
                _serial.OnDataReceived += (raw) =>
                {
                    SafeUI(() =>
                    {
                        // The null-conditional skips the call when no calculator has been created
                        // yet.
                        _calculator?.SetLiveMachineData(raw);
                    });
                };

                _serial.Start();
            }
            catch (Exception)
            {
                SafeUI(() =>
                {
                    lblMachineStatus.Text = "Machine Error";
                    lblMachineStatus.ForeColor = Color.Red;
                });
            }
        }

        /// <summary>
        /// Starting the machine here rather than in the constructor means the handle already
        /// exists, so SafeUI does not drop the first status updates.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            InitMachine();
        }

        /// <summary>
        /// Creates every control in code. The body panel fills the content area, the top bar sits
        /// above it, the sidebar docks left, and the footer docks to the bottom of the window.
        /// </summary>
        private void BuildUI()
        {
            Text = "GS Density Index Calculator";
            Size = new Size(1200, 700);
            Font = new Font("Segoe UI", 10);

            WindowState = FormWindowState.Normal;
            StartPosition = FormStartPosition.CenterScreen;
            FormBorderStyle = FormBorderStyle.FixedSingle;

            // TOP BAR
            content = new Panel { Dock = DockStyle.Fill, BackColor = ColorTranslator.FromHtml("#F4F6F9") };
            Controls.Add(content);

            bodyPanel = new Panel
            {
                Dock = DockStyle.Fill,
                BackColor = ColorTranslator.FromHtml("#F4F6F9")
            };
            content.Controls.Add(bodyPanel);

            topBar = new Panel { Dock = DockStyle.Top, Height = 56, BackColor = Color.White };
            content.Controls.Add(topBar);

            topBar.Paint += (s, e) =>
            {
                // Alpha 13 makes a faint divider line along the top bar's bottom edge.
                using (Pen p = new Pen(Color.FromArgb(13, 0, 0, 0)))
                    e.Graphics.DrawLine(p, 0, topBar.Height - 1, topBar.Width, topBar.Height - 1);
            };

            lblTabTitle = new Label
            {
                Left = 16,
                Top = 18,
                Text = "Calculator",
                Font = new Font("Segoe UI", 11, FontStyle.Bold),
                AutoSize = true,
                ForeColor = Color.FromArgb(30, 30, 30)
            };

            topBar.Controls.Add(lblTabTitle);

            // RIGHT PANEL
            Panel rightPanel = new Panel
            {
                AutoSize = true,
                Height = 56,
                Anchor = AnchorStyles.Top | AnchorStyles.Right
            };
            topBar.Controls.Add(rightPanel);

            Label lblDateTime = new Label
            {
                AutoSize = true,
                Font = new Font("Segoe UI", 9),
                ForeColor = Color.Gray,
                Top = 18,
                Padding = new Padding(5, 0, 0, 0)
            };

            rightPanel.Controls.Add(lblDateTime);

            lblMachineStatus = new Label
            {
                AutoSize = true,
                Text = "🟢 Machine Connected",
                Font = new Font("Segoe UI", 9, FontStyle.Bold),
                ForeColor = Color.FromArgb(40, 167, 69),
                Top = 18,
                Padding = new Padding(0, 0, 5, 0)
            };

            rightPanel.Controls.Add(lblMachineStatus);

            // Recomputed on each resize: the date label sits 12 pixels right of the status label,
            // and the right panel is kept 16 pixels from the top bar's right edge.
            topBar.Resize += (s, e) =>
            {
                lblDateTime.Left = lblMachineStatus.Right + 12;

                rightPanel.Left = topBar.Width - rightPanel.Width - 16;
            };

            // Ticks once a second, so the date label stays empty for the first second after
            // startup.
            Timer dtTimer = new Timer { Interval = 1000 };
            dtTimer.Tick += (s, e) =>
                lblDateTime.Text = DateTime.Now.ToString("MMM dd, yyyy  HH:mm");
            dtTimer.Start();

            // SIDEBAR
            sidebar = new Panel
            {
                Dock = DockStyle.Left,
                Width = SIDEBAR_EXPANDED,
                BackColor = Color.FromArgb(38, 50, 56)
            };
            Controls.Add(sidebar);

            Panel header = new Panel { Dock = DockStyle.Top, Height = 80 };
            sidebar.Controls.Add(header);
            
            picCompanyLogo = new PictureBox
            {
                Size = new Size(50, 50),
                Left = 10,
                Top = 15,
                SizeMode = PictureBoxSizeMode.Zoom
            };
            header.Controls.Add(picCompanyLogo);

            lblCompanyName = new Label
            {
                Left = 70,
                Top = 28,
                Width = 140,
                ForeColor = Color.White,
                Font = new Font("Segoe UI", 10, FontStyle.Bold)
            };
            header.Controls.Add(lblCompanyName);
            // MENU CONTAINER
            menuContainer = new Panel { Dock = DockStyle.Fill, AutoScroll = true };
            sidebar.Controls.Add(menuContainer);

            // Buttons start 80 pixels down, the same as the header's height; these Top values are
            // provisional because UpdateMenuLayout recomputes all of them at the end of BuildUI.
            int top = 80;

            btnCalc = MenuBtn("🧮", "Calculator", () =>
            {
                ShowCalculator();
            });
            btnCalc.Top = top;
            menuContainer.Controls.Add(btnCalc);
            top += 50;

            btnReports = MenuBtn("📊", "Reports", () =>
            {
                ActivateMain(btnReports);
                SetTopBar("Reports");
                LoadView(new ReportListForm());
            });

            btnReports.Top = top;
            menuContainer.Controls.Add(btnReports);
            top += 50;

            btnSettings = MenuBtnWithArrow("⚙", "Settings", ToggleSettingsMenu, out arrowSettings);
            btnSettings.Top = top;
            menuContainer.Controls.Add(btnSettings);
            top += 50;

            settingsSubMenu = CreateSubMenu();

            btnCompanySetup = SubMenuBtn("🏢", "Company Setup", () =>
            {
                ActivateSub(btnCompanySetup);
                SetTopBar("Company Setup");

                // Edits the controller's current company; on save the data is stored, the sidebar
                // logo and name are reloaded, and the view returns to the calculator, which also
                // disposes this setup form.
                var form = new CompanySetupForm(_app.CompanyController.Company);
                form.IsEmbedded = true;
                form.TopLevel = false;
                form.FormBorderStyle = FormBorderStyle.None;
                form.Dock = DockStyle.Fill;

                form.OnSave += (c) =>
                {
                    _app.CompanyController.Save(c);
                    LoadCompanyBrand();
                    ShowCalculator();
                };

                LoadView(form);
            });

            btnPortSetup = SubMenuBtn("🔌", "Port Setup", () =>
            {
                ActivateSub(btnPortSetup);
                SetTopBar("Port Setup");
                LoadView(new PortSetupForm());
            });

            btnReportSetup = SubMenuBtn("📄", "Report Setup", () =>
            {
                ActivateSub(btnReportSetup);
                SetTopBar("Reports Setup");
                LoadView(new ReportSetupForm());
            });

            // The submenu buttons are added to their panel and stacked once here; the panel stays
            // hidden with height 0 until toggled.
            settingsSubMenu.Controls.AddRange(new Control[]
            {
                btnCompanySetup, btnPortSetup, btnReportSetup
            });

            LayoutSubMenu(settingsSubMenu);
            menuContainer.Controls.Add(settingsSubMenu);

            // Its Top is not advanced afterwards because UpdateMenuLayout places the Help button
            // and its submenu from scratch.
            btnHelp = MenuBtnWithArrow("❓", "Help", ToggleHelpMenu, out arrowHelp);
            btnHelp.Top = top;
            menuContainer.Controls.Add(btnHelp);

            helpSubMenu = CreateSubMenu();

            btnHowToUse = SubMenuBtn("📖", "How To Use", () =>
            {
                ActivateSub(btnHowToUse);
                SetTopBar("How To Use");
                LoadView(new HowToUseForm());
            });

            btnAbout = SubMenuBtn("ℹ️", "About Us", () =>
            {
                ActivateSub(btnAbout);
                SetTopBar("About Us");
                LoadView(new AboutUsForm());
            });

            helpSubMenu.Controls.AddRange(new Control[]
            {
                btnHowToUse, btnAbout
            });
            LayoutSubMenu(helpSubMenu);
            menuContainer.Controls.Add(helpSubMenu);
            // Footer
            Panel footer = new Panel
            {
                Dock = DockStyle.Bottom,
                Height = 30,
                BackColor = Color.FromArgb(38, 50, 56)
            };
            Controls.Add(footer);

            Label lblFooter = new Label
            {
                Text = "Powered by Northwind Labs - www.northwindlabs.example",
                ForeColor = Color.WhiteSmoke,
                Top = 5,
                Dock = DockStyle.Top,
                TextAlign = ContentAlignment.BottomRight,
                Font = new Font("Segoe UI", 8, FontStyle.Italic)
            };

            footer.Controls.Add(lblFooter);
            lblFooter.Left = footer.Width - lblFooter.Width - 10;
            lblFooter.Cursor = Cursors.Hand;
            // Opens the footer's web address through the shell, which uses the default browser.
            lblFooter.Click += (s, e) =>
            {
                Process.Start(new ProcessStartInfo
                {
                    FileName = "https://northwindlabs.example",
                    UseShellExecute = true
                });
            };
            // Final placement of all menu buttons and submenus, replacing the provisional Top
            // values set above.
            UpdateMenuLayout();
        }

        /// <summary>
        /// Top-level menu buttons are 50 pixels high; ClearActive relies on that height to tell
        /// them apart from 40-pixel submenu buttons.
        /// </summary>
        private Button MenuBtn(string icon, string text, Action click)
        {
            var btn = new Button();

            btn.Width = SIDEBAR_EXPANDED;
            btn.Height = 50;
            btn.FlatStyle = FlatStyle.Flat;
            btn.BackColor = MenuColor;
            btn.ForeColor = Color.White;
            btn.TextAlign = ContentAlignment.MiddleLeft;
            btn.Padding = new Padding(12, 0, 0, 0);
            btn.Text = icon + "   " + text;

            btn.FlatAppearance.BorderSize = 0;
            btn.Click += (s, e) => click();

            return btn;
        }

        /// <summary>
        /// The arrow label is docked to the button's right edge. The extra 35 pixels of right
        /// padding keep the text clear of the 30-pixel label, and the label gets the same action
        /// because clicks on it would not reach the button.
        /// </summary>
        private Button MenuBtnWithArrow(string icon, string text, Action click, out Label arrow)
        {
            var btn = MenuBtn(icon, text, click);
            btn.Padding = new Padding(12, 0, 35, 0);

            arrow = new Label
            {
                Dock = DockStyle.Right,
                Width = 30,
                Font = new Font("Segoe MDL2 Assets", 12),
                ForeColor = Color.WhiteSmoke,
                Text = "\uE76C",
                TextAlign = ContentAlignment.MiddleCenter
            };

            arrow.Click += (s, e) => click();
            btn.Controls.Add(arrow);

            return btn;
        }

        /// <summary>
        /// Starts hidden with zero height, so UpdateMenuLayout reserves no space for it until it is
        /// expanded.
        /// </summary>
        private Panel CreateSubMenu()
        {
            return new Panel
            {
                Width = SIDEBAR_EXPANDED,
                Height = 0,
                Visible = false,
                BackColor = SubMenuColor
            };
        }

        private Button SubMenuBtn(string icon, string text, Action click)
        {
            var btn = new Button();

            btn.Width = SIDEBAR_EXPANDED;
            btn.Height = 40;
            btn.FlatStyle = FlatStyle.Flat;
            btn.BackColor = SubMenuColor;
            btn.ForeColor = Color.WhiteSmoke;
            btn.TextAlign = ContentAlignment.MiddleLeft;
            btn.Padding = new Padding(36, 0, 0, 0);
            btn.Text = icon + "   " + text;

            btn.FlatAppearance.BorderSize = 0;
            btn.Click += (s, e) => click();

            return btn;
        }

        /// <summary>
        /// When opened, the panel's height is the sum of its children's heights: three 40-pixel
        /// buttons give 120. The arrow glyph is swapped to show the state, and the menu is laid out
        /// again so the buttons below move down or back up.
        /// </summary>
        private void ToggleSettingsMenu()
        {
            settingsExpanded = !settingsExpanded;
            settingsSubMenu.Visible = settingsExpanded;
            settingsSubMenu.Height = settingsExpanded
                ? settingsSubMenu.Controls.Cast<Control>().Sum(c => c.Height)
                : 0;

            arrowSettings.Text = settingsExpanded ? "\uE70D" : "\uE76C";

            UpdateMenuLayout();
        }

        /// <summary>
        /// Same as ToggleSettingsMenu for the help submenu: two 40-pixel buttons give an open
        /// height of 80.
        /// </summary>
        private void ToggleHelpMenu()
        {
            helpExpanded = !helpExpanded;
            helpSubMenu.Visible = helpExpanded;
            helpSubMenu.Height = helpExpanded
                ? helpSubMenu.Controls.Cast<Control>().Sum(c => c.Height)
                : 0;

            arrowHelp.Text = helpExpanded ? "\uE70D" : "\uE76C";

            UpdateMenuLayout();
        }

        /// <summary>
        /// Walks menuContainer's controls in the order they were added and stacks only the buttons,
        /// starting at 80; each submenu panel is placed directly under its parent button. With
        /// Settings open: Calculator 80, Reports 130, Settings 180, its submenu 230 (height 120),
        /// Help 350, help submenu 400. With it closed, Help moves up to 230.
        /// </summary>
        private void UpdateMenuLayout()
        {
            int top = 80;
            foreach (Control c in menuContainer.Controls)
            {
                if (c is Button btn)
                {
                    btn.Top = top;
                    top += btn.Height;

                    if (btn == btnSettings)
                    {
                        settingsSubMenu.Top = top;
                        top += settingsSubMenu.Height;
                    }
                    else if (btn == btnHelp)
                    {
                        helpSubMenu.Top = top;
                        top += helpSubMenu.Height;
                    }
                }
            }
        }

        /// <summary>
        /// Stacks a submenu's buttons top to bottom inside their panel from 0, in the order they
        /// were added.
        /// </summary>
        private void LayoutSubMenu(Panel submenu)
        {
            int top = 0;
            foreach (Control c in submenu.Controls)
            {
                c.Top = top;
                top += c.Height;
            }
        }

        // HELPERS
        private void ActivateMain(Button btn)
        {
            ClearActive();
            btn.BackColor = ActiveColor;
            _activeButton = btn;
        }

        private void ActivateSub(Button btn)
        {
            ClearActive();
            btn.BackColor = ActiveColor;
            _activeButton = btn;
        }

        /// <summary>
        /// A 50-pixel-high button is treated as a top-level item and gets MenuColor back; any other
        /// height gets SubMenuColor.
        /// </summary>
        private void ClearActive()
        {
            if (_activeButton == null) return;

            _activeButton.BackColor =
                _activeButton.Height == 50 ? MenuColor : SubMenuColor;
        }

        /// <summary>
        /// Removes and disposes whatever form was shown, then embeds the new form as a borderless
        /// child that fills the body panel.
        /// </summary>
        private void LoadView(Form view)
        {
            // The controls are copied into a list before Clear, so they can still be disposed
            // after they have left the panel's collection.
            var previous = bodyPanel.Controls.Cast<Control>().ToList();
            bodyPanel.Controls.Clear();
            previous.ForEach(c => c.Dispose());

            view.TopLevel = false;
            view.FormBorderStyle = FormBorderStyle.None;
            view.Dock = DockStyle.Fill;

            bodyPanel.Controls.Add(view);
            view.Show();
        }

        private void SetTopBar(string title)
        {
            lblTabTitle.Text = title;
        }

        /// <summary>
        /// Creates a new calculator each time it is shown, because LoadView disposes the previous
        /// body form.
        /// </summary>
        private void ShowCalculator()
        {
            SetTopBar("Calculator");
            ActivateMain(btnCalc);
            _calculator = new CalculatorForm();
            LoadView(_calculator);
        }

        /// <summary>
        /// Returns with nothing changed when there is no company. Otherwise it sets the name and
        /// disposes any previous logo image before loading a new one. The logo is loaded only when
        /// a path is given and the file exists.
        /// </summary>
        private void LoadCompanyBrand()
        {
            var company = _app.CompanyController.Company;

            if (company == null)
                return;

            lblCompanyName.Text = company.Name ?? "";

            picCompanyLogo.Image?.Dispose();
            picCompanyLogo.Image = null;

            if (!string.IsNullOrWhiteSpace(company.LogoPath) &&
                File.Exists(company.LogoPath))
            {
                using (var fs = new FileStream(
                     company.LogoPath,
                     FileMode.Open,
                     FileAccess.Read))
                {
                    using var fileImg = Image.FromStream(fs);
                    // Image.FromStream needs its stream to stay open for as long as the image is
                    // in use. Copying into a new Bitmap lets both the stream and the loaded image
                    // be disposed here, and the file is not left open.
                    picCompanyLogo.Image = new Bitmap(fileImg); // FULL COPY
                }
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // The port is closed before the base closing logic runs; the null-conditional covers
            // the case where the service was never created.
            _serial?.Close();
            base.OnFormClosing(e);
        }
    }
}
