/*
 * Base class for view models that raises property-change notifications and gives pages shared
 * navigation commands, status colours and icon lookups. Property setters go through SetProperty,
 * which stores the new value and raises PropertyChanged only when the value really changes. The
 * navigation, logging and validation services come in through the constructor and are kept in
 * protected fields for subclasses. The dismiss and logout commands use plain boolean flags to
 * block re-entry while they run. Pages can forward their lifecycle events to the virtual
 * OnAppearing, OnDisappearing and OnBackButtonPressed hooks.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Plugin.Settings;
using Xamarin.Forms;
using ZalnoZo.XForms;
using ZalnoZo.XForms.Services;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using ZalnoZo.XForms.Interfaces;
using ZalnoZo.XForms.Views;
namespace ZalnoZo.XForms.ViewModels
{
    /// <summary>
    /// Subclasses declare their bindable properties as a backing field plus a setter that calls
    /// SetProperty, so bindings refresh only on real changes.
    /// </summary>
    public class ViewModelBase : INotifyPropertyChanged
    {
        #region public properties

        private bool isBusy;
        /// <summary>
        /// Busy flag that bound views can watch; setting it to the same value raises no
        /// notification.
        /// </summary>
        public bool IsBusy
        {
            get
            {
                return isBusy;
            }
            set
            {
                SetProperty(ref isBusy, value);
            }
        }

        private string title = string.Empty;
        public string Title
        {
            get { return title; }
            set { SetProperty(ref title, value); }
        }

        private bool canLoadMore = true;
        /// <summary>
        /// Starts true, so paging is allowed until a subclass turns it off.
        /// </summary>
        public bool CanLoadMore
        {
            get
            {
                return canLoadMore;
            }
            set
            {
                SetProperty(ref canLoadMore, value);
                // Runs after SetProperty even when the value did not change, so the app-wide flag
                // is rewritten on every assignment; for example, setting false twice raises one
                // notification but writes App.CanLoadMoreDemande twice.
                App.CanLoadMoreDemande = canLoadMore;
            }
        }

        /// <summary>
        /// These guard flags raise no PropertyChanged, so a bound button re-reads them only when
        /// its command's CanExecute is asked again.
        /// </summary>
        public bool CanDismissPage { get; set; } = true;
        public bool CanDismissModalPage { get; set; } = true;
        public bool CanDismissPopUp { get; set; } = true;
        public bool CanLogOut { get; set; } = true;


        #endregion

        #region Protected Properties

        /// <summary>
        /// Protected so subclasses can navigate, validate and log; Navigation and Validator stay
        /// null when the constructor gets no argument for them.
        /// </summary>
        protected INavigation Navigation;
        protected IValidator Validator;
        protected ILogger Logger;

        #endregion

        #region Constructors

        public ViewModelBase(INavigation navigation = null, ILogger logger = null, IValidator validator = null)
        {
            Navigation = navigation;
            Validator = validator;
            // With no logger passed in, an AppCenterLogger is created, so Logger is never null
            // after construction.
            Logger = logger ?? new AppCenterLogger();
        }

        #endregion
        //Icon of service
        public Dictionary<string, string> IconService = new Dictionary<string, string>() { 
            {LocalAppNames.DonnesAdministratives.ToString(), "iconAdministrative.png"}
            ,{LocalAppNames.MELVOLIX_ETAT.ToString(), "iconAttestation.png"}
            ,{LocalAppNames.DEM_ABSENCE.ToString(), "iconCongeAbsence.png"}
            ,{LocalAppNames.DECL_RECORE.ToString(), "iconRecore.png"}
            ,{LocalAppNames.CouvertureMedicale.ToString(), "iconConvertureMedical.png"}
            ,{LocalAppNames.EtablissementSante.ToString(), "iconCliniqueAgrees.png"}
            ,{LocalAppNames.DemandeReservationHotel.ToString(), "iconConventionHoteliere_CE.png"}
            ,{LocalAppNames.PartenariatSocial.ToString(), "iconPartenariatConventions.png"}
            ,{LocalAppNames.DemandeAcces.ToString(), "iconAccesSite.png"}
            ,{LocalAppNames.ReservationSalleReunion.ToString(), "iconSalleReunion.png"}
            ,{LocalAppNames.DemandesAbsecenseManager.ToString(), "iconDemandesAbsecenseManager.png"}
            ,{LocalAppNames.DECL_ENF.ToString(), "iconAdministrative.png"}
            ,{LocalAppNames.DM.ToString(), "iconAdministrative.png"}
            ,{LocalAppNames.CHANG_ADRESSE.ToString(), "iconAdministrative.png"}
            ,{LocalAppNames.CHANG_RIB.ToString(), "iconAdministrative.png"}
            ,{LocalAppNames.CHGT_PHONE.ToString(), "iconAdministrative.png"}
            ,{LocalAppNames.DemandeExcursion.ToString(), "iconConventionHoteliere_CE.png"}
            ,{LocalAppNames.DELEG_RESP.ToString(), "iconAdministrative.png"}
            ,{LocalAppNames.HC_MISSIONS.ToString(), "iconDeplacement.png"}
        };

        /// <summary>
        /// Maps each CodeTypeMission name, as given by ToString, to a one-character string; lookups
        /// need that exact name as the key.
        /// </summary>
        public Dictionary<string, string> IconTypeMission = new Dictionary<string, string>() {
            {CodeTypeMission.A.ToString(), "\uE922"}
            ,{CodeTypeMission.C.ToString(), "\uE921"}
            ,{CodeTypeMission.E.ToString(), "\uE920"}
            ,{CodeTypeMission.F.ToString(), "\uE900"}
            ,{CodeTypeMission.R.ToString(), "\uE91F"}
        };

        #region Commands

        //Pop normal et modal
        public ICommand DismissPageCommand
        {
            get
            {
                // A new Command is built on every read of the property, so each binding that reads
                // it gets its own instance.
                return new Command(
                        async () =>
                        {
                            try
                            {
                                // Cleared before awaiting the pop so the canExecute delegate
                                // reports false while the navigation is in progress.
                                CanDismissPage = false;
                                await Navigation.PopAsyncSafe(true);
                            }
                            finally
                            {
                                // Restored in finally so the command can run again even if the pop
                                // throws.
                                CanDismissPage = true;
                            }
                        },
                        () => CanDismissPage);
            }
        }

        public ICommand DismissModalPageCommand
        {
            get
            {
                return new Command(
                        async () =>
                        {
                            try
                            {
                                CanDismissModalPage = false;
                                // Pops the modal stack rather than the normal navigation stack,
                                // with the same guard pattern as DismissPageCommand.
                                await Navigation.PopModalAsyncSafe(true);
                            }
                            finally
                            {
                                CanDismissModalPage = true;
                            }
                        },
                        () => CanDismissModalPage);
            }
        }
        //Pop Popups
        public ICommand DismissPopUpCommand
        {
            get
            {
                return new Command(
                        async () =>
                        {
                            try
                            {
                                CanDismissPopUp = false;
                            }
                            finally
                            {
                                CanDismissPopUp = true;
                            }
                        },
                        () => CanDismissPopUp);
            }
        }

        //Logout
        public ICommand LogOutCommand
        {
            get
            {
                return new Command(
                        async () =>
                        {
                            try
                            {
                                CanLogOut = false;
                            }
                            catch (Exception exc)
                            {
                                Logger.LogError(exc);
                            }
                            finally
                            {
                                // Hides the loading indicator whether or not the try block failed,
                                // then re-enables the command.
                                AppsHelper.LoadingHide();
                                CanLogOut = true;
                            }
                        },
                        () => CanLogOut);
            }
        }

        #endregion

        #region Handling Events

        /// <summary>
        /// Empty hooks; a page must call them from its own lifecycle events for an override to run.
        /// </summary>
        public virtual void OnAppearing() { }
        public virtual void OnDisappearing() { }
        public virtual void OnBackButtonPressed() { }

        #endregion

        /// <summary>
        /// Returns true only when the value changed; propertyName defaults to the calling
        /// property's name, so a setter for Title raises "Title" without naming it.
        /// </summary>
        protected bool SetProperty<T>(ref T backingStore, T value,
                                        [CallerMemberName]string propertyName = "",
                                        Action onChanged = null)
        {
            // Uses the type's default equality, so strings compare by content, and setting Title
            // from "" to "" returns false and raises nothing.
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            // onChanged runs after the field is stored and before PropertyChanged is raised, so
            // listeners see any side effects it makes.
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }


        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for the given name; called with no argument, it uses the calling
        /// member's name.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // Copies the delegate to a local first, so a handler that unsubscribes between the
            // null check and the call cannot cause a null reference.
            var changed = PropertyChanged;
            if (changed == null)
                return;
            changed(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region colors de status

        /// <summary>
        /// Static, so it is built once for the type, and AppsHelper.LookupColor is called for each
        /// entry at that moment. Keys are matched exactly and case-sensitively, so "ENCOURS" and
        /// "En cours" need separate entries. Adding a key that is already present would make the
        /// type fail to initialize.
        /// </summary>
        public  static Dictionary<string, string> CodeStatutsColor = new Dictionary<string, string>() {
            {"ENCOURS", AppsHelper.LookupColor("Orange")}
            ,{"En cours", AppsHelper.LookupColor("Orange")}
            ,{"ENCOUR", AppsHelper.LookupColor("Orange")}
            ,{"En attente de traitement", AppsHelper.LookupColor("Orange")}
            ,{"En cours de validation de paiement", AppsHelper.LookupColor("Orange")}
            ,{"REFUS", AppsHelper.LookupColor("Red")}
            ,{"Refusée", AppsHelper.LookupColor("Red")}
            ,{"Annulée", AppsHelper.LookupColor("Red")}
            ,{"Annulé", AppsHelper.LookupColor("Red")}
            ,{"Annuler", AppsHelper.LookupColor("Red")}
            ,{"ENVOYER", AppsHelper.LookupColor("Orange")}
            ,{"VALIDE", AppsHelper.LookupColor("Green")}
            ,{"Valider", AppsHelper.LookupColor("Green")}
            ,{"Validée", AppsHelper.LookupColor("Green")}
            ,{"Voucher envoyé", AppsHelper.LookupColor("Green")}
            ,{"Réglé", AppsHelper.LookupColor("Green")}
            ,{"Brouillon", AppsHelper.LookupColor("Blue")}
            ,{"Envoyée", AppsHelper.LookupColor("Orange")}
            ,{"Rejetée", AppsHelper.LookupColor("Red")}
            ,{"Rejeter", AppsHelper.LookupColor("Red")}
            ,{"Paiement Echoué", AppsHelper.LookupColor("Red")}
            ,{"Etablissements indisponibles", AppsHelper.LookupColor("Red")}
            ,{"Payé", AppsHelper.LookupColor("Green")}
            ,{"Draft", AppsHelper.LookupColor("Green")}
            ,{"Mission validée", AppsHelper.LookupColor("Green")}
            ,{"Mission rejetée", AppsHelper.LookupColor("Red")}
            ,{"Mission annulée", AppsHelper.LookupColor("Red")}
            ,{"En attente de paiement", AppsHelper.LookupColor("Orange")}
            ,{"En attente validation manager", AppsHelper.LookupColor("Orange")}
            ,{"En attente validation RH", AppsHelper.LookupColor("Orange")}
        };

        #endregion
    }
}
