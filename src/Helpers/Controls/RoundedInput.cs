/*
 * A rounded white container for an input, drawn like RoundedPanel with a small padding.
 */
namespace QuanoTro.Helpers.Controls
{
    public class RoundedInput : RoundedPanel
    {
        public RoundedInput(int radius) : base(radius)
        {
            Padding = new Padding(6);
        }
    }
}
