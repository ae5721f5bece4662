/*
 * Shows the user's history of personal-data change requests and opens a detail page for the chosen
 * one. The view model fetches the list, and the page then replaces its Content with either the
 * list view or a reload view, depending on whether any request came back. Loading runs when the
 * page appears (only while the view model reports more can be loaded), on a reload event and on
 * pull-to-refresh. A selected row is matched on its service code to one of four detail fetches and
 * pages.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZalnoZo.XForms.Controles;
using ZalnoZo.XForms.Helpers;
using ZalnoZo.XForms.Services;
using ZalnoZo.XForms.ViewModels;
using ZalnoZo.XForms.Models;
using ZalnoZo.XForms.Views.Administratif.DonnesAdministratives.ServicesMaj;
using ZalnoZo.XForms.Views.Administratif.DonnesAdministratives.ServicesMaj.ChangementAdresse;
using ZalnoZo.XForms.Views.Administratif.DonnesAdministratives.ServicesMaj.ChangementRIB;
using ZalnoZo.XForms.Views.Administratif.DonnesAdministratives.ServicesMaj.DeclarationMariage;
using ZalnoZo.XForms.Views.Administratif.DonnesAdministratives.ServicesMaj.DeclarationNaissance;

namespace ZalnoZo.XForms.Views.Administratif.DonnesAdministratives
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class HistoriqueDonnesAdministrativesPage : BasePage
	{
		AdministratifViewModel Vm;

		public HistoriqueDonnesAdministrativesPage (AdministratifViewModel vm)
		{
			InitializeComponent ();
			NavigationPage.SetBackButtonTitle(this, string.Empty);

			// The add button, which opens the update-service page, is created only when the stored
			// matricule has exactly four characters. The handler reads Vm only on click, so
			// assigning Vm after this block still works.
			if (Settings.Matricule?.Length == 4)
			{
				var newButton = new ToolbarItem
				{
					Icon = new FileImageSource()
					{
						File = "add"
					},
					Order = ToolbarItemOrder.Primary
				};
				ToolbarItems.Add(newButton);
				newButton.Clicked += async (sender, e) => {
					await Navigation.PushAsyncSingle(new ServiceMajPage(Vm));
				};
			}
           
			// The XAML-built content is saved before GetDemandesDonneePersonnelle swaps Content
			// for the list or reload view.
			viewContenuAsync = Content;
			Vm = vm;
			BindingContext = Vm;
		}

		protected override async void OnAppearing()
		{
			base.OnAppearing();

			try
			{
				if (Vm.CanLoadMore)
				{
					await GetDemandesDonneePersonnelle();
				}
			}
			catch (Exception ex)
			{
				AppsHelper.Snack(ex.Message, 5000, ex);
			}
		}

		public override void OnPageParamsLoadAcquired(object sender, EventArgs e)
		{
			base.OnPageParamsLoadAcquired(sender, e);
			HidePageAsync(Content, (Color)Application.Current.Resources["BlueColor"], false);
		}

		public override async void OnPageParamsReLoadAcquired(object sender, EventArgs e)
		{
			base.OnPageParamsReLoadAcquired(sender, e);
			await GetDemandesDonneePersonnelle();
		}
		public async Task GetDemandesDonneePersonnelle()
		{
			try
			{
				// Errors are caught here and shown as a snack, so the callers' own catch blocks
				// seldom run.
				var donneesTrace = await Vm.GetDemandesDonneePersonnelle();
				// An empty result shows the reload view instead of an empty list.
				Content = donneesTrace.Any() ? ShowPageAsync() : ShowReloadAsync();
			}
			catch (Exception ex)
			{
				AppsHelper.Snack(ex.Message, 5000, ex);
			}
		}

		async void HistoriqueAdministratifListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			try
			{
				var item = (sender as ListView).SelectedItem as DtoApiAttestationsListe;
				// Clearing the selection below raises this handler again with no item, and that
				// second call ends here.
				if (item == null)
					return;


				// Codes not listed here do nothing. A null detail result skips navigation.
				switch (item.CodeService)
				{
					case "CHANG_ADRESSE":
						var changAdrDetails = await Vm.GetChangementAdresseDetails(item.TrId.ToString());
						if (changAdrDetails != null)
							await Navigation.PushAsyncSingle(new ChangementAdresseDetailPage(changAdrDetails));
						break;
					case "CHANG_RIB":
						var changRIBDetails = await Vm.GetChangementRIBDetails(item.TrId.ToString());
						if (changRIBDetails != null)
							await Navigation.PushAsyncSingle(new ChangementRIBDetailPage(changRIBDetails));
						break;
					case "DM":
						var changDMDetails = await Vm.GetDeclarationMariageDetails(item.TrId.ToString());
						if (changDMDetails != null)
							await Navigation.PushAsyncSingle(new DeclarationMariageDetailPage(changDMDetails));
						break;
					case "DECL_ENF":
						var changDNDetails = await Vm.GetDeclarationNaissanceDetails(item.TrId.ToString());
						if (changDNDetails != null)
							await Navigation.PushAsyncSingle(new DeclarationNaissanceDetailPage(changDNDetails));
						break;
					default:
						break;
				}
				(sender as ListView).SelectedItem = null;
			}
			catch (Exception exception)
			{
				AppsHelper.Snack(exception.Message, 5000, exception);
			}
		}

		async void HistoriqueAdministratifListView_Refreshing(object sender, EventArgs e)
		{
			try
			{
				await GetDemandesDonneePersonnelle();

			}
			catch (Exception ex)
			{
				AppsHelper.Snack(ex.Message, 5000, ex);
			}
			finally
			{
				// Placed in finally so the refresh spinner stops even when loading fails.
				HistoriqueAdministratifListView.EndRefresh();
			}
		}
	}
}
