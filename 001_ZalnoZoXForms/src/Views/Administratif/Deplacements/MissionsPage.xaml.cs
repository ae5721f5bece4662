/*
 * Shows a list of missions bound to a DeplacementViewModel. The history is loaded when the page
 * appears and again on pull-to-refresh, and tapping a row passes that row to the view model's
 * detail command. Errors in the handlers are reported through AppsHelper.Snack instead of being
 * thrown.
 */
using ZalnoZo.XForms.Models;
using ZalnoZo.XForms.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.Administratif.Deplacements
{
	[XamlCompilation(XamlCompilationOptions.Compile)]

	public partial class MissionsPage : BasePage
	{
		public MissionsPage()
		{
			InitializeComponent();
		}

		protected override async void OnAppearing()
		{
			base.OnAppearing();
			(BindingContext as DeplacementViewModel)?.GetHistoriqueCommand.Execute(false);
		}

		void MissionListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			try
			{
				// This also returns early when the selection is cleared below, since setting
				// SelectedItem to null raises this event again with a null item. Clearing the
				// selection lets the same row be tapped again.
				if (!(e.SelectedItem is DtoApiDeplacementListe data))
					return;

				(this.BindingContext as DeplacementViewModel).OpenHistoriqueDetailCommand.Execute((data,
																									false,
																									false));

				((ListView)sender).SelectedItem = null;

			}
			catch (Exception ex)
			{

				AppsHelper.Snack(ex.Message, 5000, ex);
			}
		}


		void MissionListView_Refreshing(object sender, EventArgs e)
		{
			try
			{
				DeplacementViewModel dataContext = this.BindingContext as DeplacementViewModel;
				// Drops the current list before the reload command runs.
				dataContext.MissionsListData = null;
				dataContext.GetHistoriqueCommand.Execute(null);
			}
			catch (Exception ex)
			{
				AppsHelper.Snack(ex.Message, 5000, ex);
			}
			finally
			{
				// This sits in finally so the refresh indicator stops even when the reload throws.
				MissionListView.EndRefresh();
			}
		}

		async void Filtres_Clicked(object sender, EventArgs e)
		{
		}
	}
}
