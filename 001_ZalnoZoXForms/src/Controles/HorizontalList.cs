/*
 * A Xamarin.Forms grid that holds a scroll view around a stack layout, and fills it with one view
 * per entry of its own LastAppsViewModel's LastApps list, each built from ItemTemplate. Changing
 * ItemsSource only triggers that rebuild; the value itself is not read. Each built view gets a tap
 * recognizer that routes to HandleTapped. A tap on a LocalApp runs a short press animation with a
 * swapped image, recolors the navigation bar, sends toolbar and status-bar messages and pushes a
 * new page of the item's Destination type.
 */
using System;
using System.Collections;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ZalnoZo.XForms.Controles
{
	public partial class HorizontalList : Grid
	{
		/// <summary>
		/// Recreated on every SetItems call. Each item's recognizer keeps the instance that existed
		/// when its view was built.
		/// </summary>
		private ICommand _innerSelectedCommand;
		private readonly ScrollView _scrollView;
		private readonly StackLayout _itemsStackLayout;

        /// <summary>
        /// Created at the end of the constructor. SetItems reads its LastApps, and HandleTapped
        /// searches that list by Id.
        /// </summary>
        private LastAppsViewModel vm;

        /// <summary>
        /// Filled from an application resource in HandleTapped, then applied to the navigation bar
        /// and sent as the status-bar color.
        /// </summary>
        private Color navigationColor;

        /// <summary>
        /// Read only inside SetItems, so a change shows after the next rebuild.
        /// </summary>
        public StackOrientation ListOrientation { get; set; }

		/// <summary>
		/// The constructor sets this to 6. SetItems copies it to the stack layout on each rebuild.
		/// </summary>
		public double Spacing { get; set; }

		public event EventHandler SelectedItemChanged;

		public static readonly BindableProperty SelectedCommandProperty =
			BindableProperty.Create(nameof(SelectedCommand), typeof(ICommand), typeof(HorizontalList), null, BindingMode.OneWay);

		/// <summary>
		/// Any change calls SetItems. The children still come from vm.LastApps, not from this
		/// value.
		/// </summary>
		public static readonly BindableProperty ItemsSourceProperty =
			BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(HorizontalList), null, BindingMode.TwoWay, propertyChanged: ItemsSourceChanged);

		/// <summary>
		/// Reset to null after each rebuild and after navigation, so tapping the same item again
		/// still counts as a change.
		/// </summary>
		public static readonly BindableProperty SelectedItemProperty =
			BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(HorizontalList), null, BindingMode.TwoWay, propertyChanged: OnSelectedItemChanged);

		public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(HorizontalList), null, BindingMode.OneWay);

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

		private static void ItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var horizontalList = (HorizontalList)bindable;
			horizontalList.SetItems();
		}

		public void Refresh()
		{
			SetItems();
		}

		/// <summary>
		/// Runs as the inner command's action, with the tapped view as its parameter. Setting
		/// SelectedItem first raises SelectedItemChanged and SelectedCommand. A non-LocalApp item
		/// stops after that.
		/// </summary>
		async void HandleTapped(Xamarin.Forms.View view)
		{
			SelectedItem = view.BindingContext;

            object itemSource = this.SelectedItem;

            if (itemSource is LocalApp)
			{
                LocalApp current = (LocalApp)itemSource;

                AppsHelper.NewAppClicked(current.localName);

                Xamarin.Forms.Page destination = (Xamarin.Forms.Page)Activator.CreateInstance(current.Destination);

                // Each section maps to its own resource color key, and any other value falls back
                // to GrayColor.
                switch (current.localEcpace)
                {
                    case LocalAppEcpace.Administratif:
                        this.navigationColor = (Color)Application.Current.Resources["BlueColor"];
                        break;
                    case LocalAppEcpace.Medical:
                        this.navigationColor = (Color)Application.Current.Resources["RedColor"];
                        break;
                    case LocalAppEcpace.Social:
                        this.navigationColor = (Color)Application.Current.Resources["GreenColor"];
                        break;
                    case LocalAppEcpace.DayToDay:
                        this.navigationColor = (Color)Application.Current.Resources["DarkBlueColor"];
                        break;
                    case LocalAppEcpace.Manager:
                        this.navigationColor = (Color)Application.Current.Resources["DarkBlueManagerColor"];
                        break;
                    default:
                        this.navigationColor = (Color)Application.Current.Resources["GrayColor"];
                        break;
                }

                if (vm != null)
                {
                    for (int i = 0; i < vm.LastApps.Count; i++)
                    {
                        if (vm.LastApps[i].Id == current.Id)
                        {
                            string tempImage = vm.LastApps[i].Image;

                            // Removes every "Gray" from the image name; for example,
                            // "HomeGray.png" becomes "Home.png". Every named section shows this
                            // colored image during the press, while the default case keeps the
                            // original.
                            string selectedImage = tempImage.Replace("Gray", "");

                            switch (vm.LastApps[i].localEcpace)
                            {
                                case LocalAppEcpace.Administratif:
                                    vm.LastApps[i].Image = selectedImage;
                                    break;
                                case LocalAppEcpace.Medical:
                                    vm.LastApps[i].Image = selectedImage;
                                    break;
                                case LocalAppEcpace.Social:
                                    vm.LastApps[i].Image = selectedImage;
                                    break;
                                case LocalAppEcpace.DayToDay:
                                    vm.LastApps[i].Image = selectedImage;
                                    break;
                                case LocalAppEcpace.Manager:
                                    vm.LastApps[i].Image = selectedImage;
                                    break;
                                default:
                                    vm.LastApps[i].Image = tempImage;
                                    break;
                            }

                            // The two 50 ms scales make a 100 ms press effect. After it, the entry
                            // gets its original image back.
                            await view.ScaleTo(0.95, 50, Easing.CubicOut);
                            await view.ScaleTo(1, 50, Easing.CubicIn);
                            vm.LastApps[i].Image = tempImage;
                            tempImage = null;
                        }
                    }
                }

                FormsToolkit.MessagingService.Current.SendMessage<bool>("ChangeToolbar", false);

                ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = this.navigationColor;
                ((NavigationPage)Application.Current.MainPage).BarTextColor = Color.White;

                FormsToolkit.MessagingService.Current.SendMessage<Color>("ChangeStatutBarColor", this.navigationColor);

                // SelectedItem is cleared only after the push completes, which raises the
                // selection notifications again with null.
                await Application.Current.MainPage.Navigation.PushAsyncSingle(destination, true);
                this.SelectedItem = null;
            }
        }

        /// <summary>
        /// Refreshes vm before clearing the children. The list is then rebuilt from vm.LastApps
        /// with the current Spacing and ListOrientation.
        /// </summary>
        public virtual async void SetItems()
		{
            vm.Refresh();
            _itemsStackLayout.Children.Clear();
			_itemsStackLayout.Spacing = Spacing;

			// Must come before the loop so that the new item views bind to this instance rather
			// than the previous one.
			_innerSelectedCommand = new Command<Xamarin.Forms.View>(HandleTapped);

			_itemsStackLayout.Orientation = ListOrientation;
			_scrollView.Orientation = ListOrientation == StackOrientation.Horizontal ?
				ScrollOrientation.Horizontal : ScrollOrientation.Vertical;

            // When LastApps is null, the list stays empty and SelectedItem keeps its value.
            if (vm.LastApps != null)
            {
                foreach (var item in vm.LastApps)
                {
                    _itemsStackLayout.Children.Add(GetItemView(item));
                }
                SelectedItem = null;
            }
        }

		/// <summary>
		/// Returns null when the template's content is not a View.
		/// </summary>
		protected virtual View GetItemView(object item)
		{
			if (!(ItemTemplate.CreateContent() is View child))
				return null;

			child.BindingContext = item;

			// The view itself is the command parameter, so HandleTapped can read the tapped item
			// from its BindingContext.
			var tapGestureRecognizer = new TapGestureRecognizer
			{
				Command = _innerSelectedCommand,
				CommandParameter = child,
				NumberOfTapsRequired = 1
			};

			AddGesture(child, tapGestureRecognizer);

			return child;
		}

		public HorizontalList()
		{
			Spacing = 6;
            _scrollView = new ScrollView()
			{
				Padding = new Thickness(10),
				HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
				VerticalScrollBarVisibility = ScrollBarVisibility.Never
            };

			// Padding here is the grid's own padding, copied once at construction.
			_itemsStackLayout = new StackLayout()
			{
				Padding = Padding,
				Spacing = Spacing,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};

			_scrollView.Content = _itemsStackLayout;
			Children.Add(_scrollView);
            
            // SetItems and HandleTapped depend on this field, so nothing in the constructor may
            // rebuild before it is assigned.
            vm = new LastAppsViewModel();
		}

		private void AddGesture(View view, TapGestureRecognizer gesture)
		{
			view.GestureRecognizers.Add(gesture);
		}

		private static void OnSelectedItemChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var horizontalList = (HorizontalList)bindable;

			// Skips only a repeated non-null value. A change from null to null still goes on to
			// notify.
			if (newValue == oldValue && newValue != null)
				return;

			horizontalList.SelectedItemChanged?.Invoke(horizontalList, EventArgs.Empty);

			// Runs the command only when it is set and CanExecute returns true for the new value.
			if (horizontalList.SelectedCommand?.CanExecute(newValue) ?? false)
				horizontalList.SelectedCommand?.Execute(newValue);

		}
	}
}
