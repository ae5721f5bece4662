// Stands in for Rg.Plugins.Popup's pages, animations and enums: a popup page is a ContentPage shown above the current page.
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Enums
{
    public enum MoveAnimationOptions { Center, Right }
}

namespace Rg.Plugins.Popup.Animations
{
    public class ScaleAnimation
    {
        public MoveAnimationOptions PositionIn { get; set; }
        public MoveAnimationOptions PositionOut { get; set; }
        public double ScaleIn { get; set; }
        public double ScaleOut { get; set; }
        public uint DurationIn { get; set; }
        public uint DurationOut { get; set; }
        public Easing EasingIn { get; set; }
        public Easing EasingOut { get; set; }
        public bool HasBackgroundAnimation { get; set; }
    }
}

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public ScaleAnimation Animation { get; set; }

        // true closes the popup when the background around it is tapped.
        protected virtual bool OnBackgroundClicked() => true;

        // The back button closes the popup unless OnBackButtonPressed returns true.
        protected override bool OnBackButtonPressed() => false;
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    internal static class NamespaceHolder { }
}
