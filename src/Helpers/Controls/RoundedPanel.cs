/*
 * Paints a panel as a rounded rectangle filled with its BackColor and outlined in light gray, with
 * double buffering and 20 px default padding.
 */
using System.Drawing.Drawing2D;

namespace QuanoTro.Helpers.Controls
{
    public class RoundedPanel : Panel
    {
        private int radius = 16;

        public RoundedPanel(int radius = 16)
        {
            this.radius = radius;
            DoubleBuffered = true;
            BackColor = Color.White;
            Padding = new Padding(20);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

            // Shrinking the rectangle by one pixel keeps the outline's right and bottom edges
            // inside the client area, where they would otherwise be clipped.
            var rect = ClientRectangle;
            rect.Width -= 1;
            rect.Height -= 1;

            using var path = new GraphicsPath();

            // Each arc's bounding box is radius by radius, so with 16 each corner curve spans 16
            // px; the four arcs run clockwise from the top-left.
            path.AddArc(rect.X, rect.Y, radius, radius, 180, 90);
            path.AddArc(rect.Right - radius, rect.Y, radius, radius, 270, 90);
            path.AddArc(rect.Right - radius, rect.Bottom - radius, radius, radius, 0, 90);
            path.AddArc(rect.X, rect.Bottom - radius, radius, radius, 90, 90);
            path.CloseFigure();

            using var brush = new SolidBrush(BackColor);
            e.Graphics.FillPath(brush, path);

            using var pen = new Pen(Color.FromArgb(229, 229, 229));
            e.Graphics.DrawPath(pen, path);
        }
    }
}
