/*
 * Builds the tile list for one app space from a static catalog and feeds it into an observable
 * collection that the view binds to, one tile at a time. The constructor starts FillList without
 * awaiting it, so the view model exists before any tile is in ElementsList. The tiles then arrive
 * during the pauses that follow. FillList copies the catalog entries whose space matches, adds
 * fixed extra tiles for the administratif and manager spaces when they are absent, then appends
 * fresh copies to ElementsList. An exception at any step is shown through AppsHelper.Snack, and
 * the tiles not yet added are dropped.
 */
using ZalnoZo.XForms.Helpers;
using ZalnoZo.XForms.Models;
using ZalnoZo.XForms.Services;
using ZalnoZo.XForms.Views.Administratif.Attestations;
using ZalnoZo.XForms.Views.Administratif.CongesAbsences;
using ZalnoZo.XForms.Views.Administratif.Deplacements;
using ZalnoZo.XForms.Views.Administratif.DonnesAdministratives;
using ZalnoZo.XForms.Views.Administratif.RCAR;
using ZalnoZo.XForms.Views.Administratif.Recore;
using ZalnoZo.XForms.Views.DayToDay.AccesSite;
using ZalnoZo.XForms.Views.DayToDay.SalleReunion;
using ZalnoZo.XForms.Views.Espaces;
using ZalnoZo.XForms.Views.Manager.MonEquipe;
using ZalnoZo.XForms.Views.Medical.ConvertureMedical;
using ZalnoZo.XForms.Views.Social.ConventionHoteliere_CE;
using ZalnoZo.XForms.Views.Social.E_payment;
using ZalnoZo.XForms.Views.Social.Partenariat_Conventions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace ZalnoZo.XForms.ViewModels
{
    public class EspacesViewModel : ViewModelBase
    {
        /// <summary>
        /// Starts as an empty collection. FillList appends to this instance rather than replacing
        /// it, so the view sees each tile as a collection change.
        /// </summary>
        private ObservableCollection<EspacesDto> elementsList = new ObservableCollection<EspacesDto>();
        public ObservableCollection<EspacesDto> ElementsList
        {
            get => elementsList;
            set
            {
                elementsList = value;
                // Replacing the whole collection raises a change for ElementsList so that bindings
                // pick up the new instance, while adds inside the collection are reported by the
                // collection itself.
                OnPropertyChanged("ElementsList");
            }
        }

        /// <summary>
        /// Static catalog shared by every instance. Each entry pairs a space, an internal name, an
        /// icon file, the page type to open and the displayed title. Order here is the display
        /// order within a space. Id values follow neither that order nor a dense range: 15 sits
        /// among the ADMINISTRATIF entries and 14 among SOCIAL. FillList only reads it and copies
        /// entries, so tiles handed to the view never share instances with this list.
        /// </summary>
        public static List<EspacesDto> ServiceList = new List<EspacesDto>()
            {
                //localEspaceAdminstratif
                new EspacesDto() {Id=1, LocalEcpace=AppEcpace.ADMINISTRATIF,LocalName=LocalAppNames.DonnesAdministratives,Image= "iconAdministrative.png", Destination = typeof(DonnesAdministrativesPage) ,Name="Données administratives"},
                new EspacesDto() {Id=2, LocalEcpace=AppEcpace.ADMINISTRATIF,LocalName=LocalAppNames.MELVOLIX_ETAT,Image= "iconAttestation.png", Destination = typeof(NouvelleAttestationPage), Name="Attestations" },
                new EspacesDto() {Id=3, LocalEcpace=AppEcpace.ADMINISTRATIF,LocalName=LocalAppNames.DEM_ABSENCE,Image= "iconCongeAbsence.png", Destination = typeof(NouvelleCongeAbsencePage) ,Name="Congés & absences"},
                new EspacesDto() {Id=4, LocalEcpace=AppEcpace.ADMINISTRATIF,LocalName=LocalAppNames.DECL_RECORE,Image= "iconRecore.png",Destination = typeof(RecorePage) , Name="Recore"},
                new EspacesDto() {Id=5, LocalEcpace=AppEcpace.ADMINISTRATIF,LocalName=LocalAppNames.RCAR,Image= "iconRCAR.png",Destination = typeof(Views.Administratif.RCAR.RCARPage), Name="RCAR" },
                new EspacesDto() {Id=15, LocalEcpace=AppEcpace.ADMINISTRATIF,LocalName=LocalAppNames.HC_MISSIONS,Image= "iconDeplacement.png",Destination = typeof(NouvelleDeplacementPage), Name="Déplacements" },

                //localEcpaceMedical
                new EspacesDto() {Id=6, LocalEcpace=AppEcpace.MEDICAL, LocalName=LocalAppNames.CouvertureMedicale,Image= "iconConvertureMedical.png",Destination = typeof(ConvertureMedicalPage) ,Name="Couverture médicale"},
                new EspacesDto() {Id=7, LocalEcpace=AppEcpace.MEDICAL,LocalName=LocalAppNames.EtablissementSante,Image= "iconCliniqueAgrees.png",Destination = typeof(Views.Medical.CliniqueAgrees.CliniqueAgreesPage),Name= "Cliniques agréées" },
               
                //localEcpaceSocial
                new EspacesDto() {Id=8, LocalEcpace=AppEcpace.SOCIAL, LocalName=LocalAppNames.DemandeReservationHotel, Image ="iconConventionHoteliere_CE.png", Destination = typeof(ConventionHoteliere_CEPage),Name="Centres d'éstivages"},
                new EspacesDto() {Id=9, LocalEcpace=AppEcpace.SOCIAL,  LocalName=LocalAppNames.PartenariatSocial,Image= "iconPartenariatConventions.png",Destination = typeof(PartenariatsPage),Name= "Partenariats & Conventions" },
                new EspacesDto() {Id=14, LocalEcpace=AppEcpace.SOCIAL,  LocalName=LocalAppNames.EPayment,Image= "iconEPayment.png",Destination = typeof(E_PaymentPage),Name= "E-Paiements" },

                //localEcpaceDay2Day
                new EspacesDto() {Id=10, LocalEcpace=AppEcpace.DAY2DAY,LocalName=LocalAppNames.DemandeAcces , Image = "iconAccesSite.png",Destination = typeof(NouvelleAccesSitePage), Name="Accès Site"},
                new EspacesDto() {Id=11, LocalEcpace=AppEcpace.DAY2DAY,LocalName=LocalAppNames.ReservationSalleReunion ,Image = "iconSalleReunion.png", Destination = typeof(NouvelleSalleReunionPage), Name="Salles de Réunions"},
                
                //localEcpaceManager
                new EspacesDto() {Id=12, LocalEcpace=AppEcpace.MANAGER,LocalName=LocalAppNames.DemandesAbsecenseManager ,Image = "iconDemandesAbsecenseManager.png", Destination =typeof(EspaceManagerPage) , Name="Demandes d'absence"},
            };
        /// <summary>
        /// FillList is async void and is not awaited here. Construction therefore returns at the
        /// first 150 ms pause, and callers cannot wait for the list to be complete.
        /// </summary>
        public EspacesViewModel(AppEcpace localAppEcpace)
        {
            FillList(localAppEcpace);
        }
        /// <summary>
        /// Each call appends to ElementsList without clearing it, so calling it again for the same
        /// space shows every tile twice.
        /// </summary>
        public async void FillList(AppEcpace _localAppEcpace)
        {
            try
            {
                var list =new List<EspacesDto>();
                var serviceParProfil = (App.ServiceParProfil != null) ? App.ServiceParProfil : new DtoApiProfile();
                var authorized_Service = Settings.AuthorizedWsServices;
                var listeServices = serviceParProfil.ListeServices;
              
                // Keeps the catalog entries of the requested space in catalog order.
                foreach (var item in ServiceList)
                {
                    if (item.LocalEcpace == _localAppEcpace)
                    {
                        // A new EspacesDto is built for each match so that the shared static
                        // entries are never handed out or changed through this list.
                        list.Add(new EspacesDto()
                        {
                            Id = item.Id,
                            LocalEcpace = item.LocalEcpace,
                            LocalName = item.LocalName,
                            Image = item.Image,
                            Destination = item.Destination,
                            Name = item.Name
                        });
                    }
                }
                if (_localAppEcpace == AppEcpace.ADMINISTRATIF)
                {
                    // Both ADMINISTRATIF checks match on LocalName, so a Recore or RCAR tile
                    // already taken from the catalog is not added a second time. A tile that is
                    // added goes to the end of the list.
                    if (!list.Any(x => x.LocalName.Equals(LocalAppNames.DECL_RECORE)))
                    {
                        list.Add(new EspacesDto() { Id = 4, LocalEcpace = AppEcpace.ADMINISTRATIF, LocalName = LocalAppNames.DECL_RECORE, Image = "iconRecore.png", Destination = typeof(RecorePage), Name = "Recore" });
                    }
                }
                if (_localAppEcpace == AppEcpace.ADMINISTRATIF)
                {
                    if (!list.Any(x => x.LocalName.Equals(LocalAppNames.RCAR)))
                    {
                        list.Add(new EspacesDto() { Id = 5, LocalEcpace = AppEcpace.ADMINISTRATIF, LocalName = LocalAppNames.RCAR, Image = "iconRCAR.png", Destination = typeof(Views.Administratif.RCAR.RCARPage), Name = "RCAR" });
                    }
                }

                // écran piloté manuellement par l'application.
                if (_localAppEcpace == AppEcpace.MANAGER)
                {
                    // The manager space gets a Mon Equipe tile when no tile with that name is
                    // listed yet. It is appended after the catalog tiles, so it follows Demandes
                    // d'absence.
                    if (!list.Any(x => x.LocalName.Equals(LocalAppNames.MON_EQUIPE)))
                    {
                        list.Add(new EspacesDto() { Id = 5, LocalEcpace = AppEcpace.MANAGER, LocalName = LocalAppNames.MON_EQUIPE, Image = "iconDemandesAbsecenseManager.png", Destination = typeof(MonEquipePage), Name = "Mon Equipe" });
                    }
                }
                // Iterates over a snapshot copy of the list. Each tile is added and then followed
                // by a 150 ms pause. For the six ADMINISTRATIF tiles, the last one appears about
                // 750 ms after the first.
                foreach (var item in list.ToList())
                {
                    // A second copy is made so that ElementsList never holds the instances of the
                    // local list.
                    var espacesDtoItem = new EspacesDto()
                    {
                        Id = item.Id,
                        LocalEcpace = item.LocalEcpace,
                        LocalName = item.LocalName,
                        Image = item.Image,
                        Destination = item.Destination,
                        Name = item.Name
                    };
                    ElementsList.Add(espacesDtoItem);
                    // Each await hands control back, so the view can draw the tiles already added
                    // before the next one arrives.
                    await Task.Delay(150);
                }

            }
            catch (Exception Ex)
            {
                // Tiles already added stay in ElementsList, later ones are never added, and the
                // exception message is shown.
                AppsHelper.Snack(Ex.Message, 5000, Ex);
            }
        }
    }
}
