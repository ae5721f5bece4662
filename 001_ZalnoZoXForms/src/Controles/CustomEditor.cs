/*
 * Extends the multi-line editor with bindable settings for border, error display, padding and
 * alignment, plus two plain properties, HasValidator and StyleCorner, that are not bindable. The
 * constructor attaches an empty-editor validator behavior, fixes the height on iOS, and moves
 * focus to NextView when editing completes. While StyleCorner is Default, each resize recomputes
 * CornerRaduis as half the height, so the radius follows the size rather than keeping its set
 * value.
 */
using Xamarin.Forms;

namespace ZalnoZo.XForms.Controles
{
    public class CustomEditor : Editor
    {
        /// <summary>
        /// Backs HasValidator and starts true; as a plain field it cannot be a binding target, and
        /// changing it raises no property-change notification.
        /// </summary>
        private bool hasValidator=true;
        /// <summary>
        /// Backs StyleCorner. While it is Default, the SizeChanged handler overwrites CornerRaduis
        /// on every resize; any other value leaves CornerRaduis as set.
        /// </summary>
        private ControlStyleCorner styleCorner = ControlStyleCorner.Default;

        #region Outils & Propriétés

        /// <summary>
        /// Off by default; TwoWay, so a change made on the control reaches a bound source.
        /// </summary>
        public static readonly BindableProperty IsBorderErrorVisibleProperty =
      BindableProperty.Create(propertyName: "IsBorderErrorVisible", returnType: typeof(bool), typeof(CustomEditor), defaultValue: false, BindingMode.TwoWay);




        public static readonly BindableProperty IsHasBorderProperty =
      BindableProperty.Create(propertyName: "IsHasBorder", returnType: typeof(bool), typeof(CustomEditor), defaultValue: true, BindingMode.TwoWay);

        public static readonly BindableProperty LeftImageProperty =
      BindableProperty.Create(propertyName: "LeftImage", returnType: typeof(string), typeof(CustomDatePicker), defaultValue: string.Empty, BindingMode.OneWay);

        public static readonly BindableProperty IsCustomProperty =
      BindableProperty.Create(propertyName: "IsCustom", returnType: typeof(bool), typeof(CustomEditor), defaultValue: false, BindingMode.TwoWay);

        public static readonly BindableProperty BorderErrorColorProperty =
      BindableProperty.Create(propertyName: "BorderErrorColor", returnType: typeof(Color), typeof(CustomEditor), defaultValue: Color.Red, BindingMode.TwoWay);

        public static readonly BindableProperty ErrorTextProperty =
      BindableProperty.Create(propertyName: "ErrorText", returnType: typeof(string), typeof(CustomEditor), defaultValue: string.Empty, BindingMode.OneWay);

        public static readonly BindableProperty BackgroundColorProperty =
      BindableProperty.Create(propertyName: "BackgroundColor", returnType: typeof(Color), typeof(CustomEditor), defaultValue: Color.Transparent, BindingMode.TwoWay);

        public static readonly BindableProperty BorderColorProperty =
      BindableProperty.Create(propertyName: "BorderColor", returnType: typeof(Color), typeof(CustomEditor), defaultValue: Color.Transparent, BindingMode.TwoWay);

        /// <summary>
        /// Default 5, but with StyleCorner Default the SizeChanged handler replaces it with half
        /// the height once the editor has a positive size, so the default or a XAML value holds
        /// only until the first layout.
        /// </summary>
        public static readonly BindableProperty CornerRaduisProperty =
      BindableProperty.Create(propertyName: "CornerRaduis", returnType: typeof(int), typeof(CustomEditor), defaultValue: 5, BindingMode.OneWay);

        public static readonly BindableProperty BorderWidthProperty =
      BindableProperty.Create(propertyName: "BorderWidth", returnType: typeof(int), typeof(CustomEditor), defaultValue: 1, BindingMode.OneWay);

        public static readonly BindableProperty HorizontalTextAlignmentProperty =
      BindableProperty.Create(propertyName: "HorizontalTextAlignment", returnType: typeof(TextAlignment), typeof(CustomEditor), defaultValue: TextAlignment.Start, BindingMode.OneWay);

