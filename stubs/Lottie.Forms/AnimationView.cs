// Stands in for Lottie.Forms: AnimationView names its animation file and keeps whether it is playing.
using Xamarin.Forms;

namespace Lottie.Forms
{
    public class AnimationView : View
    {
        public static readonly BindableProperty AnimationProperty = BindableProperty.Create(nameof(Animation), typeof(string), typeof(AnimationView), propertyChanged: OnAutoPlay);
        public static readonly BindableProperty AutoPlayProperty = BindableProperty.Create(nameof(AutoPlay), typeof(bool), typeof(AnimationView), false, propertyChanged: OnAutoPlay);

        public string Animation { get => (string)GetValue(AnimationProperty); set => SetValue(AnimationProperty, value); }
        public bool AutoPlay { get => (bool)GetValue(AutoPlayProperty); set => SetValue(AutoPlayProperty, value); }
        public bool IsPlaying { get; private set; }

        static void OnAutoPlay(BindableObject b, object o, object n)
        {
            var view = (AnimationView)b;
            if (view.AutoPlay && view.Animation != null) view.IsPlaying = true;
        }

        /// <summary>
        /// Only sets the flag and nothing is drawn, unlike Lottie, which plays the animation on
        /// screen.
        /// </summary>
        public void PlayAnimation() => IsPlaying = true;
        public void StopAnimation() => IsPlaying = false;
    }
}
