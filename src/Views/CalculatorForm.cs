/*
 * Builds an embedded, borderless WinForms page that stacks five rows in one column: a Save bar,
 * two density cards (air against water, air against vacuum), a density-index card and seven
 * report-title inputs. A weight source pushes raw text in through SetLiveMachineData, which parses
 * it once and caches the result; each "Read machine weight" button copies that cached string into
 * its box. Each density card computes air / (air - other weight), and the index card compares the
 * two densities as a percentage. Save reads every box again, recomputes the index and passes
 * everything to ReportController. On load, the saved titles from ReportSettingController replace
 * the placeholder captions above the title boxes.
 */
using System.Text.RegularExpressions;
using QuanoTro.Controllers;
using QuanoTro.Helpers.Controls;
using QuanoTro.Models;

namespace QuanoTro.Views
{
    public class CalculatorForm : Form
    {
        private string _lastMachineValue = "";
        /// <summary>
        /// Cleaned number text from ParseWeight. It stays empty until the first SetLiveMachineData
        /// call, so clicking a read button before any data arrives blanks the box.
        /// </summary>
        private string _lastParsedValue = "";

        /// <summary>
        /// Used only in OnLoad to fetch the saved report titles.
        /// </summary>
        readonly ReportSettingController _controller = new();
        private TableLayoutPanel root;
        /// <summary>
        /// These weight and density boxes are assigned in CreateDensityCard according to the card
        /// title. If they stay null, Save's null-conditional reads turn them into 0.
        /// </summary>
        private TextBox _atmDensityBox;
        private TextBox _vacDensityBox;

        private TextBox _atmAirBox;
        private TextBox _atmWaterBox;
        private TextBox _vacAirBox;
        private TextBox _vacWaterBox;
        /// <summary>
        /// These are filled through out parameters in CreateReportTitlesCard. Their text goes to
        /// Save, while the matching label fields get their captions in OnLoad.
        /// </summary>
        private TextBox ReportTitle1;
        private TextBox ReportTitle2;
        private TextBox ReportTitle3;
        private TextBox ReportTitle4;
        private TextBox ReportTitle5;
        private TextBox ReportTitle6;
        private TextBox ReportTitle7;
        private Label lblReportTitle1;
        private Label lblReportTitle2;
        private Label lblReportTitle3;
        private Label lblReportTitle4;
        private Label lblReportTitle5;
        private Label lblReportTitle6;
        private Label lblReportTitle7;
        public CalculatorForm()
        {
            DoubleBuffered = true;

            BuildUI();
            // AdjustCardWidths walks root's children, so BuildUI must create root before any
            // resize can fire.
            Resize += (s, e) => AdjustCardWidths();
        }

        private void BuildUI()
        {
            // A Form must have TopLevel set to false before it can be added to another control's
            // Controls and hosted as a child page.
            TopLevel = false;
            FormBorderStyle = FormBorderStyle.None;
            Dock = DockStyle.Fill;

            BackColor = Color.FromArgb(235, 238, 243);
            Font = new Font("Segoe UI", 10);

            AutoScaleMode = AutoScaleMode.Dpi;
            AutoScroll = true; // the form scrolls: Mono never shows a TableLayoutPanel's own scroll bar

            // Docked to the top with AutoSize, root grows to its cards' total height instead of
            // filling the form, and the form's AutoScroll scrolls it.
            root = new TableLayoutPanel
            {
                Dock = DockStyle.Top,
                ColumnCount = 1,
                AutoSize = true,
                Padding = new Padding(24),
                RowCount = 5
            };

            root.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            // One AutoSize row style per row, so each of the five rows takes its control's height.
            for (int i = 0; i < root.RowCount; i++)
                root.RowStyles.Add(new RowStyle(SizeType.AutoSize));

            //top buttons
            root.Controls.Add(CreateReportButtonsPanel(), 0, 0);

            root.Controls.Add(
                CreateDensityCard("Atmospheric Density",
                    "Weight in Air (gm)", "Weight in Water (gm)"), 0, 1);

            root.Controls.Add(
                CreateDensityCard("Vacuum Density",
                    "Weight in Air (gm)", "Weight in Vacuum (gm)"), 0, 2);

            root.Controls.Add(CreateIndexCard(), 0, 3);
            root.Controls.Add(CreateReportTitlesCard(), 0, 4);

            Controls.Add(root);

            // The first call sizes the cards from the initial client width; after that the Resize
            // handler keeps them in step.
            AdjustCardWidths();
        }

        /// <summary>
        /// Sets every direct child of root to root's client width minus 10 px, for example 800
        /// gives 790.
        /// </summary>
        private void AdjustCardWidths()
        {
            foreach (Control c in root.Controls)
                c.Width = root.ClientSize.Width - 10;
        }

