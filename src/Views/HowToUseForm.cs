/*
 * Shows a scrollable, read-only help page made of white cards, one per topic, stacked in a single
 * auto-scrolling panel. The constructor builds every card through AddSection, which places labels
 * by hand and advances the shared y offset. A resize handler on the panel then calls
 * MakeCardsResponsive, which widens or narrows each card, lets its labels re-wrap and restacks the
 * cards from the top. The help text itself is fixed in the calls below.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuanoTro.Views
{
    internal class HowToUseForm : Form
    {
        /// <summary>
        /// Scrolling host for every card. Its Controls hold the cards in the order they were added,
        /// which is also the order they are stacked.
        /// </summary>
        private Panel panel;
        /// <summary>
        /// Top of the next card in panel coordinates. Only AddSection reads and advances it, so
        /// cards appear in call order.
        /// </summary>
        private int y = 0;

        public HowToUseForm()
        {
            InitializeUI();
        }

        private void InitializeUI()
        {
            Text = "How To Use – GS Density Calculator";
            StartPosition = FormStartPosition.CenterScreen;
            Size = new Size(700, 700);
            BackColor = Color.FromArgb(240, 240, 245);
            FormBorderStyle = FormBorderStyle.Sizable;
            MaximizeBox = true;

            // AutoScroll makes the panel show a scroll bar once the stacked cards run past its
            // height.
            panel = new Panel
            {
                Dock = DockStyle.Fill,
                AutoScroll = true,
                Padding = new Padding(20)
            };

            // The panel is in place before the sections are built. Every section below passes a
            // heading and a null subheading, so each card holds one heading label and one label
            // per paragraph, and the resize handler attached after them restacks these cards.
            Controls.Add(panel);

            // ----------------- Sections from documentation -----------------

            // Introduction
            AddSection("Introduction", null, new[]
            {
        "GS Density Calculator application is used to calculate Atmospheric Density, Vacuum Density, and Density Index of material samples.",
        "This software is mainly used in foundry, quality control, and inspection departments to evaluate internal material quality and porosity using standard density measurement methods."
    });

            // Atmospheric Density Measurement
            AddSection("Atmospheric Density Measurement", null, new[]
            {
        "• Enter the Weight in Air (gm) value in the first input box.",
        "• Enter the Weight in Water (gm) value in the second input box.",
        "• Click 'Read machine weight' to fetch the weight automatically.",
        "• Click 'Calculate Density' to get Atmospheric Density in g/cm³."
    });

            // Vacuum Density Measurement
            AddSection("Vacuum Density Measurement", null, new[]
            {
        "• Enter the Weight in Air (gm) under Vacuum Density section.",
        "• Enter the Weight in Vacuum (gm).",
        "• Click 'Read machine weight' to fetch values from the weighing machine.",
        "• Click 'Calculate Density' to get Vacuum Density in g/cm³."
    });

            // Density Calculation Formula
            AddSection("Density Calculation Formula", null, new[]
            {
        "Density = Weight in Air / (Weight in Air - Weight in Liquid)",
        "The calculated density is displayed automatically and cannot be edited manually.",
        "Invalid values will trigger an error message."
    });

            // Density Index Calculation
            AddSection("Density Index Calculation", null, new[]
            {
        "• Calculate both Atmospheric Density and Vacuum Density.",
        "• Click 'Calculate Density Index'.",
        "Density Index (%) = ((Atmospheric Density - Vacuum Density) / Atmospheric Density) × 100."
    });

            // Report Titles
            AddSection("Report Titles", null, new[]
            {
        "• Enter all report related information in Report Title fields.",
        "• These fields are used for report identification and printing.",
        "• Entered titles are saved along with density values."
    });

            // Saving Report
            AddSection("Saving Report", null, new[]
            {
        "• After calculations and report title entries, click 'Save'.",
        "• The system saves Atmospheric Weights, Atmospheric Density, Vacuum Weights, Vacuum Density, Density Index, and all Report Titles.",
        "• A confirmation message is displayed after saving."
    });

            // Saved Reports Page
            AddSection("Saved Reports Page", null, new[]
            {
        "Saved Reports page is used to view, search, export, and print previously saved density reports."
    });

            // Searching Reports
            AddSection("Searching Reports", null, new[]
            {
        "• Enter Customer name if needed.",
        "• Enter Part Number or Part Name.",
        "• Select From and To dates.",
        "• Click 'Search' to display filtered reports."
    });

            // Pagination and Page Size
            AddSection("Pagination and Page Size", null, new[]
            {
        "• Use Prev and Next buttons to navigate pages.",
        "• Change Page Size to view more or fewer records.",
        "• Current page and total pages are displayed."
    });

            // Export Reports
            AddSection("Export Reports", null, new[]
            {
        "• Click 'Export' button.",
        "• Select location to save CSV file.",
        "• All displayed records will be exported."
    });

            // Print Reports
            AddSection("Print Reports", null, new[]
            {
        "• Click 'Print' button to open the print preview.",
        "• You can print the report list directly."
    });

            // Company Profile Setup
            AddSection("Company Profile Setup", null, new[]
            {
        "Company Profile page stores company information which will be printed on reports."
    });

            // Company Name
            AddSection("Company Name", null, new[]
            {
        "• Enter the full company name.",
        "• This name appears on report headers."
    });

            // Phone Number
            AddSection("Phone Number", null, new[]
            {
        "• Enter valid Indian mobile or landline number.",
        "• Accepted formats: 9876543210, +919876543210, 02223456789.",
        "• System validates numeric input automatically."
    });

            // Address
            AddSection("Address", null, new[]
            {
        "• Enter full company address.",
        "• This field is mandatory for report printing."
    });

            // Company Logo
            AddSection("Company Logo", null, new[]
            {
        "• Click 'Browse Logo' to select PNG or JPG image.",
        "• Logo will be displayed in preview box and stored automatically."
    });

            // Saving Company Profile
            AddSection("Saving Company Profile", null, new[]
            {
        "• Click 'Save / Continue' button.",
        "• System validates fields and stores profile for reports."
    });

            // COM Port Settings
            AddSection("COM Port Settings", null, new[]
            {
        "COM Port Settings page configures weighing machine communication."
    });

            // Port Configuration
            AddSection("Port Configuration", null, new[]
            {
        "• Select COM Port from list.",
        "• Enter Baud Rate (default 9600).",
        "• Enter Data Bits (5–8).",
        "• Select Stop Bits, Parity and Handshake.",
        "• Must match weighing machine configuration."
    });

            // Test Connection
            AddSection("Test Connection", null, new[]
            {
        "• Click 'Test Connection'.",
        "• Success message if settings are correct; error if failed."
    });

            // Save Port Settings
            AddSection("Save Port Settings", null, new[]
            {
        "• After successful test, click 'Save Settings'.",
        "• Settings are stored for machine data reading."
    });

            // Report Details Setup
            AddSection("Report Details Setup", null, new[]
            {
        "Report Details page defines default report titles printed on every report."
    });

            // Enter Report Titles
            AddSection("Enter Report Titles", null, new[]
            {
        "• Report Title 1 : Customer Name",
        "• Report Title 2 : Part Number",
        "• Report Title 3 : Part Name",
        "• Report Title 4 : Material Grade",
        "• Report Title 5 : Certificate Number",
        "• Report Title 6 : Heat Number",
        "• Report Title 7 : Prepared By"
    });

            // Save Report Titles
            AddSection("Save Report Titles", null, new[]
            {
        "• Click 'Update Report' to save titles.",
        "• Titles are saved in system folder.",
        "• Confirmation message appears."
    });

            // ----------------- Make responsive -----------------
            panel.Resize += (s, e) => MakeCardsResponsive();
        }

        /// <summary>
        /// Builds one card at y and advances y past it. Labels use explicit locations, so the
        /// card's Padding does not move them; each sits 10 pixels in, with 6 pixels after a heading
        /// and 8 after a paragraph, and the card ends 10 pixels below its last label. Example: a
        /// heading 25 high and one paragraph 40 high give inner 31, then 79, a card height of 89,
        /// and y moves on by 104.
        /// </summary>
        private void AddSection(string heading, string subheading, string[] paragraphs)
        {
            // Card width follows the panel's current client width minus 40, so a 640-pixel client
            // area gives a 600-pixel card.
            Panel card = new Panel
            {
                Width = panel.ClientSize.Width - 40,
                BackColor = Color.White,
                Location = new Point(10, y),
                Padding = new Padding(15),
                BorderStyle = BorderStyle.None,
                Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right
            };

            // Running vertical offset inside the card.
            int inner = 0;

            // Heading
            if (!string.IsNullOrEmpty(heading))
            {
                Label lblHeading = new Label
                {
                    Text = heading,
                    Font = new Font("Segoe UI Semibold", 14),
                    ForeColor = Color.FromArgb(20, 20, 20),
                    AutoSize = true,
                    Location = new Point(10, inner)
                };
                card.Controls.Add(lblHeading);
                inner += lblHeading.Height + 6;
            }

            // Subheading (make it look bold and one level smaller than heading)
            if (!string.IsNullOrEmpty(subheading))
            {
                Label lblSub = new Label
                {
                    Text = subheading,
                    Font = new Font("Segoe UI Semibold", 12),
                    ForeColor = Color.FromArgb(50, 50, 50),
                    AutoSize = true,
                    Location = new Point(10, inner)
                };
                card.Controls.Add(lblSub);
                inner += lblSub.Height + 6;
            }

            // Paragraphs
            if (paragraphs != null)
            {
                foreach (string p in paragraphs)
                {
                    // A MaximumSize with zero height lets a paragraph wrap onto as many lines as
                    // it needs within the card width minus 30, which is 570 pixels for a 600-pixel
                    // card.
                    Label lbl = new Label
                    {
                        Text = p,
                        Font = new Font("Segoe UI", 10),
                        ForeColor = Color.FromArgb(70, 70, 70),
                        MaximumSize = new Size(card.Width - 30, 0),
                        AutoSize = true,
                        Location = new Point(10, inner)
                    };
                    card.Controls.Add(lbl);
                    inner += lbl.Height + 8;
                }
            }

            // Ten pixels of space under the last label. MakeCardsResponsive measures this margin
            // and keeps it.
            card.Height = inner + 10;
            // A 15-pixel gap separates consecutive cards, the same gap MakeCardsResponsive uses.
            y += card.Height + 15;
            panel.Controls.Add(card);
        }

        /// <summary>
        /// Runs on every panel resize and restacks the cards in collection order from the top. Each
        /// card gets the new width, its labels re-wrap to that width, and the card is resized
        /// around them while keeping each label's original vertical gap and the card's bottom
        /// margin.
        /// </summary>
        private void MakeCardsResponsive()
        {
            int currentY = 0;
            foreach (Control c in panel.Controls)
            {
                if (c is Panel card)
                {
                    card.Width = panel.ClientSize.Width - 40;
                    // AutoScrollPosition.Y is zero or negative, so adding it turns the stacking
                    // offset into on-screen coordinates while the panel is scrolled. Scrolled down
                    // 200 pixels, the first card goes to -200.
                    card.Location = new Point(10, currentY + panel.AutoScrollPosition.Y);

                    // Each label's gap above it and the space below the last one stay as built
                    var labels = card.Controls.OfType<Label>().ToList();
                    // Gaps are measured before re-wrapping. The first label's gap is its Top, and
                    // every later gap is its distance from the previous label's Bottom (6 or 8 as
                    // built).
                    var gaps = labels.Select((l, i) => l.Top - (i == 0 ? 0 : labels[i - 1].Bottom)).ToList();
                    // labels.Last() needs at least one label, and every card built here has its
                    // heading label.
                    int bottomSpace = card.Height - labels.Last().Bottom;

                    // A narrower maximum width makes the AutoSize labels wrap onto more lines and
                    // grow taller, while a wider one lets them shrink.
                    foreach (Control ctl in card.Controls)
                    {
                        if (ctl is Label lbl)
                            lbl.MaximumSize = new Size(card.Width - 30, 0);
                    }

                    // Forces a layout pass so the labels take their new sizes before the
                    // restacking below reads their Bottom values.
                    card.PerformLayout();

                    // Re-stack the re-wrapped labels and fit the card to them
                    int inner = 0;
                    for (int i = 0; i < labels.Count; i++)
                    {
                        // Example: gaps 0, 6 and 8 with label heights 25, 60 and 40 give tops 0,
                        // 31 and 99 and an inner of 139. With a bottom space of 10 the card
                        // becomes 149 high.
                        labels[i].Top = inner + gaps[i];
                        inner = labels[i].Bottom;
                    }
                    card.Height = inner + bottomSpace;
                    // Same 15-pixel gap as AddSection.
                    currentY += card.Height + 15;
                }
            }
        }
    }
}
