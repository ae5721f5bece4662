/*
 * Button that reshapes itself by StyleCorner, which defaults to RoundCorner, each time its size
 * changes: both cases set CornerRadius to half the height.
 */
using System;
using Xamarin.Forms;


namespace ZalnoZo.XForms.Controles
{

    public  class CsButton : Button
    {

        public ControlStyleCorner StyleCorner { get; set; } = ControlStyleCorner.RoundCorner;

        public CsButton() {


            SizeChanged += delegate (object sender, EventArgs e)
            {
                switch (StyleCorner)
                {

                    case ControlStyleCorner.Circle:

                        // Width follows height so the button becomes a circle; a height of 40
                        // gives width 40 and radius 20.
                        WidthRequest = Height;
                        CornerRadius = (int)Height / 2;
                        break;

                    case ControlStyleCorner.RoundCorner:


                        CornerRadius = (int)Height / 2;

                        break;

                }
            };
        }

    }
}
