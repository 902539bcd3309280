/*
 * A flat button with no border, clipped to rounded corners whenever its size changes.
 */
namespace QuanoTro.Helpers.Controls
{
    public class RoundedButton : Button
    {
        public RoundedButton()
        {
            FlatStyle = FlatStyle.Flat;
            FlatAppearance.BorderSize = 0;
            Cursor = Cursors.Hand;
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            Region = new Region(RoundedHelper.GetRoundedRect(ClientRectangle, 8));
        }
    }
}
