/*
 * Button that awaits AppsHelper.EffectClick on itself on each click and, when StyleCorner is
 * RoundCorner, resets CornerRadius to half its height whenever its size changes.
 */
using System;
using Xamarin.Forms;

namespace ZalnoZo.XForms.Controles
{
    public class CostumNativeButton : Button
    {
        private ControlStyleCorner styleCorner;
      
        public ControlStyleCorner StyleCorner { get => styleCorner; set => styleCorner = value; }

        public CostumNativeButton()
        {

            Clicked += async (object sender, EventArgs e) =>
            {
                await AppsHelper.EffectClick(this);
            };

            SizeChanged += delegate (object sender, EventArgs e)
             {
                 switch (StyleCorner)
                 {

                     case ControlStyleCorner.RoundCorner:


                         // The cast truncates before the integer division: a height of 45.6 gives
                         // 45 / 2 = 22.
                         CornerRadius = (int)Height / 2;

                         break;

                 }
            
             };
        }

    }
}
