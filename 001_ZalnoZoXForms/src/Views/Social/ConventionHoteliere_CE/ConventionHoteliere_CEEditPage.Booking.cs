/*
 * Holds the page's hotel booking logic: sending a reservation and reacting to dates picked in a
 * calendar page. OnDatesSelectedAcquired stores the chosen interval in DateDebutFin, shows it in
 * the labels, then calls ReserverHotelWS. EnregisterEnvoyerHotelWS later reads DateDebutFin, the
 * family and companion lists in Vm and the rooms in ReserverHotelData to build the POST body. On
 * success it opens the history page with the same Vm.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ZalnoZo.XForms.Models;
using ZalnoZo.XForms.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static ZalnoZo.XForms.App;

namespace ZalnoZo.XForms.Views.Social.ConventionHoteliere_CE
{
    public partial class ConventionHoteliere_CEEditPage : BasePage
    {
        async Task EnregisterEnvoyerHotelWS(string url)
        {
            try
            {
                // With no ReserverHotelData nothing is posted; the code falls through to the
                // message and the ReserverHotelWS call.
                if(ReserverHotelData != null)
                {
                    AppsHelper.LoadingShow();
                    // Family members with a Sexe value go to listeEnfant and those without go to
                    // listeConjoint, each RELATION_ID cast to int.
                    var InputParam = new DtoMobileEnregistrerInput
                    {
                        detail_offre_id = DetailOffreId,
                        dateEntree = DateDebutFin.DateDebut,
                        dateSortie = DateDebutFin.DateFin,
                        listeEnfant = Vm.SelectedFamilleList.Where(x => x.Sexe != null).Select(x => (int)x.RELATION_ID).ToList(),
                        listeConjoint = Vm.SelectedFamilleList.Where(x => x.Sexe == null).Select(x => (int)x.RELATION_ID).ToList(),
                        isCollabParticipant = true,
                        telephone = txtNumeroTel.Text,
                        listeChambre = ReserverHotelData.ConfigurationChambres,
                        listeAccompagnateurs = Vm.AccompagnateurList.ToList()
                    };
                    var EnregistrerIdData = await httpREST.RESTHelper.GetRequest<DtoMobileEnregistrerOutput>(
                    url,
                    httpREST.enums.HttpVerbs.POST, null, InputParam, "application/json", "");
                    // The loader is hidden before the result is checked, and the catch hides it
                    // again if the request throws.
                    AppsHelper.LoadingHide();
                    if (!EnregistrerIdData.success)
                    {
                        AppsHelper.Snack(EnregistrerIdData.message, 5000);
                        return;
                    }
                    // The history page receives this same Vm, with CanLoadMore already set.
                    Vm.CanLoadMore = true;
                    await Navigation.PushAsyncSingle(new HistoriqueConventionHoteliere_CEPage(Vm));
                    return;
                }
                AppsHelper.Snack("Aucun donnée", 5000);
                await ReserverHotelWS();

            }
            catch (Exception ex)
            {
                AppsHelper.LoadingHide();
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
        }
        async void OnDatesSelectedAcquired(object sender, DtoDateInterval e)
        {
            try
            {
                if (e.IsSelectedDate)
                {
                    // The replacement calendar page subscribes to this same handler, so later
                    // selections also arrive here; it is queued to the main thread and may run
                    // after the lines below.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        CECalendrierPage = new CECalendrierPage();
                        CECalendrierPage.DatesSelectedAcquired += OnDatesSelectedAcquired;
                    });
                    isOpenCalandar = false;
                    // SpecifyKind only relabels the values: 14:00 stays 14:00, now marked Utc.
                    DateDebutFin = new DtoDateInterval
                    {
                        DateDebut = DateTime.SpecifyKind(e.DateDebut, DateTimeKind.Utc),
                        DateFin = DateTime.SpecifyKind(e.DateFin, DateTimeKind.Utc),
                    };
                    // The labels use the unconverted dates and current-culture names.
                    txtDayDebut.Text = e.DateDebut.ToString("dddd");
                    txtMonthDebut.Text = e.DateDebut.ToString("MMMM");
                    txtNumberDayDebut.Text = e.DateDebut.ToString("dd");
                    txtDayFin.Text = e.DateFin.ToString("dddd");
                    txtMonthFin.Text = e.DateFin.ToString("MMMM");
                    txtNumberDayFin.Text = e.DateFin.ToString("dd");
                    await ReserverHotelWS();
                }
            }
            catch (Exception ex)
            {
                // Since this handler is async void, this catch is the only place its errors are
                // reported.
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
        }
    }
}