        //cards    
        private RoundedPanel CreateCardBase(string title)
        {
            // The index card gets 120 px and the others 200 px; CreateReportTitlesCard then
            // overrides its own card to 495.
            return new RoundedPanel(14)
            {
                BackColor = Color.White,
                Padding = new Padding(20),
                Margin = new Padding(0, 0, 0, 20),
                Dock = DockStyle.Fill,
                Height = title == "Density Index" ? 120 : 200,
                Controls =
                {
                    new Label
                    {
                        Text = title,
                        Font = new Font("Segoe UI Semibold", 12),
                        Dock = DockStyle.Top,
                        Height = 30
                    }
                }
            };
        }
        /// <summary>
        /// The air and second-weight inputs take 40% of the width each, and the density column
        /// takes the remaining 20%.
        /// </summary>
        private RoundedPanel CreateDensityCard(string title, string label1, string label2)
        {
            var card = CreateCardBase(title);

            var content = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                ColumnCount = 3,
                Padding = new Padding(0, 30, 0, 0)
            };

            content.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40));
            content.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40));
            content.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20));

            var air = CreateMachineInput(label1);
            var water = CreateMachineInput(label2);
            var density = CreateTextBox(true, "0.0", HorizontalAlignment.Center);

            // The title string decides which field set receives this card's boxes; any other title
            // leaves both sets untouched.
            if (title == "Atmospheric Density")
            {
                _atmAirBox = air.Item2;
                _atmWaterBox = water.Item2;
                _atmDensityBox = density;
            }
            else if (title == "Vacuum Density")
            {
                _vacAirBox = air.Item2;
                _vacWaterBox = water.Item2;
                _vacDensityBox = density;
            }

            content.Controls.Add(air.Item1, 0, 0);
            content.Controls.Add(water.Item1, 1, 0);

            var btnCalc = new RoundedButton
            {
                Text = "Calculate Density",
                BackColor = Color.FromArgb(33, 120, 230),
                ForeColor = Color.White,
                Height = 40,
                Dock = DockStyle.Bottom
            };

            btnCalc.Click += (s, e) =>
            {
                // Requiring a > w keeps the denominator a - w positive. For example, a = 10 and w
                // = 6 gives 10 / 4 = 2.5000. A failed parse or a <= w shows the message and leaves
                // the old density in place.
                if (double.TryParse(air.Item2.Text, out double a) &&
                    double.TryParse(water.Item2.Text, out double w) && a > w)
                {
                    density.Text = (a / (a - w)).ToString("0.0000");
                }
                else
                {
                    MessageBox.Show("Please enter valid weights");
                }
            };

            // The calculate button goes into the density column's container, which adds it after
            // the label so it docks below the input.
            content.Controls.Add(CreateSimpleInput("Density (g/cm³)", density, btnCalc), 2, 0);

            card.Controls.Add(content);
            return card;
        }
        private RoundedPanel CreateIndexCard()
        {
            var card = CreateCardBase("Density Index");
            var content = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                ColumnCount = 3,
                Padding = new Padding(0, 30, 0, 0)
            };

            content.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40));
            // A fixed 40 px column holds the "%" sign between the result box and the button.
            content.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 40));
            content.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 60));

            var txtIndex = CreateTextBox(true, "0.0", HorizontalAlignment.Right);
            var indexInput = new RoundedInput(6)
            {
                Dock = DockStyle.Top,
                Padding = new Padding(8),
                Height = 40
            };

            indexInput.Controls.Add(txtIndex);
            content.Controls.Add(indexInput, 0, 0);
            content.Controls.Add(new Label
            {
                Text = "%",
                Dock = DockStyle.Top,
                Height = 40,
                TextAlign = ContentAlignment.MiddleCenter
            }, 1, 0);

            var btn = new RoundedButton
            {
                Text = "Calculate Density Index",
                BackColor = Color.FromArgb(33, 120, 230),
                ForeColor = Color.White,
                Height = 40,
                Width = 200
            };

            btn.Click += (s, e) =>
            {
                // Both density boxes are required; the check only matters if a density card's
                // title did not match when its fields were assigned.
                if (_atmDensityBox == null || _vacDensityBox == null)
                {
                    return;
                }
                // The density boxes start empty, so nothing changes until both densities have been
                // calculated. For example, atm 2.5 and vac 2.4 give 0.1 / 2.5 * 100 = 4.0000.
                if (double.TryParse(_atmDensityBox.Text, out double atm) &&
                    double.TryParse(_vacDensityBox.Text, out double vac))
                {
                    txtIndex.Text = ((atm - vac) / atm * 100).ToString("0.0000");
                }
            };

            content.Controls.Add(btn, 2, 0);
            card.Controls.Add(content);
            return card;
        }

        /// <summary>
        /// The seven title inputs sit in two columns, four on the left and three on the right.
        /// </summary>
        private RoundedPanel CreateReportTitlesCard()
        {
            var card = CreateCardBase("Report Titles");
            card.Height = 495;

            var table = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                ColumnCount = 2,
                Padding = new Padding(0, 30, 0, 0)
            };

            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));

            // Each out argument writes straight into the form fields that Save and OnLoad later
            // use.
            table.Controls.Add(CreateReportInput("ReportTitle1", out ReportTitle1, out lblReportTitle1), 0, 0);
            table.Controls.Add(CreateReportInput("ReportTitle2", out ReportTitle2, out lblReportTitle2), 0, 1);
            table.Controls.Add(CreateReportInput("ReportTitle3", out ReportTitle3, out lblReportTitle3), 0, 2);
            table.Controls.Add(CreateReportInput("ReportTitle4", out ReportTitle4, out lblReportTitle4), 0, 3);

            table.Controls.Add(CreateReportInput("ReportTitle5", out ReportTitle5, out lblReportTitle5), 1, 0);
            table.Controls.Add(CreateReportInput("ReportTitle6", out ReportTitle6, out lblReportTitle6), 1, 1);
            table.Controls.Add(CreateReportInput("ReportTitle7", out ReportTitle7, out lblReportTitle7), 1, 2);

            card.Controls.Add(table);
            return card;
        }

        private Control CreateReportButtonsPanel()
        {
            // RightToLeft flow places the Save button against the right edge.
            var panel = new FlowLayoutPanel
            {
                Dock = DockStyle.Top,
                FlowDirection = FlowDirection.RightToLeft,
                Height = 60
            };

            var btnSave = new RoundedButton
            {
                Text = "Save",
                Width = 110,
                Height = 40,
                BackColor = Color.FromArgb(33, 120, 230),
                ForeColor = Color.White
            };

            btnSave.Click += (s, e) =>
            {
                // A missing or unparseable box becomes 0 rather than stopping the save.
                double atmAir = double.TryParse(_atmAirBox?.Text, out double v1) ? v1 : 0;
                double atmWater = double.TryParse(_atmWaterBox?.Text, out double v2) ? v2 : 0;
                double vacAir = double.TryParse(_vacAirBox?.Text, out double v3) ? v3 : 0;
                double vacWater = double.TryParse(_vacWaterBox?.Text, out double v4) ? v4 : 0;

                double atmDen = double.TryParse(_atmDensityBox?.Text, out double d1) ? d1 : 0;
                double vacDen = double.TryParse(_vacDensityBox?.Text, out double d2) ? d2 : 0;

                // The index is recomputed from the density boxes, not read from the index card,
                // using the same formula as that card. It is 0 unless both densities are positive.
                double index = atmDen > 0 && vacDen > 0 ? ((atmDen - vacDen) / atmDen) * 100 : 0;

                // A new ReportController is created for each save. If Save throws, the exception
                // leaves the handler and the success message is skipped.
                new ReportController().Save(
                    atmAir, atmWater, atmDen,
                    vacAir, vacWater, vacDen,
                    index,
                    ReportTitle1.Text,
                    ReportTitle2.Text,
                    ReportTitle3.Text,
                    ReportTitle4.Text,
                    ReportTitle5.Text,
                    ReportTitle6.Text,
                    ReportTitle7.Text);
                MessageBox.Show("Report saved successfully");
            };
            panel.Controls.Add(btnSave);
            return panel;
        }
        //Helpers    
        private (RoundedInput, TextBox) CreateMachineInput(string label)
        {
            // The outer container is returned for layout, and the inner text box is returned so
            // callers can read or store the value.
            var container = new RoundedInput(8)
            {
                Padding = new Padding(6),
                Dock = DockStyle.Fill
            };

            var txt = CreateTextBox(false, "Enter Weight", HorizontalAlignment.Right);

            var txtInput = new RoundedInput(6)
            {
                Dock = DockStyle.Top,
                Height = 40
            };
            txtInput.Controls.Add(txt);

            container.Controls.Add(txtInput);
            // WinForms docks later-added controls first, so this label, added after the input,
            // ends up above it.
            container.Controls.Add(new Label
            {
                Text = label,
                Dock = DockStyle.Top,
                Height = 26,
                ForeColor = Color.Gray
            });

            var btn = new RoundedButton
            {
                Text = "Read machine weight",
                Height = 40,
                Dock = DockStyle.Bottom,
                BackColor = Color.FromArgb(38, 50, 56),
                ForeColor = Color.White
            };

            // The click copies the cached parsed value; no device read happens at click time.
            btn.Click += (s, e) => AssignMachineValue(txt);

            container.Controls.Add(btn);

            return (container, txt);
        }

        /// <summary>
        /// Wraps a caller-built text box and button with a caption. The density card docks the
        /// button to the bottom.
        /// </summary>
        private RoundedInput CreateSimpleInput(string label, TextBox txt, Button btn)
        {
            var container = new RoundedInput(8)
            {
                Padding = new Padding(6),
                Dock = DockStyle.Fill
            };

            var txtInput = new RoundedInput(6)
            {
                Dock = DockStyle.Top,
                Padding = new Padding(8),
                Height = 40
            };

            txtInput.Controls.Add(txt);

            container.Controls.Add(txtInput);
            container.Controls.Add(new Label
            {
                Text = label,
                Height = 26,
                Dock = DockStyle.Top
            });

            container.Controls.Add(btn);

            return container;
        }

        /// <summary>
        /// The out parameters return the text box and caption label so the caller can keep both in
        /// fields.
        /// </summary>
        private Control CreateReportInput(string labelText, out TextBox txt, out Label lbl)
        {
            var container = new RoundedInput(8)
            {
                Padding = new Padding(6),
                Dock = DockStyle.Fill
            };

            txt = CreateTextBox(false, "", HorizontalAlignment.Left);

            var input = new RoundedInput(6)
            {
                Padding = new Padding(8),
                Height = 40,
                Dock = DockStyle.Top
            };

            input.Controls.Add(txt);

            lbl = new Label
            {
                Text = labelText,
                Height = 26,
                Dock = DockStyle.Top
            };

            container.Controls.Add(input);
            container.Controls.Add(lbl);

            return container;
        }
        /// <summary>
        /// Builds the shared borderless, top-docked, 12 pt text box used by every input on the
        /// page.
        /// </summary>
        private TextBox CreateTextBox(bool readOnly, string hint, HorizontalAlignment align)
        {
            return new TextBox
            {
                ReadOnly = readOnly,
                BorderStyle = BorderStyle.None,
                Font = new Font("Segoe UI", 12),
                TextAlign = align,
                Dock = DockStyle.Top
            };
        }

        /// <summary>
        /// The public entry for incoming weight data. The value is parsed here once, and the screen
        /// does not change until a read button copies it into a box.
        /// </summary>
        public void SetLiveMachineData(string raw)
        {
            _lastMachineValue = raw;
            _lastParsedValue = ParseWeight(raw);
        }
        /// <summary>
        /// Empty input, or input over 1024 characters, returns "0.0000" before any regex work.
        /// </summary>
        private string ParseWeight(string input)
        {
            if (string.IsNullOrEmpty(input) || input.Length > 1024) return "0.0000";
            input = Regex.Replace(input, @"[^\d\.\+\-]", ""); // remove unwanted

            // Patterns are tried in order, each taking its first match in the stripped string. For
            // example, "W: +0012.50 g" strips to "+0012.50", the first pattern matches it, and the
            // result is "12.5".
            string[] patterns = {
        @"[+-]?\d+\.\d+",   // signed decimals
        @"[+-]?\d+\.?",     // signed integers
        @"\d+\.\d+",
        @"\d+"
    };

            foreach (var pattern in patterns)
            {
                var match = Regex.Match(input, pattern);
                // TrimStart removes leading zeros only when no sign comes first. For example,
                // "0012.50" becomes "12.50", while "+0012.50" stays unchanged and still parses to
                // 12.5.
                if (match.Success && double.TryParse(match.Value.TrimStart('0'), out double value))
                {
                    // An out-of-range value does not end the search; the next pattern is tried
                    // instead.
                    if (value > -100000 && value < 100000)
                        return value.ToString("0.####");
                }
            }

            return "0.0000";
        }
        private void AssignMachineValue(TextBox txt)
        {
            // Every read button shares the same cached value, so two boxes read without new data
            // get the same weight.
            txt.Text = _lastParsedValue;
        }
        //Load Data
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The loaded titles overwrite the "ReportTitleN" placeholder captions. The title text
            // boxes themselves stay empty.
            var data = _controller.LoadReport();
            lblReportTitle1.Text = data.ReportTitle1;
            lblReportTitle2.Text = data.ReportTitle2;
            lblReportTitle3.Text = data.ReportTitle3;
            lblReportTitle4.Text = data.ReportTitle4;
            lblReportTitle5.Text = data.ReportTitle5;
            lblReportTitle6.Text = data.ReportTitle6;
            lblReportTitle7.Text = data.ReportTitle7;
        }

    }
}
