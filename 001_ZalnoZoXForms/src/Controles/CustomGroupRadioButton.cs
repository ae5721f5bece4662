/*
 * Builds a vertical stack of CustomRadioButton rows from a dictionary of label to checked state.
 * The stack is rebuilt whenever CGRItemsSource is replaced. Unless multi-select is on, tapping one
 * row leaves only that row checked. GetSource reads the current states back from the built rows.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace ZalnoZo.XForms.Controles
{
    public class CustomGroupRadioButton : Frame
    {
        public static readonly BindableProperty CGRItemsSourceProperty =
            BindableProperty.Create(nameof(CGRItemsSource), typeof(Dictionary<string, bool>), typeof(CustomGroupRadioButton), null,
                propertyChanged: (b, o, n) => ((CustomGroupRadioButton)b).Build());

        public Dictionary<string, bool> CGRItemsSource
        {
            get => (Dictionary<string, bool>)GetValue(CGRItemsSourceProperty);
            set => SetValue(CGRItemsSourceProperty, value);
        }

        /// <summary>
        /// CGRIsMultiSelect is read at tap time. CGRColor, CGRTextColor and RowSpacing are read
        /// only during Build, so set them before CGRItemsSource or they will not show.
        /// </summary>
        public bool CGRIsMultiSelect { get; set; }
        public Color CGRColor { get; set; } = Color.Accent;
        public Color CGRTextColor { get; set; } = Color.Default;
        public double RowSpacing { get; set; } = 6;

        readonly List<CustomRadioButton> radios = new List<CustomRadioButton>();

        public CustomGroupRadioButton()
        {
            Padding = 0;
            HasShadow = false;
            BackgroundColor = Color.Transparent;
        }

        void Build()
        {
            // Drops the old rows so that the single-select handlers only see the rows of the
            // current build.
            radios.Clear();
            var stack = new StackLayout { Spacing = RowSpacing };
            // A null source yields an empty stack.
            foreach (var item in CGRItemsSource ?? new Dictionary<string, bool>())
            {
                var radio = new CustomRadioButton { CRText = item.Key, CRChecked = item.Value, CRColor = CGRColor, CRTextColor = CGRTextColor };
                radio.CheckedChanged += (sender, e) =>
                {
                    if (CGRIsMultiSelect) return;
                    // A tap on an already-checked row toggles it off, and this turns it back on,
                    // so single-select can never end with no row chosen.
                    if (!e.Value)
                        radio.CRChecked = true;
                    // Setting CRChecked directly does not raise CheckedChanged, so clearing the
                    // other rows triggers no further handlers. For example, with A checked,
                    // tapping B leaves B true and A false.
                    foreach (var other in radios.Where(r => r != radio))
                        other.CRChecked = false;
                };
                stack.Children.Add(radio);
                radios.Add(radio);
            }
            Content = stack;
        }

        public Dictionary<string, bool> GetSource()
        {
            // Keyed by each row's current CRText, so the labels must stay unique or ToDictionary
            // throws.
            return radios.ToDictionary(r => r.CRText, r => r.CRChecked);
        }
    }
}
