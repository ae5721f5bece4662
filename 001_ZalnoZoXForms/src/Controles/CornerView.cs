/*
 * A Frame that reshapes its corners on each size change, following StyleCorner. Circle makes the
 * width equal the height and rounds fully, RoundCorner rounds the ends into a pill, and Default
 * leaves CornerRadius alone.
 */
using Xamarin.Forms;

namespace ZalnoZo.XForms.Controles
{
    public class CornerView : Frame
    {
        public ControlStyleCorner StyleCorner { get; set; } = ControlStyleCorner.Default;

        public CornerView()
        {
            SizeChanged += (sender, e) =>
            {
                if (Height <= 0) return;
                switch (StyleCorner)
                {
                    case ControlStyleCorner.Circle:
                        // A height of 40 gives WidthRequest 40 and CornerRadius 20.
                        WidthRequest = Height;
                        CornerRadius = (float)Height / 2;
                        break;
                    case ControlStyleCorner.RoundCorner:
                        CornerRadius = (float)Height / 2;
                        break;
                }
            };
        }
    }
}
