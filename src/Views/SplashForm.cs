/*
 * Shows a borderless, rounded splash window with a centred logo and a footer for about two
 * seconds, then closes itself. The window starts fully transparent. When it is first shown it
 * clips its corners and starts two timers: a 10 ms timer that brings it to full opacity and a 2000
 * ms timer that closes it. Both timers are stopped and disposed once the form closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;

namespace QuanoTro.Views
{
    public class SplashForm : Form
    {
        private Timer fadeTimer;
        private Timer closeTimer;

        public SplashForm()
        {
            // Window
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            Size = new Size(550, 300);
            BackColor = Color.White;
            Opacity = 0;
            ShowInTaskbar = false;
            // The icon and logo are loaded from the program's folder; a missing file throws here in
            // the constructor.
            Icon = new Icon(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "favicon.ico"));

            // Logo
            var logo = Image.FromFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logo.png"));
            var pic = new PictureBox
            {
                Image = logo,
                SizeMode = PictureBoxSizeMode.Zoom,
                Size = new Size(500, 246),
                Location = new Point(
                (Width - 500) / 2,
                (Height - 246) / 2)
            };

            // Footer
            var footer = new Label
            {
                Text = "Powered by ZalriVo",
                Dock = DockStyle.Bottom,
                Height = 22,
                TextAlign = ContentAlignment.BottomRight,
                Font = new Font("Segoe UI", 8, FontStyle.Italic),
                Padding = new Padding(0, 0, 10, 5)   // right, bottom
            };

            // The logo was placed at ((550 − 500) / 2, (300 − 246) / 2) = (25, 27), which centres
            // it in the size set above.
            Controls.Add(pic);
            Controls.Add(footer);

            // Fade timer
            fadeTimer = new Timer { Interval = 10 };
            fadeTimer.Tick += FadeTick;

            // Close timer
            closeTimer = new Timer { Interval = 2000 };
            closeTimer.Tick += CloseTick;

            Shown += (s, e) =>
            {
                ApplyRoundedCorners(30);
                fadeTimer.Start();
                closeTimer.Start();
            };

            FormClosed += (s, e) =>
            {
                fadeTimer.Stop();
                closeTimer.Stop();
                fadeTimer.Dispose();
                closeTimer.Dispose();
            };

            // The logo file stays open while its image lives
            Disposed += (s, e) => logo.Dispose();
        }

        private void ApplyRoundedCorners(int radius)
        {
            using var path = Helpers.Controls.RoundedHelper.GetRoundedRect(new Rectangle(0, 0, Width, Height), radius);

            this.Region = new Region(path);
        }

        /// <summary>
        /// The first tick raises Opacity from 0 straight to 1, and the next tick stops the timer;
        /// the guard skips any tick that arrives after the window is gone.
        /// </summary>
        private void FadeTick(object sender, EventArgs e)
        {
            if (IsDisposed || !IsHandleCreated)
                return;

            if (Opacity < 1)
                Opacity = 1;
            else
                fadeTimer.Stop();
        }

        /// <summary>
        /// Stopping the timer first makes this a one-shot, so Close runs only once.
        /// </summary>
        private void CloseTick(object sender, EventArgs e)
        {
            closeTimer.Stop();
            Close();
        }
    }
}
