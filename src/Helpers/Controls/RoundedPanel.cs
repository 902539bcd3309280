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

            // Each arc's bounding box is radius by radius, so with 16 each corner curve spans 16
            // px; the four arcs run clockwise from the top-left.
            using var path = RoundedHelper.GetRoundedRect(rect, radius);

            // The background was painted over the whole rectangle; the corners take the parent's colour
            e.Graphics.Clear(Parent?.BackColor ?? BackColor);

            using var brush = new SolidBrush(BackColor);
            e.Graphics.FillPath(brush, path);

            using var pen = new Pen(Color.FromArgb(229, 229, 229));
            e.Graphics.DrawPath(pen, path);
        }
    }
}
