/*
 * Shows the services of one app space under a given title and color, and opens the page of
 * whichever service the user picks. The constructor applies the color to the navigation bar and,
 * by message, to the status bar, then binds an EspacesViewModel built from the AppEcpace.
 * OnAppearing puts the color back if another page changed it. OnSizeAllocated sizes the services
 * list from the element count and one cell's height, and on iOS each cell slides into place when
 * it appears.
 */
using System;
using ZalnoZo.XForms.ViewModels;
using ZalnoZo.XForms.Models;
using ZalnoZo.XForms.Services;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.Espaces
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EspacesPage : BasePage
	{
		/// <summary>
		/// Built in the constructor from the AppEcpace and used as the BindingContext;
		/// OnSizeAllocated reads its ElementsList count.
		/// </summary>
		readonly EspacesViewModel Vm;
		LastAppsViewModel VmTopApps;
		Animation EspaceCellAnimations = new Animation();

		public EspacesPage(AppEcpace appEcpace, string title, Color navColor)
		{
			InitializeComponent();

			NavigationPage.SetBackButtonTitle(this, string.Empty);

			Title = title;

			txtTitle.Text = title;
			NavColor = navColor;
			// The casts on the next lines assume the application's MainPage is a NavigationPage,
			// otherwise an InvalidCastException is thrown.
			FormsToolkit.MessagingService.Current.SendMessage("ChangeStatutBarColor", NavColor);
			((NavigationPage)App.Current.MainPage).BarBackgroundColor = NavColor;
            ((NavigationPage)App.Current.MainPage).BarTextColor = Color.White;

            // Vm
            Vm = new EspacesViewModel(appEcpace);
			BindingContext = Vm;
			TopAppsList.Refresh();

			VmTopApps = new LastAppsViewModel();
		}
        protected override void OnAppearing()
        {
            try
            {
                // The color is reapplied only when it differs, such as after coming back from a
                // page that set its own bar color.
                if (((NavigationPage)App.Current.MainPage).BarBackgroundColor != NavColor)
                {
                    ((NavigationPage)App.Current.MainPage).BarBackgroundColor = NavColor;
                    FormsToolkit.MessagingService.Current.SendMessage("ChangeStatutBarColor", NavColor);
                    ((NavigationPage)App.Current.MainPage).BarTextColor = Color.White;

                }
                TopAppsList.Refresh();
              
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex);
            }

            base.OnAppearing();
        }

        private void ServicesCell_Appearing(object sender, EventArgs e)
        {
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // Sizes of zero or less are skipped, since no cells have usable heights before the
            // page has a real size.
            if (width > 0 && height > 0)
            {
                // The TemplatedItems property is found by name through reflection; if it isn't
                // found, the list keeps its current height.
                var templatedItemsView = ServicesListView.GetType()
                    .GetRuntimeProperties()
                    .FirstOrDefault(info => info.Name == "TemplatedItems");

                if (templatedItemsView != null)
                {
                    // Only the first cell is measured and the loop breaks at once, so all rows are
                    // assumed to share its height: 5 elements with a 44 high cell give a
                    // HeightRequest of 220.
                    foreach (ViewCell viewCell in templatedItemsView.GetValue(ServicesListView) as ITemplatedItemsList<Cell>)
                    {
                        ServicesListView.HeightRequest = Vm.ElementsList.Count * viewCell.View.Height;
                        break;
                    }
                }
            }
        }

        private async void ServicesListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                if (!(e.SelectedItem is EspacesDto item))
                    return;

                AppsHelper.NewAppClicked(item.LocalName);

                // Destination must be a Page type with a public parameterless constructor; if not,
                // the exception lands in the catch below and its message is shown.
                var appEspacePage = (Page)Activator.CreateInstance(item.Destination);
                // After navigation the selection is cleared, so tapping the same service again
                // raises ItemSelected again.
                await Navigation.PushAsyncSingle(appEspacePage, true);

                ((ListView)sender).SelectedItem = null;
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex);
            }

        }


        private async void CategoryMainAppearing(object sender, System.EventArgs e)
        {
            try
            {
                if (Device.RuntimePlatform == "iOS")
                {
                    var viewCell = (ViewCell)sender;
                    // On iOS the cell starts offset by 100 on both axes and slides back to the
                    // origin over 100 milliseconds.
                    viewCell.View.TranslationX = 100;
                    viewCell.View.TranslationY = 100;
                    await viewCell.View.TranslateTo(0, 0, 100, Easing.CubicOut);
                    viewCell.View.CancelAnimations();
                }
            }
            catch (Exception)
            {
                System.Console.WriteLine();
            }
        }
	}
}
