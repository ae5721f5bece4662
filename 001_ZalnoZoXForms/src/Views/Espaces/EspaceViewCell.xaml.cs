/*
 * Fades and slides the cell's CellList in from the right whenever a child is added, on every
 * platform except iOS. The constructor builds one composite animation, and OnChildAdded starts it
 * and resets the final state when it ends.
 */
using System;
using FormsToolkit;
using FFImageLoading.Forms;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace ZalnoZo.XForms.Views.Espaces
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EspaceViewCell : ViewCell
    {
        /// <summary>
        /// Built once per cell, so each run reuses the same child animations.
        /// </summary>
        Animation EspaceCellAnimations = new Animation();
        public EspaceViewCell()
        {
            InitializeComponent();

            if (Device.RuntimePlatform != Device.iOS)
            {
                // In the first 1% of the timeline the list is hidden and pushed two page widths to
                // the right, measured when the cell is constructed.
                EspaceCellAnimations.Add(0, 0.01, new Animation(f => CellList.Opacity = f, CellList.Opacity, 0));
                EspaceCellAnimations.Add(0, 0.01, new Animation(f => CellList.TranslationX = f, CellList.TranslationX, Application.Current.MainPage.Width * 2));

                EspaceCellAnimations.Add(0.01, 0.5, new Animation(f => CellList.Opacity = f, 0, 1));
                // Over the remaining 99% of the 500 ms run, the list eases back to its resting
                // position at offset 0.
                EspaceCellAnimations.Add(0.01, 1, new Animation(f => CellList.TranslationX = f, Application.Current.MainPage.Width * 2, 0, Easing.CubicOut));
            }
        }

        protected override async void OnChildAdded(Element child)
        {
            base.OnChildAdded(child);

            if (Device.RuntimePlatform != Device.iOS)
            {
                try
                {
                    // This check keeps a second added child from restarting an animation that is
                    // already playing.
                    if (!CellList.AnimationIsRunning("MyEspaceCellAnimations"))
                    {
                        // The finished callback also runs when the animation is cancelled, so the
                        // list always ends fully visible and in place.
                        EspaceCellAnimations.Commit(CellList, "MyEspaceCellAnimations", 16, 500, null, (d, b) =>
                        {
                            CellList.Opacity = 1;
                            CellList.TranslationX = 0;
                        });
                    }
                }
                catch (Exception ex)
                {
                    // Any error is shown to the user for 5000 ms instead of crashing the async
                    // void handler.
                    AppsHelper.Snack(ex.Message, 5000, ex);
                }
            }
        }
    }
}
