/*
 * Shows a scrollable, read-only information window built entirely in code. The constructor stacks
 * white card panels, each a column of auto-sized labels for an optional heading, subheading,
 * wrapped paragraphs and bullet lines, then adds a button that opens a web address in the default
 * browser. AddCardSection places each card at the running offset in y and then moves y past it, so
 * the order of calls fixes the vertical order. On resize, MakeCardsResponsive refits every card's
 * width, lets its labels re-wrap, re-stacks them with their original gaps and moves the button
 * below the last card.
 */
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace QuanoTro.Views;

internal class AboutUsForm : Form
{
    /// <summary>
    /// Scrolling container whose direct children are all the cards plus the one button;
    /// MakeCardsResponsive walks these children in the order they were added.
    /// </summary>
    private Panel panel;
    /// <summary>
    /// Top of the next card in unscrolled content coordinates; only AddCardSection advances it, and
    /// the button reads it once after the last card.
    /// </summary>
    private int y; // vertical position

    public AboutUsForm()
    {
        InitializeUI();
    }

    private void InitializeUI()
    {
        Text = "About Us – Ridgeway Foundry Systems";
        StartPosition = FormStartPosition.CenterScreen;
        Size = new Size(650, 700);
        BackColor = Color.FromArgb(240, 240, 245);
        FormBorderStyle = FormBorderStyle.Sizable;
        MaximizeBox = true;

        panel = new Panel
        {
            Dock = DockStyle.Fill,
            AutoScroll = true,
            Padding = new Padding(20)
        };
        Controls.Add(panel);

        // --- About Section ---
        AddCardSection(
            "About Ridgeway Foundry Systems",
            "",
            new string[]
            {
                "Founded in 2010 by Mr. R. Hollis, Ridgeway Foundry Systems is a leading manufacturer, exporter, and supplier of industrial machinery for die-casting, foundries, and metal processing industries.",
                "Headquartered in Aurangabad, Maharashtra, India, the company serves customers both nationally and internationally with advanced automation solutions.",
                "Our mission is to provide high-performance, reliable, and cost-efficient machinery that enhances productivity, improves metal quality, and reduces operational costs."
            });

        // --- Product Portfolio ---
        AddCardSection(
            "Our Product Portfolio",
            "Die-Casting Automation",
            null,
            new string[]
            {
                "Automatic Ladle Units",
                "Vertical & Auto Sprayer Units",
                "Hoistable Degassing Machines",
                "Aluminium Dross Recovery Systems",
                "Runner Cutting & Trimming Machines"
            });

        // An empty heading skips the title label, so this card and the next show only a subheading
        // and read as further groups under the portfolio card above.
        AddCardSection(
            "",
            "Foundry Automation",
            null,
            new string[]
            {
                "Diecoat Auto Mixing Units",
                "Cooling Conveyors",
                "Ladle Preheating Systems",
                "Reduced Pressure Testers",
                "Shot Beads Dispensers"
            });

        AddCardSection(
            "",
            "Metal Handling & Accessories",
            null,
            new string[]
            {
                "Metal Transfer Ladles",
                "Shot Sleeves & Furnace Covers",
                "Die-Casting Accessories",
                "Machine Reconditioning Services"
            });

        // --- Engineering & Manufacturing ---
        AddCardSection(
            "Engineering & Manufacturing Excellence",
            "",
            new string[]
            {
                "Our manufacturing facility is equipped with modern infrastructure and skilled technical manpower.",
                "Each machine is developed using premium-grade materials and undergoes rigorous testing.",
                "CE-certified, our machinery delivers durability, precision, and reliable performance."
            });

        // --- Strengths ---
        AddCardSection(
            "Our Strengths",
            "",
            null,
            new string[]
            {
                "Experienced & skilled engineering team",
                "Customer-centric approach",
                "Proven, reliable machine designs",
                "Timely delivery and dependable after-sales support"
            });

        // --- Why Choose ---
        AddCardSection(
            "Why Choose Ridgeway Foundry Systems",
            "",
            null,
            new string[]
            {
                "Over a decade of industry experience",
                "Global client base with proven performance",
                "Cost-effective automation solutions",
                "User-friendly operation and reduced manpower dependency",
                "Low maintenance and high uptime machinery"
            });

        // --- Vision ---
        AddCardSection(
            "Our Vision",
            "",
            new string[]
            {
                "To become a globally recognized automation solution provider, continuously innovating and delivering value-driven solutions that help our customers achieve operational excellence."
            });

        // --- Website Button ---
        var btn = new Button
        {
            Text = "Visit www.ridgeway-foundry.example →",
            BackColor = Color.FromArgb(0, 120, 215),
            ForeColor = Color.White,
            FlatStyle = FlatStyle.Flat,
            Width = 420,
            Height = 42,
            Location = new Point(10, y + 10),
            Anchor = AnchorStyles.Top | AnchorStyles.Left
        };
        btn.FlatAppearance.BorderSize = 0;
        // UseShellExecute set to true hands the address to the shell, which opens it in the user's
        // default browser rather than trying to run it as a program.
        btn.Click += (s, e) =>
        {
            Process.Start(new ProcessStartInfo
            {
                FileName = "https://www.ridgeway-foundry.example/",
                UseShellExecute = true
            });
        };
        // Added after every card, so it is the last child of the panel and sits 10 pixels below
        // the final value of y.
        panel.Controls.Add(btn);

        // --- Resize ---
        panel.Resize += (s, e) => MakeCardsResponsive();
    }

