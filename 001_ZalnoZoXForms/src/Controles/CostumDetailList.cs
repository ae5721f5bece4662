/*
 * Renders each item of ItemsSource as a view built from ItemTemplate inside a stack layout wrapped
 * in a scroll view, and turns taps on those views into SelectedItem changes. Setting ItemsSource
 * calls SetItems, which clears the stack, rebuilds the shared tap command, applies ListOrientation
 * to both the stack and the scroll view, then creates one view per item through GetItemView.
 * GetItemView binds the item to its view and attaches one tap recognizer to the view and, through
 * AddGesture, to nested layout children. A tap sets SelectedItem to the tapped item and then back
 * to null, and each change goes through OnSelectedItemChanged, which raises SelectedItemChanged
 * and runs SelectedCommand when it can execute.
 */
using System;
using System.Windows.Input;
using System.Collections;

using Xamarin.Forms;

using System.Collections.Generic;


namespace ZalnoZo.XForms.Controles
{
    public class CostumDetailList : Grid
    {
        /// <summary>
        /// Rebuilt on every SetItems call before any item view is built, because GetItemView hands
        /// it to each new tap recognizer.
        /// </summary>
        ICommand _innerSelectedCommand;
        readonly ScrollView _scrollView;
        readonly StackLayout _itemsStackLayout;

     

        public event EventHandler SelectedItemChanged;

        /// <summary>
        /// Plain property read only in SetItems, so a change takes effect only when ItemsSource is
        /// set again.
        /// </summary>
        public StackOrientation ListOrientation { get; set; } = StackOrientation.Vertical;
        public double Spacing { get; set; }

     
        /// <summary>
        /// Feeds the stack's Spacing through the binding set in the constructor; defaults to 5.
        /// </summary>
        public int CLSpacing
        {
            get => (int)GetValue(SpacingProperty);
            set => SetValue(SpacingProperty, value);
        }

        /// <summary>
        /// Defaults to a Thickness of 20 horizontally and 15 vertically.
        /// </summary>
        public Thickness CLPadding
        {
            get => (Thickness)GetValue(PaddingProperty);
            set => SetValue(PaddingProperty, value);
        }

    

        public ICommand SelectedCommand
        {
            get => (ICommand)GetValue(SelectedCommandProperty);
            set => SetValue(SelectedCommandProperty, value);
        }

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }
        public static readonly BindableProperty SpacingProperty =
          BindableProperty.Create(
              nameof(CLSpacing),
              typeof(int),
              typeof(CostumDetailList),
              5);

        public static readonly BindableProperty PaddingProperty =
            BindableProperty.Create(
                nameof(CLPadding),
                typeof(Thickness),
                typeof(CostumDetailList),
                new Thickness(20, 15));

        public static readonly BindableProperty SelectedCommandProperty =
            BindableProperty.Create(
                "SelectedCommand",
                typeof(ICommand),
                typeof(CostumDetailList),
                default(ICommand));

        /// <summary>
        /// Its change callback rebuilds all item views; the callback runs only when the property
        /// value itself changes, such as when a different collection is assigned.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty =
             BindableProperty.Create(
                nameof(ItemsSource),
                typeof(IEnumerable),
                typeof(CostumDetailList),
                default(IEnumerable),
                BindingMode.TwoWay, null, ItemsSourceChanged);

        /// <summary>
        /// SetItems and the tap command both reset this to null, and every change runs
        /// OnSelectedItemChanged.
        /// </summary>
        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(
                "SelectedItem",
                typeof(object),
                typeof(CostumDetailList),
                default(object),
                BindingMode.TwoWay, null, OnSelectedItemChanged);

        public static readonly BindableProperty ItemTemplateProperty =
          BindableProperty.Create(
              nameof(ItemTemplate),
              typeof(DataTemplate),
              typeof(CostumDetailList),
              default(DataTemplate));

        static void ItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
            => ((CostumDetailList)bindable).SetItems();

      


        public CostumDetailList()
        {
          

            // The scroll view and the stack use this control as BindingContext, so the paths
            // CLPadding and CLSpacing resolve to this control's own properties.
            _scrollView = new ScrollView
            {
                BindingContext = this,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never
             
            };
            _scrollView.SetBinding(PaddingProperty, new Binding("CLPadding"));

            _itemsStackLayout = new StackLayout
            {
                BindingContext = this,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };
            _itemsStackLayout.SetBinding(StackLayout.SpacingProperty, new Binding("CLSpacing"));
            _scrollView.Content = _itemsStackLayout;
            Children.Add(_scrollView);
        }


        public virtual void SetItems()
        {
            _itemsStackLayout.Children.Clear();


            // Setting the tapped item and then null lets the same item notify again on a second
            // tap: tapping item A runs the change callback with A, then with null.
            _innerSelectedCommand = new Command<View>(async (view) =>
            {
           

                SelectedItem = view.BindingContext;



                SelectedItem = null;
            });


            _itemsStackLayout.Orientation = ListOrientation;
            _scrollView.Orientation =
                ListOrientation == StackOrientation.Vertical ? ScrollOrientation.Vertical : ScrollOrientation.Horizontal;

            // The stack is cleared and the orientation applied before this check, so a null
            // ItemsSource leaves an empty list.
            if (ItemsSource == null)
                return;

            foreach (var item in ItemsSource)
            {
                _itemsStackLayout.Children.Add(GetItemView(item));
            }

            // Clears any selection left from the previous items; the change callback runs only if
            // a value was selected, since an unchanged bindable value does not notify.
            SelectedItem = null;
        }

        protected virtual View GetItemView(object item)
        {
            // A fresh view is created from the template for each item; content that is not a View
            // yields null.
            if (!(ItemTemplate.CreateContent() is View view))
                return null;

            view.BindingContext = item;
            // The tapped view itself is the parameter, so the command reads the item back from its
            // BindingContext.
            var gesture = new TapGestureRecognizer
            {
                Command = _innerSelectedCommand,
                CommandParameter = view
            };

            AddGesture(view, gesture);
            return view;
        }

        /// <summary>
        /// Adds the same recognizer to the view and recursively to every child of a
        /// Layout&lt;View&gt;, so taps on nested children also select the item.
        /// </summary>
        void AddGesture(View view, TapGestureRecognizer gesture)
        {
            view.GestureRecognizers.Add(gesture);

            if (!(view is Layout<View> layout))
                return;

            foreach (var child in layout.Children)
            {
                AddGesture(child, gesture);
            }
        }

        static void OnSelectedItemChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var list = (CostumDetailList)bindable;
            // Returns early only for a repeated non-null value; a change to or from null still
            // notifies, so old A and new null raises the event with null.
            if (newValue == oldValue && newValue != null)
            {
                return;
            }

            list.SelectedItemChanged?.Invoke(list, EventArgs.Empty);
            // The command receives the new value, including null on reset, and runs only when
            // CanExecute returns true.
            if (list.SelectedCommand?.CanExecute(newValue) == true)
            {
                list.SelectedCommand?.Execute(newValue);
            }
        }
    }
}
