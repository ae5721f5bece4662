/*
 * Loads dashboard requests through DashboardDemandeService, tags each with a status colour and a
 * service icon from shared lookup maps, and exposes them newest first as an observable collection.
 * It also passes through two other service calls, a short detail fetch and
 * AccepterMentionCNDPMobile. A command removes a loaded request by id, so GetDemandesList must
 * fill ListDemandes before DeleteDemande is used.
 */
using ZalnoZo.XForms.Helpers;
using ZalnoZo.XForms.httpREST;
using ZalnoZo.XForms.Models;
using ZalnoZo.XForms.Services;
using ZalnoZo.XForms.Views.Medical.ConvertureMedical;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace ZalnoZo.XForms.ViewModels
{

    public class DashboardDemandeViewModel : ViewModelBase
    {
        private ObservableCollection<DtoApiDashboardDemande> listDemandes;

        public ObservableCollection<DtoApiDashboardDemande> ListDemandes
        {
            get => listDemandes;
            set => SetProperty(ref listDemandes, value);
        }

        public DashboardDemandeViewModel()
        {
        }

        public async Task<ObservableCollection<DtoApiDashboardDemande>> GetDemandesList(bool isShowLoading = true)
        {

            try
            {
                var resquest = new DashboardDemandeService();
                var datas = await resquest.GetListeDemandes(isShowLoading);
                if (datas != null)
                {
                    foreach (var listeDemande in datas)
                    {
                        if (listeDemande?.CodeCategorieStatut != null && ViewModelBase.CodeStatutsColor.TryGetValue(listeDemande.CodeCategorieStatut, out string colors) && !string.IsNullOrEmpty(colors))
                        {
                            listeDemande.EtatBackground = colors;
                        }
                        if (listeDemande?.CodeService != null && IconService.TryGetValue(listeDemande.CodeService, out string icon) && !string.IsNullOrEmpty(icon))
                        {
                            // Reads the same map entry that TryGetValue above has already placed
                            // in icon.
                            listeDemande.Image = IconService[listeDemande.CodeService];
                        }

                    }


                    IsBusy = false;
                    // Sets the app-wide flag to false only after a successful load.
                    App.CanLoadMoreDemande = false;
                    // Newest requests come first. The sorted list is copied into a new collection,
                    // so the binding receives a new object on each load.
                    datas = datas.OrderByDescending(o => o.DateDemande).ToList();
                    ListDemandes = new ObservableCollection<DtoApiDashboardDemande>(datas);
                    return ListDemandes;
                }
               

                // When there is no data, or when an exception occurs, ListDemandes becomes null
                // rather than empty, so callers and bindings must handle null.
                IsBusy = true;
                ListDemandes = null;
                return ListDemandes;
            }
            catch (Exception ex)
            {
                IsBusy = true;
                AppsHelper.Snack(ex.Message, duration: 5000, exception: ex);
                ListDemandes = null;
                return ListDemandes;
            }
        }

        public async Task<RESTServiceResponse<T>> GetShortDashoardDetails<T>(DtoApiShortDetailRequest postParams)
        {
            var service = new DashboardDemandeService();
            var response = await service.GetShortDashoardDetails<T>(postParams);
            // Returns the service response as it is. Exceptions from the service are not caught
            // here and reach the caller.
            return response != null ? response : null;
        }

        public async Task<bool> AccepterMentionCNDPMobile()
        {
            try
            {
                var service = new DashboardDemandeService();
                return await service.AccepterMentionCNDPMobile();
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, duration: 5000, exception: ex);

                // False covers both a refusal returned by the service and a failed call. Only the
                // snack message tells the two apart.
                return false;
            }
        }


        public Command<int> DeleteDemande => new Command<int>((int id) =>
        {
            // Removes only the first request with this id, and only from the local collection,
            // with no service call. For an id that is not present, FirstOrDefault gives null and
            // no request is removed.
            ListDemandes.Remove(ListDemandes.Where(x => x.DemandeId == id).FirstOrDefault());

        });
        public Command<int> ConfirmerDemande => new Command<int>((int id) => { });
    }
}
