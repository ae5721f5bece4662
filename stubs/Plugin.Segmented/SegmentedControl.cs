// Stands in for Plugin.Segmented: a segmented control whose selected segment runs its command.
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;

namespace Plugin.Segmented.Control
{
    public class SegmentedControlOption : Element
    {
        public string Text { get; set; }
    }

    public class SegmentedControl : View
    {
        public static readonly BindableProperty SelectedSegmentProperty = BindableProperty.Create(nameof(SelectedSegment), typeof(int), typeof(SegmentedControl), 0, BindingMode.TwoWay);
        public static readonly BindableProperty SegmentSelectedCommandProperty = BindableProperty.Create(nameof(SegmentSelectedCommand), typeof(ICommand), typeof(SegmentedControl));

        public int SelectedSegment { get => (int)GetValue(SelectedSegmentProperty); set => SetValue(SelectedSegmentProperty, value); }
        public ICommand SegmentSelectedCommand { get => (ICommand)GetValue(SegmentSelectedCommandProperty); set => SetValue(SegmentSelectedCommandProperty, value); }
        public IList<SegmentedControlOption> Children { get; } = new List<SegmentedControlOption>();
        /// <summary>
        /// Colors and font size are plain properties here, not bindable ones as in the plugin. They
        /// are only stored, and nothing in this stub reads them.
        /// </summary>
        public Color TintColor { get; set; }
        public Color SelectedTextColor { get; set; }
        public Color TextColor { get; set; }
        public Color DisabledColor { get; set; }
        public double FontSize { get; set; }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == nameof(SelectedSegment) && SegmentSelectedCommand?.CanExecute(SelectedSegment) == true)
                SegmentSelectedCommand.Execute(SelectedSegment);
        }
    }
}
