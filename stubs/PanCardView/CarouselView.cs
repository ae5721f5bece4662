// Stands in for PanCardView: CarouselView shows one item of ItemsSource at a time, through ItemTemplate or as the item itself when it is a view.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using Xamarin.Forms;

namespace PanCardView
{
    /// <summary>
    /// Shows only the item at SelectedIndex, clamped into the list, and rebuilds it whenever the
    /// source, its collection events, the template or the index change. Unlike PanCardView there
    /// are no pan gestures and no animation, and IsCyclical is stored but nothing reads it.
    /// </summary>
    public class CarouselView : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(CarouselView), propertyChanged: OnItemsSourceChanged);
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(CarouselView), propertyChanged: (b, o, n) => ((CarouselView)b).Show());
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(CarouselView), 0, BindingMode.TwoWay, propertyChanged: (b, o, n) => ((CarouselView)b).Show());
        public static readonly BindableProperty IsCyclicalProperty = BindableProperty.Create(nameof(IsCyclical), typeof(bool), typeof(CarouselView), true);

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
        public bool IsCyclical { get => (bool)GetValue(IsCyclicalProperty); set => SetValue(IsCyclicalProperty, value); }

        public object SelectedItem { get; private set; }
        DataTemplate shownTemplate;

        static void OnItemsSourceChanged(BindableObject b, object oldValue, object newValue)
        {
            var view = (CarouselView)b;
            if (oldValue is INotifyCollectionChanged o) o.CollectionChanged -= view.OnCollectionChanged;
            if (newValue is INotifyCollectionChanged n) n.CollectionChanged += view.OnCollectionChanged;
            view.Show();
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Show();

        void Show()
        {
            var items = ItemsSource?.Cast<object>().ToList();
            var item = items == null || items.Count == 0 ? null : items[Math.Max(0, Math.Min(SelectedIndex, items.Count - 1))];
            if (item == SelectedItem && ItemTemplate == shownTemplate && (item != null || Content == null)) return;
            SelectedItem = item;
            shownTemplate = ItemTemplate;
            if (item == null || ItemTemplate == null) { Content = item as View; return; }
            var content = (View)ItemTemplate.CreateContent();
            content.BindingContext = item;
            Content = content;
        }
    }
}

namespace PanCardView.Extensions
{
    internal static class NamespaceHolder { }
}
