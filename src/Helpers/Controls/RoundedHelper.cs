/*
 * Builds the rounded-rectangle path that borderless windows clip themselves to.
 */
using System.Drawing.Drawing2D;

namespace QuanoTro.Helpers.Controls
{
    public static class RoundedHelper
    {
        /// <summary>
        /// Four corner arcs of radius by radius, clockwise from the top-left, as RoundedPanel
        /// draws them.
        /// </summary>
        public static GraphicsPath GetRoundedRect(Rectangle rect, int radius)
        {
            var path = new GraphicsPath();

            path.AddArc(rect.X, rect.Y, radius, radius, 180, 90);
            path.AddArc(rect.Right - radius, rect.Y, radius, radius, 270, 90);
            path.AddArc(rect.Right - radius, rect.Bottom - radius, radius, radius, 0, 90);
            path.AddArc(rect.X, rect.Bottom - radius, radius, radius, 90, 90);
            path.CloseFigure();

            return path;
        }
    }
}