    // --- Add a card section with title, subheading, paragraphs, bullets ---
    private void AddCardSection(string heading, string subheading, string[] paragraphs, string[] bullets = null)
    {
        // The card is 40 pixels narrower than the panel's client area and inset 10 from the left,
        // leaving room for the vertical scroll bar. Its height is set only after its labels are
        // measured.
        var card = new Panel
        {
            Width = panel.ClientSize.Width - 40,
            BackColor = Color.White,
            Location = new Point(10, y),
            Padding = new Padding(15),
            BorderStyle = BorderStyle.None,
            Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right
        };

        // Running top for the next label inside this card. For example, a 25-pixel heading moves
        // it to 31. A 40-pixel paragraph then moves it to 79. A bullet line of 20 pixels would add
        // 24 instead, because bullets use a 4-pixel gap.
        int localY = 0;

        // Heading
        if (!string.IsNullOrEmpty(heading))
        {
            var title = new Label
            {
                Text = heading,
                Font = new Font("Segoe UI Semibold", 14),
                ForeColor = Color.FromArgb(20, 20, 20),
                AutoSize = true,
                Location = new Point(10, localY)
            };
            card.Controls.Add(title);
            localY += title.Height + 6;
        }

        // Subheading
        if (!string.IsNullOrEmpty(subheading))
        {
            var sub = new Label
            {
                Text = subheading,
                Font = new Font("Segoe UI Semibold", 12),
                ForeColor = Color.FromArgb(50, 50, 50),
                AutoSize = true,
                Location = new Point(10, localY)
            };
            card.Controls.Add(sub);
            localY += sub.Height + 6;
        }

        // Paragraphs
        if (paragraphs != null)
        {
            foreach (var para in paragraphs)
            {
                // A maximum height of 0 leaves height unlimited, so AutoSize wraps the text at 30
                // pixels less than the card width and grows the label downward; its Height is then
                // final for the offset below.
                var lbl = new Label
                {
                    Text = para,
                    Font = new Font("Segoe UI", 10),
                    ForeColor = Color.FromArgb(70, 70, 70),
                    MaximumSize = new Size(card.Width - 30, 0),
                    AutoSize = true,
                    Location = new Point(10, localY)
                };
                card.Controls.Add(lbl);
                localY += lbl.Height + 8;
            }
        }

        // Bullets
        if (bullets != null)
        {
            foreach (var b in bullets)
            {
                // Bullets are indented to x = 20 and spaced more tightly than paragraphs.
                var lbl = new Label
                {
                    Text = "• " + b,
                    Font = new Font("Segoe UI", 10),
                    ForeColor = Color.FromArgb(70, 70, 70),
                    MaximumSize = new Size(card.Width - 30, 0),
                    AutoSize = true,
                    Location = new Point(20, localY)
                };
                card.Controls.Add(lbl);
                localY += lbl.Height + 4;
            }
            // Extra space below a bullet list, so it ends 10 pixels lower than its last gap alone
            // would give.
            localY += 6;
        }

        // Continuing the example, localY 79 gives a card 89 pixels tall. y then moves by 104,
        // since 15 pixels separate the cards.
        card.Height = localY + 10;
        y += card.Height + 15;
        panel.Controls.Add(card);
    }

    // --- Make sure all panels and labels resize dynamically ---
    private void MakeCardsResponsive()
    {
        // Rebuilt from zero on every resize instead of reusing y, so card heights changed by
        // re-wrapping are taken into account.
        int currentY = 0;
        foreach (var ctrl in panel.Controls)
        {
            // Only Panel children are cards; the button is skipped here and moved after all cards
            // are stacked.
            if (ctrl is Panel card)
            {
                card.Width = panel.ClientSize.Width - 40;
                // In an AutoScroll panel, child locations are relative to the visible area, and
                // AutoScrollPosition.Y is zero or negative. Adding it keeps cards aligned with the
                // current scroll offset instead of jumping back to the top.
                card.Location = new Point(10, currentY + panel.AutoScrollPosition.Y);

                // Each label's gap above it and the space below the last one stay as built
                var labels = card.Controls.OfType<Label>().ToList();
                // Each label's gap is measured before re-wrapping. The first label's gap is its
                // own Top, and each later one is its distance from the previous Bottom. For
                // example, a heading from 0 to 25 with a paragraph at 31 gives gaps 0 and 6.
                var gaps = labels.Select((l, i) => l.Top - (i == 0 ? 0 : labels[i - 1].Bottom)).ToList();
                // Space left below the last label, such as 10 after a paragraph or 20 after a
                // bullet list. This step requires each card to hold at least one label, which
                // every AddCardSection call here meets through a heading or subheading.
                int bottomSpace = card.Height - labels.Last().Bottom;

                // Update label widths inside card
                foreach (var lbl in card.Controls)
                {
                    if (lbl is Label l)
                    {
                        l.MaximumSize = new Size(card.Width - 30, 0);
                    }
                }

                // Forces a layout pass so the labels take their re-wrapped heights under the new
                // maximum width before their bottoms are read below.
                card.PerformLayout();

                // Re-stack the re-wrapped labels and fit the card to them
                int localY = 0;
                for (int i = 0; i < labels.Count; i++)
                {
                    labels[i].Top = localY + gaps[i];
                    localY = labels[i].Bottom;
                }
                // The card height is rebuilt from the new label bottoms plus the original bottom
                // space, so a wider card with shorter labels shrinks again.
                card.Height = localY + bottomSpace;
                currentY += card.Height + 15;
            }
        }

        // Update button position
        foreach (var ctrl in panel.Controls)
        {
            if (ctrl is Button btn)
            {
                // The same 10-pixel gap and scroll offset used at construction, measured from the
                // new bottom of the last card.
                btn.Location = new Point(10, currentY + 10 + panel.AutoScrollPosition.Y);
            }
        }
    }
}
