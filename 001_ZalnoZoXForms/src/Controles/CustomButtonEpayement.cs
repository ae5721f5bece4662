/*
 * A CustomButton variant whose inner button height falls back to CBLabelHeightRequest whenever
 * CBHeightRequest is negative, which it is by default at -1.
 */
using Xamarin.Forms;

namespace ZalnoZo.XForms.Controles
{
    public class CustomButtonEpayement : CustomButton
    {
        public static readonly BindableProperty CBLabelHeightRequestProperty =
            BindableProperty.Create(nameof(CBLabelHeightRequest), typeof(double), typeof(CustomButtonEpayement), -1d,
                propertyChanged: (b, o, n) => ((CustomButtonEpayement)b).Apply());

        public double CBLabelHeightRequest
        {
            get => (double)GetValue(CBLabelHeightRequestProperty);
            set => SetValue(CBLabelHeightRequestProperty, value);
        }

        protected override void Apply()
        {
            base.Apply();
            // Runs after base.Apply so that it replaces the height the base just copied. For
            // example, CBHeightRequest -1 and CBLabelHeightRequest 44 give a button height of 44.
            if (button != null && CBHeightRequest < 0)
                button.HeightRequest = CBLabelHeightRequest;
        }
    }
}