        public static readonly BindableProperty PaddingProperty =
      BindableProperty.Create(propertyName: "Padding", returnType: typeof(Thickness), typeof(CustomEditor), defaultValue: new Thickness(5, 5), BindingMode.OneWay);

        /// <summary>
        /// Focus target for OnNext; null by default.
        /// </summary>
        public static readonly BindableProperty NextViewProperty =
      BindableProperty.Create(propertyName: "NextView", returnType: typeof(View), typeof(Entry), defaultValue: null, BindingMode.OneWay);

        /// <summary>
        /// Unlike the bindable settings, these are plain CLR properties: set them in code or as
        /// XAML attribute values, not through bindings.
        /// </summary>
        public bool HasValidator { get => hasValidator; set => hasValidator = value; }

        /// <summary>
        /// Changing this after a resize does not restore an earlier CornerRaduis; the half-height
        /// value already written stays until the radius is set again.
        /// </summary>
        public ControlStyleCorner StyleCorner { get => styleCorner; set => styleCorner = value; }

        
        public bool IsBorderErrorVisible
        {
            get => (bool)GetValue(IsBorderErrorVisibleProperty);
            set => SetValue(IsBorderErrorVisibleProperty, value);
        }


      



        public bool IsHasBorder
        {
            get => (bool)GetValue(IsHasBorderProperty);
            set => SetValue(IsHasBorderProperty, value);
        }

        public string LeftImage
        {
            get => (string)GetValue(LeftImageProperty);
            set => SetValue(LeftImageProperty, value);
        }



        public bool IsCustom
        {
            get => (bool)GetValue(IsCustomProperty);
            set => SetValue(IsCustomProperty, value);
        }

        public Color BorderErrorColor
        {
            get => (Color)GetValue(BorderErrorColorProperty);
            set => SetValue(BorderErrorColorProperty, value);
        }

        public string ErrorText
        {
            get => (string)GetValue(ErrorTextProperty);
            set => SetValue(ErrorTextProperty, value);
        }

        public Color BackgroundColor
        {
            get => (Color)GetValue(BackgroundColorProperty);
            set => SetValue(BackgroundColorProperty, value);
        }

        public Color BorderColor
        {
            get => (Color)GetValue(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }
        public int CornerRaduis
        {
            get => (int)GetValue(CornerRaduisProperty);
            set => SetValue(CornerRaduisProperty, value);
        }

        public int BorderWidth
        {
            get => (int)GetValue(BorderWidthProperty);
            set => SetValue(BorderWidthProperty, value);
        }
        
        public TextAlignment HorizontalTextAlignment
        {
            get => (TextAlignment)GetValue(HorizontalTextAlignmentProperty);
            set => SetValue(HorizontalTextAlignmentProperty, value);
        }
        
        public Thickness Padding
        {
            get => (Thickness)GetValue(PaddingProperty);
            set => SetValue(PaddingProperty, value);
        }
        
        public View NextView
        {
            get => (View)GetValue(NextViewProperty);
            set => SetValue(NextViewProperty, value);
        }

        /// <summary>
        /// Moves focus to NextView if one is set and otherwise does nothing; it is public, so
        /// callers other than the Completed handler can trigger the same hand-off.
        /// </summary>
        public void OnNext() 
        {
            NextView?.Focus();
        }

        #endregion

        public CustomEditor()
        { 
            // Each new editor gets its own instance of the validator behavior, added before the
            // event handlers are wired.
            Behaviors.Add(new Behavior.EmptyEditorValidatorBehavior());
            // iOS gets a fixed 40-unit height request; because it is set here, a later
            // HeightRequest from XAML or code replaces it.
            if (Device.RuntimePlatform == Device.iOS)
                HeightRequest = 40;

            // When editing completes, focus passes to NextView through OnNext.
            this.Completed += (sender, e) => {

                OnNext();
            };
            this.SizeChanged += (sender, e) => {
                // Size events can arrive before layout with a non-positive size; skipping them
                // keeps the radius from being set from it (a height of -1 would give 0).
                if (this.Height > 0 && this.Width > 0 && StyleCorner == ControlStyleCorner.Default) 
                {
                    // The cast applies to Height before the division, so the result is whole: a
                    // height of 41.5 becomes 41, then 20 after integer division.
                    CornerRaduis = (int)this.Height / 2;                
                }

     
                    
            };
        }





    }


}
