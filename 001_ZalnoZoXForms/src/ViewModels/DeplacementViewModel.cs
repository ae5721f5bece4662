/*
 * Runs a mission workflow for one user: a three-step form that creates a mission and its trajets,
 * a searchable and filterable mission history, a detail screen for editing a mission and posting
 * it to a chosen workflow step, and the mission's attachments. Most pages and popups it opens get
 * this same instance as BindingContext, so lists, map pins and loaded server data carry over from
 * screen to screen. Server responses are kept in the *Data fields, which act as caches: a loader
 * returns early while its cache is filled, and a successful post sets the cache to null so the
 * next load asks the server again. GetInitCreationCommand must have filled
 * DeplacementInitCreateData before the create-side trajet commands run, and
 * OpenHistoriqueDetailCommand and GetInitEditCommand must both have run before the detail-side
 * editing commands.
 */
using FFImageLoading.Transformations;
using FormsToolkit;
using Microsoft.AppCenter.Analytics;
using ZalnoZo.XForms.Helpers;
using ZalnoZo.XForms.httpREST;
using ZalnoZo.XForms.Interfaces;
using ZalnoZo.XForms.Models;
using ZalnoZo.XForms.Popups;
using ZalnoZo.XForms.Resources;
using ZalnoZo.XForms.Services;
using ZalnoZo.XForms.Views.Administratif.Deplacements;
using Newtonsoft.Json;
using Plugin.FilePicker.Abstractions;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using KeyValue = ZalnoZo.XForms.Models.DtoApiWsKeyValue;
using Map = Xamarin.Forms.GoogleMaps.Map;
using Position = Xamarin.Forms.GoogleMaps.Position;

namespace ZalnoZo.XForms.ViewModels
{
    /// <summary>
    /// One instance backs both sides of the workflow. The create side uses TrajectsList,
    /// AddMissionDetails and the two maps. The history and detail side uses MissionsList,
    /// DeplacementDetails, TrajectsDetailList and AttachedFilesList.
    /// </summary>
    public class DeplacementViewModel : ViewModelBase
    {


        #region Fields
        /// <summary>
        /// Created once in the constructor. Loading init data, history, details, weather, and
        /// posting missions and attachment deletions all go through it. Attachment upload and
        /// download go through AppsHelper instead.
        /// </summary>
        readonly DeplacementService _service;
        /// <summary>
        /// Backing field for the step view shown in the creation form. It holds DepartView,
        /// ParcoursView or ConfirmationView.
        /// </summary>
        View subView;
        /// <summary>
        /// Built by OpenFilterPageCommand the first time it runs and then reused. Its status,
        /// collaborator and type options therefore reflect MissionsList as it was at that first
        /// opening.
        /// </summary>
        public FiltresMissionsPopup FiltresMissionsPopup;
        /// <summary>
        /// The three step views are created once in the constructor with this instance as
        /// BindingContext. ChangeStepCommand only swaps which one SubView points to, so values
        /// typed into a step are kept when the user moves between steps.
        /// </summary>
        private DepartView DepartView;
        private ParcoursView ParcoursView;
        private ConfirmationView ConfirmationView;
        /// <summary>
        /// Starts at 1 to match SubView, which the constructor sets to DepartView.
        /// </summary>
        private int formStep = 1;
        #endregion

        #region ViewModel data model
        /// <summary>
        /// Colours the step indicator from FormStep. A step's marker turns blue once the form has
        /// reached it. For example, FormStep 2 gives blue for Depart and Parcours and the border
        /// colour for Confirmation.
        /// </summary>
        public Color DepartViewBackgroundColor
        {
            get
            {
                if (FormStep < 1)
                    return (Color)Application.Current.Resources["BorderColor"];
                else
                    return (Color)Application.Current.Resources["BlueColor"];
            }
        }
        /// <summary>
        /// Blue from FormStep 2 upward. Steps 0 and 1 give the border colour.
        /// </summary>
        public Color ParcoursViewBackgroundColor
        {
            get
            {
                if (FormStep < 2)
                    return (Color)Application.Current.Resources["BorderColor"];
                else
                    return (Color)Application.Current.Resources["BlueColor"];
            }
        }
        /// <summary>
        /// Only FormStep 3 gives blue. This is an equality test, unlike the two properties above,
        /// so a value above 3 would show the border colour.
        /// </summary>
        public Color ConfirmationViewBackgroundColor
        {
            get
            {
                if (FormStep == 3)
                    return (Color)Application.Current.Resources["BlueColor"];
                else
                    return (Color)Application.Current.Resources["BorderColor"];
            }
        }

        public int FormStep
        {
            get => formStep;
            set
            {
                // The three colour properties and IsLastStep are computed from FormStep and have
                // no setters of their own. Their change notifications must therefore be raised
                // here, or the bound indicators would keep their old colours.
                SetProperty(ref formStep, value, nameof(FormStep));
                OnPropertyChanged(nameof(DepartViewBackgroundColor));
                OnPropertyChanged(nameof(ParcoursViewBackgroundColor));
                OnPropertyChanged(nameof(ConfirmationViewBackgroundColor));
                OnPropertyChanged(nameof(IsLastStep));
            }
        }
        public View SubView
        {
            get => subView;
            set
            {
                SetProperty(ref subView, value, nameof(SubView));
            }
        }
        /// <summary>
        /// True only on the confirmation step. FormStep raises its notification whenever FormStep
        /// is set.
        /// </summary>
        public bool IsLastStep => FormStep == 3;
        // mes mission
        public List<DtoApiDeplacementListe> MissionsListData;
        /// <summary>
        /// MissionsListData holds the full history returned by the server. MissionsList is the
        /// bound subset after the approver split, a search or a filter. Search and filter always
        /// start again from MissionsListData.
        /// </summary>
        private List<DtoApiDeplacementListe> missionsList;
        public List<DtoApiDeplacementListe> MissionsList
        {
            get => missionsList;
            set => SetProperty(ref missionsList, value, nameof(MissionsList));
        }
        string searchText;
        /// <summary>
        /// Every assignment runs ChercheCommand, even when the value does not change, so each
        /// keystroke re-filters the list. GetHistoriqueCommand clears the backing field directly to
        /// avoid starting a search.
        /// </summary>
        public string SearchText { get => searchText; set { SetProperty(ref searchText, value, nameof(SearchText)); ChercheCommand.Execute(searchText); } }
        // mission Details
        public DtoApiWsDeplacementDetails DeplacementDetailsData;
        /// <summary>
        /// After OpenHistoriqueDetailCommand succeeds, DeplacementDetails and
        /// DeplacementDetailsData point to the same object. Edits made through the Detail*
        /// properties therefore also show in DeplacementDetailsData.
        /// </summary>
        DtoApiWsDeplacementDetails deplacementDetails;
        public DtoApiWsDeplacementDetails DeplacementDetails { get => deplacementDetails; set => SetProperty(ref deplacementDetails, value, nameof(DeplacementDetails)); }
        /// <summary>
        /// Trajets of the mission opened in the detail screen. Adds, edits and deletes change only
        /// this collection. EditRequestCommand sends its contents, converted with GetSaveModel.
        /// </summary>
        ObservableCollection<TrajetItem> trajectsDetailList;
        public ObservableCollection<TrajetItem> TrajectsDetailList { get => trajectsDetailList; set => SetProperty(ref trajectsDetailList, value, nameof(TrajectsDetailList)); }
        List<DtoApiWsWorkflowDeplacement> workflowDetailList;
        public List<DtoApiWsWorkflowDeplacement> WorkflowDetailList { get => workflowDetailList; set => SetProperty(ref workflowDetailList, value, nameof(WorkflowDetailList)); }
        /// <summary>
        /// Starts as an empty DTO so bindings have an object before the first trajet exists.
        /// AddTrajectCommand replaces it with the last submitted trajet model.
        /// </summary>
        DtoAddTraject selectedAddesTraject = new DtoAddTraject();
        public DtoAddTraject SelectedAddesTraject
        {
            get => selectedAddesTraject;
            set
            {
                SetProperty(ref selectedAddesTraject, value, nameof(SelectedAddesTraject));
            }
        }
        public bool IsTrajectHasHebergement { get => true; }
        public bool IsTrajectHasTransport { get => true; }
        public bool IsTrajectHasRestarant { get => true; }
        // Nouvelle depalcement
        public DtoApiWsInitDeplacement DeplacementInitCreateData;
        /// <summary>
        /// DeplacementInitCreateData is the cache checked by GetInitCreationCommand.
        /// DeplacementInitCreate is the bound copy. On a failed load only the bound copy gets an
        /// empty instance, so the cache stays null and the next execution tries again.
        /// </summary>
        DtoApiWsInitDeplacement deplacementInitCreate;
        public DtoApiWsInitDeplacement DeplacementInitCreate { get => deplacementInitCreate; set => SetProperty(ref deplacementInitCreate, value, nameof(DeplacementInitCreate)); }
        List<DtoApiWsKeyValue> typeMissionsList;
        public List<DtoApiWsKeyValue> TypeMissionsList { get => typeMissionsList; set => SetProperty(ref typeMissionsList, value, nameof(TypeMissionsList)); }
        /// <summary>
        /// Trajets of the mission being created. Each entry added on the create side has two pins
        /// on MapView and two on FullMapView, tagged by position in this list.
        /// </summary>
        ObservableCollection<TrajetItem> trajectsList;
        public ObservableCollection<TrajetItem> TrajectsList { get => trajectsList; set => SetProperty(ref trajectsList, value, nameof(TrajectsList)); }

        DtoApiAjouterMissonRequest AddMissionModel;
        /// <summary>
        /// Mission fields typed in the creation form. The constructor creates it.
        /// GetInitCreationCommand and SelectMissionCommand set its type, and SendRequestCommand
        /// reads it to build the request.
        /// </summary>
        MissionDetails addMissionDetails;
        public MissionDetails AddMissionDetails { get => addMissionDetails; set => SetProperty(ref addMissionDetails, value, nameof(AddMissionDetails)); }
        /// <summary>
        /// Chooses the history endpoint, the profile sent for details, and the branch
        /// EditRequestCommand takes (manager action or employee edit).
        /// </summary>
        public bool IsManagerMode { get; set; }

        /// <summary>
        /// The mission whose details are shown. EditRequestCommand overwrites its TrId with the id
        /// the server returns before reloading the details.
        /// </summary>
        DtoApiDeplacementListe selectedMission;
        public DtoApiDeplacementListe SelectedMission { get => selectedMission; set => SetProperty(ref selectedMission, value, nameof(SelectedMission)); }

        /// <summary>
        /// Set to true by the informations action sheet. Nothing in this class sets it back to
        /// false.
        /// </summary>
        bool informationsEditMode;
        public bool InformationsEditMode { get => informationsEditMode; set => SetProperty(ref informationsEditMode, value, nameof(InformationsEditMode)); }

        KeyValue detailTypeMission;
        public KeyValue DetailTypeMission
        {
            get => detailTypeMission;
            // Mirrors the chosen type code into DetailsMission so EditRequestCommand sends it.
            // When DetailsMission exists the value must not be null, because its Code is read.
            set
            {
                SetProperty(ref detailTypeMission, value, nameof(DetailTypeMission));
                if (DeplacementDetails?.DetailsMission != null)
                    DeplacementDetails.DetailsMission.TYPE_MISSION = detailTypeMission.Code;
            }
        }
        string detailObjectMission;
        public string DetailObjectMission
        {
            get => detailObjectMission;
            // Mirrors the typed object text into DetailsMission, which is the object
            // EditRequestCommand reads.
            set
            {
                SetProperty(ref detailObjectMission, value, nameof(DetailObjectMission));
                if (DeplacementDetails?.DetailsMission != null)
                    DeplacementDetails.DetailsMission.OBJET_MISSION = detailObjectMission;
            }
        }
        string detailCommentMission;
        public string DetailCommentMission
        {
            get => detailCommentMission;
            // Mirrors the typed comment into DetailsMission in the same way as the object text.
            set
            {
                SetProperty(ref detailCommentMission, value, nameof(DetailCommentMission));
                if (DeplacementDetails?.DetailsMission != null)
                    DeplacementDetails.DetailsMission.COMMENT_MISSION = detailCommentMission;
            }
        }
        /// <summary>
        /// False both when the collection is null and when it is empty.
        /// </summary>
        public bool IsHasDetailsFiles => AttachedFilesList?.Any() ?? false;
        ObservableCollection<DtoWsTransactionAttachementDocumentApi> attachedFilesList;
        public ObservableCollection<DtoWsTransactionAttachementDocumentApi> AttachedFilesList
        {
            get => attachedFilesList;
            // Assigning a new collection notifies IsHasDetailsFiles once. The handler added to the
            // new collection keeps the flag current as files are added or removed later.
            set
            {
                SetProperty(ref attachedFilesList, value, nameof(AttachedFilesList));
                OnPropertyChanged(nameof(IsHasDetailsFiles));
                if (value != null) value.CollectionChanged += (s, e) => OnPropertyChanged(nameof(IsHasDetailsFiles));
            }
        }

        // Edition Trajets
        public DtoApiWsInitDeplacement DeplacementInitEditData;
        /// <summary>
        /// Cache for the edit-side init data loaded by GetInitEditCommand. While it is non-null
        /// that command returns early, and the detail-side trajet and attachment commands read
        /// their site, option and document-type lists from it.
        /// </summary>
        DtoApiWsInitDeplacement deplacementInitEdit;
        public DtoApiWsInitDeplacement DeplacementInitEdit { get => deplacementInitEdit; set => SetProperty(ref deplacementInitEdit, value, nameof(DeplacementInitEdit)); }


        /// <summary>
        /// Cached result of the location-permission check. Once it is true, FullMapViewCommand
        /// stops asking.
        /// </summary>
        public bool HasLocationPermission { get; set; }
        /// <summary>
        /// MapView and FullMapView get their pins added, replaced and removed in the same order.
        /// The trajet edit and delete code relies on this, because it uses an index found in
        /// MapView.Pins to change FullMapView.Pins.
        /// </summary>
        Map mapView;
        public Map MapView { get => mapView; set => SetProperty(ref mapView, value, nameof(MapView)); }
        Map fullMapView;
        public Map FullMapView { get => fullMapView; set => SetProperty(ref fullMapView, value, nameof(FullMapView)); }
        /// <summary>
        /// FullMapViewCommand rebuilds it with one entry per distinct site name. GetWeatherCommand
        /// then fills in the temperatures of those same entries.
        /// </summary>
        List<DtoApiMeteoResult> weathersSiteList;
        public List<DtoApiMeteoResult> WeathersSiteList { get => weathersSiteList; set => SetProperty(ref weathersSiteList, value, nameof(WeathersSiteList)); }

        #endregion

        #region Concurrent Bool properties

        #region Steps Pages
        /// <summary>
        /// These flags start as true. Most commands set their own flag to false on entry and back
        /// to true in finally, and the command's canExecute delegate returns the flag.
        /// </summary>
        public bool CanAddCourse { get; set; } = true;
        public bool CanAddHighwayCharges { get; set; } = true;
        public bool CanGetInitCreation { get; set; } = true;
        public bool CanChangeStep { get; set; } = true;
        public bool CanNextStep { get; set; } = true;
        public bool CanSendRequest { get; set; } = true;
        #endregion

        #region Historiques Missions
        public bool OpenHistoriquePage { get; set; } = true;
        public bool CanFullMapView { get; set; } = true;
        public bool CanSelectMission { get; set; } = true;
        public bool CanSelectTraject { get; set; } = true;
        public bool CanOpenAddTraject { get; set; } = true;
        public bool CanOpenEditTraject { get; set; } = true;
        public bool CanAddTraject { get; set; } = true;
        public bool CanDeleteTraject { get; set; } = true;
        public bool CanEditTraject { get; set; } = true;

        #endregion

        #region Nouvelle Mission
        public bool CanGetHistorique { get; set; } = true;
        public bool CanCherche { get; set; } = true;
        public bool CanNouvelleMission { get; set; } = true;
        public bool CanOpenFilterPage { get; set; } = true;
        public bool CanFilter { get; set; } = true;
        #endregion

        #region Details Mission
        public bool CanOpenHistoriqueDetail { get; set; } = true;
        public bool CanGetInitEdit { get; set; } = true;
        public bool CanOpenDetailTraject { get; set; } = true;
        public bool CanOpenEditDetailTraject { get; set; } = true;
        public bool CanOpenInformationsPage { get; set; } = true;
        public bool CanSelectTrajecDetailt { get; set; } = true;
        public bool CanOpenCommentPopup { get; set; } = true;
        public bool CanDeleteDetailTraject { get; set; } = true;
        public bool CanEditDetailTraject { get; set; } = true;
        public bool CanEditRequest { get; set; } = true;
        public bool CanGetWeather { get; set; } = true;
        public bool CanOpenInformationsActions { get; set; } = true;

        #region Details files
        public bool CanAddDetailFile { get; set; } = true;
        public bool CanDownloadDetailFile { get; set; } = true;
        public bool CanDeleteDetailFile { get; set; } = true;

        #endregion

        #endregion


        #endregion


        /// <summary>
        /// Builds everything the creation form needs before any command runs. Both maps start at
        /// the same fixed position at zoom level 5. Only FullMapView turns on scrolling, zooming
        /// and the user's location.
        /// </summary>
        public DeplacementViewModel(INavigation navigation, ILogger logger = null, IValidator validator = null) : base(navigation, logger, validator)
        {
            DepartView = new DepartView { BindingContext = this };
            ParcoursView = new ParcoursView { BindingContext = this };
            ConfirmationView = new ConfirmationView { BindingContext = this };

            AddMissionDetails = new MissionDetails();
            TrajectsList = new ObservableCollection<TrajetItem>();
            WeathersSiteList = new List<DtoApiMeteoResult>();
            // Showing DepartView first matches formStep's initial value of 1, so the step colours
            // agree with the visible view.
            SubView = DepartView;
            _service = new DeplacementService();

            // Small map with street tiles. It gets a pin pair for each trajet added on the create
            // side.
            MapView = new Map
            {
                MapType = MapType.Street,
                InitialCameraUpdate = CameraUpdateFactory.NewPositionZoom(new Position(33.549989, -7.647336), 5)
            };

            // Map shown on MapPage by FullMapViewCommand. Scrolling, zoom and the user's location
            // are enabled here, but not on MapView.
            FullMapView = new Map
            {
                MapType = MapType.Street,
                InitialCameraUpdate = CameraUpdateFactory.NewPositionZoom(new Position(33.549989, -7.647336), 5),
                HasScrollEnabled = true,
                HasZoomEnabled = true,
                IsShowingUser = true,
                MyLocationEnabled = true
            };
        }

        public override async void OnAppearing()
        {
            base.OnAppearing();
        }

        /// <summary>
        /// Each read of this property builds a new Command. The init data is fetched once and then
        /// reused from DeplacementInitCreateData.
        /// </summary>
        public ICommand GetInitCreationCommand
        {
            get
            {
                return new Command(async () =>
                {
                    try
                    {
                        CanGetInitCreation = false;
                        // An early return still passes through finally, so LoadingHide runs even
                        // though LoadingShow was never called on this path.
                        if (DeplacementInitCreateData != null)
                            return;
                        AppsHelper.LoadingShow();
                        RESTServiceResponse<DtoApiWsInitDeplacement> response = null;
                        var request = new DtoApiDetailRequest
                        {
                            Profile = EnumProfile.EMPLOYE.ToString()
                        };
                        response = await _service.GetInitCreationDetail(request);
                        // A failed call shows the server message and binds an empty instance. The
                        // cache stays null, so a later execution asks the server again.
                        if (!response.success)
                        {
                            AppsHelper.Snack(response.message);
                            DeplacementInitCreate = new DtoApiWsInitDeplacement();
                        }
                        if (response.success && response.data != null)
                        {
                            DeplacementInitCreateData = response.data;
                            IsBusy = false;
                            CanLoadMore = false;
                            // Gives each mission type the icon that IconTypeMission maps to its
                            // code. A type with no entry keeps whatever Glyph it already had.
                            foreach (DtoApiWsKeyValue item in DeplacementInitCreateData.ListTypeMission)
                            {
                                if (IconTypeMission.TryGetValue(item?.Code, out string icon))
                                {
                                    item.Glyph = icon;
                                }
                            }
                            #region adjust order of Mission types
                            // Moves the entry whose code is CodeTypeMission.A to the end and sorts
                            // the rest by Libelle. With four types, lastIndexDeplacement is 3.
                            // After the removal three items remain, and Insert at 3 appends the
                            // moved entry after them. First throws if no entry has that code, and
                            // the catch logs it.
                            var itemsDeplacement = DeplacementInitCreateData.ListTypeMission.First(x => x.Code == CodeTypeMission.A.ToString());
                            var indexDeplacement = DeplacementInitCreateData.ListTypeMission.IndexOf(itemsDeplacement);
                            var lastIndexDeplacement = DeplacementInitCreateData.ListTypeMission.Count - 1;
                            DeplacementInitCreateData.ListTypeMission.RemoveAt(indexDeplacement);
                            DeplacementInitCreateData.ListTypeMission = DeplacementInitCreateData.ListTypeMission.OrderBy(x => x.Libelle).ToList();
                            DeplacementInitCreateData.ListTypeMission.Insert(lastIndexDeplacement, itemsDeplacement);
                            #endregion
                            // Preselects the server's DefaultTypeMission, or the first type in the
                            // reordered list when the default is missing. The preselected type is
                            // copied into AddMissionDetails so an untouched form still sends a
                            // type.
                            var selectedItem = DeplacementInitCreateData.ListTypeMission.FirstOrDefault(x => x.Code == DeplacementInitCreateData.DefaultTypeMission);
                            if (selectedItem == null)
                            {
                                selectedItem = DeplacementInitCreateData.ListTypeMission.First();
                            }
                            selectedItem.IsSelected = true;
                            AddMissionDetails.TYPE_MISSION = selectedItem.Code;
                            AddMissionDetails.OBJET_MISSION_NAME = selectedItem.Libelle;
                            DeplacementInitCreate = DeplacementInitCreateData;
                            // ToList makes a new list holding the same items. The IsSelected flags
                            // that SelectMissionCommand changes are therefore shared with
                            // DeplacementInitCreate.ListTypeMission.
                            TypeMissionsList = DeplacementInitCreate.ListTypeMission.ToList();
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.LogError(ex);
                    }
                    finally
                    {
                        AppsHelper.LoadingHide();
                        CanGetInitCreation = true;
                    }
                }, () => CanGetInitCreation);
            }
        }

        /// <summary>
        /// Takes the step as a string, as bindings pass it. Text that does not parse, or any number
        /// other than 1, 2 or 3, leaves the view unchanged.
        /// </summary>
        public ICommand ChangeStepCommand
        {
            get
            {
                return new Command<string>((step) =>
                {
                    try
                    {
                        CanChangeStep = false;
                        if (int.TryParse(step, out int idStep))
                        {
                            switch (idStep)
                            {
                                case 1:
                                    // SubView is switched before FormStep, so the new view is
                                    // already in place when the colour notifications fire.
                                    SubView = DepartView;
                                    FormStep = 1;
                                    break;
                                case 2:
                                    SubView = ParcoursView;
                                    FormStep = 2;
                                    break;
                                case 3:
                                    SubView = ConfirmationView;
                                    FormStep = 3;
                                    // Only entering the confirmation step calls
                                    // ValuesPropertyChanged on AddMissionDetails. The confirmation
                                    // view becomes SubView just before this call.
                                    AddMissionDetails.ValuesPropertyChanged();
                                    break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.LogError(ex);
                    }
                    finally { CanChangeStep = true; }
                }, _ => CanChangeStep);
            }
        }
        /// <summary>
        /// Advances the form by one step based on which view is shown. On the last step it submits
        /// the mission instead.
        /// </summary>
        public ICommand NextStepCommand
        {
            get
            {
                return new Command(async () =>
                {
                    try
                    {
                        CanNextStep = false;
                        // The choice uses the runtime type of SubView, so it works no matter how
                        // the view was reached, including steps picked directly through
                        // ChangeStepCommand.
                        if (SubView.GetType() == typeof(DepartView))
                        {
                            ChangeStepCommand.Execute("2");
                        }
                        else if (SubView.GetType() == typeof(ParcoursView))
                        {
                            ChangeStepCommand.Execute("3");

                        }
                        else if (SubView.GetType() == typeof(ConfirmationView))
                        {
                            SendRequestCommand.Execute(null);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.LogError(ex);
                    }
                    finally { CanNextStep = true; }
                }, () => CanNextStep);
            }
        }
        /// <summary>
        /// Submits the new mission. The user first picks a workflow step, and the label they choose
        /// decides the StepId sent to the server.
        /// </summary>
        public ICommand SendRequestCommand
        {
            get
            {
                return new Command(async () =>
                {
                    try
                    {
                        CanSendRequest = false;
                        // Both objects must exist, and an empty OBJET_MISSION stops the request
                        // with a message before any step is offered.
                        if (AddMissionDetails == null || DeplacementInitCreate == null)
                            return;
                        if (string.IsNullOrEmpty(AddMissionDetails.OBJET_MISSION))
                        {
                            AppsHelper.Snack("Merci de renseigner l'objet de la mission");
                            return;
                        }
                        List<string> allerIcons = new List<string>();
                        #region steps
                        foreach (var item in DeplacementInitCreate.ListSteps)
                        {
                            allerIcons.Add(item.Libelle);
                        }
                        // The action sheet lists the Libelle of every step from the init data. Its
                        // cancel button is labelled "Annuler", which is tested right below.
                        string actionSheet = await Application.Current.MainPage.DisplayActionSheet(
                           "",
                           "Annuler",
                           null,
                           allerIcons.ToArray()
                        );
                        // A dismissed sheet returns null or the cancel label. Either one ends the
                        // command before the loading indicator is shown, although finally still
                        // calls LoadingHide.
                        if (string.IsNullOrEmpty(actionSheet) || actionSheet == "Annuler")
                        {
                            return;
                        }
                        #endregion
                        AppsHelper.LoadingShow();
                        // Person and default site come from the init data, the mission fields from
                        // the form, and the trajets from TrajectsList converted with GetSaveModel,
                        // in list order.
                        var addDto = new DtoApiAddMissionRequest
                        {
                            PERSON_ID = DeplacementInitCreate.PersonId,
                            OBJET_MISSION = AddMissionDetails.OBJET_MISSION,
                            TYPE_MISSION = AddMissionDetails.TYPE_MISSION,
                            COMMENT_MISSION = AddMissionDetails.COMMENT_MISSION,
                            SITE_AFFECTATION = DeplacementInitCreate.DefaultSiteAffectation,
                            TRAJETS = TrajectsList.Select(x => x.GetSaveModel()).ToList()
                        };
                        // The chosen label is matched back to its step and the step's Code is
                        // parsed as an integer. SingleOrDefault throws if two steps share a label,
                        // and int.Parse throws if no step matches. The catch logs both cases.
                        var requestDto = new DtoApiAjouterMissonRequest
                        {
                            Profile = EnumProfile.EMPLOYE.ToString(),
                            StepId = int.Parse(DeplacementInitCreate?.ListSteps?.SingleOrDefault(x => x.Libelle == actionSheet)?.Code),
                            MissionDetails = addDto,
                        };
                        var response = await _service.PostCreateMission(requestDto);
                        // On a failure that still carries data, each server error is shown in its
                        // own alert, one after another. A failure with no data shows nothing.
                        if (!response.success && response.data != null)
                        {
                            foreach (var error in response.data.RESPONSE_ERRORS.EnsureNotNull())
                            {
                                await Application.Current.MainPage.DisplayAlert("", error.ERROR_MESSAGE, "OK", "FERMER");
                            }
                            return;
                        }
                        // After a successful creation the history cache is cleared, so the next
                        // GetHistoriqueCommand reloads a list that includes the new mission, and
                        // then the history page is opened.
                        if (response.success && response.data != null)
                        {
                            MissionsListData = null;
                            OpenHistoriquePageCommand.Execute(null);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.LogError(ex);
                    }
                    finally
                    {
                        AppsHelper.LoadingHide();
                        CanSendRequest = true;
                    }
                }, () => CanSendRequest);
            }
        }
        /// <summary>
        /// Pushes the mission list page with this instance as BindingContext, so the page shares
        /// the cached history and filter state.
        /// </summary>
        public ICommand OpenHistoriquePageCommand
        {
            get
            {
                return new Command(async () =>
                {
                    try
                    {
                        OpenHistoriquePage = false;
                        await Navigation.PushAsyncSingle(new MissionsPage { BindingContext = this });
                    }
                    catch (Exception ex)
                    {

                        Logger.LogError(ex);
                    }
                    finally
                    {
                        OpenHistoriquePage = true;
                    }
                }, () => OpenHistoriquePage);
            }
        }
        /// <summary>
        /// Opens the full map modally. It first needs the location permission and rebuilds the site
        /// list used for weather.
        /// </summary>
        public ICommand FullMapViewCommand
        {
            get
            {
                return new Command(async () =>
                {
                    try
                    {
                        CanFullMapView = false;
                        // The system is asked only while the cached flag is false. If permission
                        // is refused, the map is not opened.
                        if (!HasLocationPermission)
                        {
                            HasLocationPermission = await AppsHelper.CheckPermissions(Plugin.Permissions.Abstractions.Permission.LocationWhenInUse);
                            if (!HasLocationPermission)
                            {
                                return;
                            }
                        }
                        // Collects departure and destination names of all trajets without
                        // duplicates. Trajets A to B and B to C give the sites A, B and C. The
                        // list is cleared and refilled in place rather than replaced.
                        var sites = TrajectsList.SelectMany(x => new[] { x.SITE_DEPART_NAME, x.SITE_DESTINATION_NAME }).Distinct();
                        WeathersSiteList.Clear();
                        foreach (var site in sites)
                        {
                            WeathersSiteList.Add(new DtoApiMeteoResult { Libelle = site });
                        }
                        await Navigation.PushModalAsyncSingle(new MapPage { BindingContext = this });
                    }
                    catch (Exception ex)
                    {
                        Logger.LogError(ex);
                    }
                    finally
                    {
                        CanFullMapView = true;
                    }
                }, () => CanFullMapView);
            }
        }
        /// <summary>
        /// Marks the tapped type as the only selected one by comparing codes. It then copies its
        /// code and label into the form. TypeMissionsList must already be loaded by
        /// GetInitCreationCommand.
        /// </summary>
        public ICommand SelectMissionCommand
        {
            get
            {
                return new Command<KeyValue>((model) =>
                {
                    try
                    {
                        CanSelectMission = false;
                        foreach (var item in TypeMissionsList)
                        {
                            item.IsSelected = item.Code == model.Code;
                        }
                        AddMissionDetails.TYPE_MISSION = model.Code;
                        AddMissionDetails.OBJET_MISSION_NAME = model.Libelle;
                    }
                    catch (Exception ex)
                    {

                        Logger.LogError(ex);
                    }
                    finally
                    {
                        CanSelectMission = true;
                    }
                }, _ => CanSelectMission);
            }
        }
        /// <summary>
        /// Works as an accordion. The tapped trajet toggles and every other trajet is collapsed.
        /// Tapping an open trajet closes it, leaving all of them closed.
        /// </summary>
        public ICommand SelectTrajectCommand
        {
            get
            {
                return new Command<TrajetItem>((model) =>
                {
                    try
                    {
                        CanSelectTraject = false;
                        if (TrajectsList == null)
                            return;

                        foreach (TrajetItem item in TrajectsList)
                        {
                            if (item.InstanceId == model.InstanceId)
                            {
                                item.IsCollapsed = !item.IsCollapsed;
                            }
                            else
                            {
                                item.IsCollapsed = false;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.LogError(ex);
                    }
                    finally
                    {
                        CanSelectTraject = true;
                    }
                }, _ => CanSelectTraject);
            }
        }
        /// <summary>
        /// Opens the trajet form for a new create-side trajet. It needs DeplacementInitCreateData,
        /// which GetInitCreationCommand loads.
        /// </summary>
        public ICommand OpenAddTrajectViewCommand
        {
            get
            {
                return new Command(async () =>
                {
                    try
                    {
                        CanOpenAddTraject = false;
                        // GroupBy keeps one departure site per SiteDepartId, taking its label and
                        // GPS from the first row of the group. Rows with SiteDepartId 1, 1 and 2
                        // give two sites. Each trajet gets a fresh Guid as InstanceId, which the
                        // select, edit and delete commands use to find it.
                        var trajet = new AjouterTrajetPage(new DtoAddTraject
                        {
                            InstanceId = Guid.NewGuid().ToString(),
                            DepartureTrajectSitesList = DeplacementInitCreateData.ListSitesDistances
                                .GroupBy(g => g.SiteDepartId)
                                .Select(x => new ListSites
                                {
                                    SiteId = x.First().SiteDepartId,
                                    SiteLibelle = x.First().SiteDepartLibelle,
                                    SiteGPS = x.First().GPSDepart
                                })
                                .Distinct()
                                .ToList(),
                            ArrivalTrajectSitesList = new List<ListSites>(),
                            HebergementTrajectList = DeplacementInitCreateData.ListTypePecHebergement.ToList(),
                            RestarantTrajectList = DeplacementInitCreateData.ListTypePecRestarant.ToList(),
                            TransportTrajectList = DeplacementInitCreateData.ListTypePecTransport.ToList(),
                        })
                        {
                            BindingContext = this,
                            Title = "Ajouter un trajet"
                        };
                        // Each new page gets its own handler. When the page reports its values,
                        // they go to AddTrajectCommand, which adds the trajet and its pins.
                        trajet.ParamsAcquired += (s, args) =>
                        {
                            AddTrajectCommand.Execute(args);
                        };
                        await Navigation.PushAsyncSingle(trajet);
                    }
                    catch (Exception ex)
                    {

                        Logger.LogError(ex);
                    }
                    finally
                    {
                        CanOpenAddTraject = true;
                    }
                }, () => CanOpenAddTraject);
            }
        }

        /// <summary>
        /// Opens the trajet form prefilled from an existing create-side trajet.
        /// </summary>
        public ICommand OpenEditTrajectCommand
        {
            get
            {
                return new Command<TrajetItem>(async (model) =>
                {
                    try
                    {
                        CanOpenEditTraject = false;
                        if (model == null)
                            return;
                        // Dates stored by this class use the "T" form. Strings without a "T" are
                        // read in the month-first form. If parsing fails, the date stays at
                        // default(DateTime).
                        DateTime datedepart = default(DateTime);
                        if (model.DATE_HEURE_DEPART.Contains("T"))
                            DateTime.TryParseExact(
                                model.DATE_HEURE_DEPART,
                                "yyyy-MM-ddTHH:mm:ss",
                                CultureInfo.InvariantCulture,
                                DateTimeStyles.None,
                                out datedepart
                                );
                        else
                            DateTime.TryParseExact(
                                model.DATE_HEURE_DEPART,
                                "MM/dd/yyyy HH:mm:ss",
                                CultureInfo.InvariantCulture,
                                DateTimeStyles.None,
                                out datedepart
                                );
                        DateTime datearrive = default(DateTime);
                        if (model.DATE_HEURE_ARRIVE.Contains("T"))
                            DateTime.TryParseExact(
                                model.DATE_HEURE_ARRIVE,
                                "yyyy-MM-ddTHH:mm:ss",
                                CultureInfo.InvariantCulture,
                                DateTimeStyles.None,
                                out datearrive
                                );
                        else
                            DateTime.TryParseExact(
                                model.DATE_HEURE_ARRIVE,
                                "MM/dd/yyyy HH:mm:ss",
                                CultureInfo.InvariantCulture,
                                DateTimeStyles.None,
                                out datearrive
                                );

                        // The prefilled sites carry only id and label, not SiteGPS. Order keeps
                        // the trajet's position. IsDetailMode becomes true when
                        // ORDRE_MISSION_PK_ID holds a value, which sends the edit to
                        // TrajectsDetailList instead of TrajectsList.
                        var trajet = new AjouterTrajetPage(new DtoAddTraject
                        {
                            InstanceId = model.InstanceId.ToString(),
                            Order = model.ORDRE_TRAJET,
                            DepartureTrajectSitesList = DeplacementInitCreateData.ListSitesDistances
                                .GroupBy(g => g.SiteDepartId)
                                .Select(x => new ListSites
                                {
                                    SiteId = x.First().SiteDepartId,
                                    SiteLibelle = x.First().SiteDepartLibelle,
                                    SiteGPS = x.First().GPSDepart
                                })
                                .Distinct()
                                .ToList(),
                            ArrivalTrajectSitesList = new List<ListSites>(),
                            HebergementTrajectList = DeplacementInitCreateData.ListTypePecHebergement,
                            RestarantTrajectList = DeplacementInitCreateData.ListTypePecRestarant,
                            TransportTrajectList = DeplacementInitCreateData.ListTypePecTransport,
                            SelectedTrajectDepartureSite = new ListSites { SiteId = model.SITE_DEPART, SiteLibelle = model.SITE_DEPART_NAME },
                            SelectedTrajectDepartureDate = datedepart,
                            SelectedTrajectArrivalSite = new ListSites { SiteId = model.SITE_DESTINATION, SiteLibelle = model.SITE_DESTINATION_NAME },
                            SelectedTrajectArrivalDate = datearrive,
                            SelectedTrajectHebergement = new KeyValue { Code = model.MODE_HEBERGEMENT, Libelle = model.MODE_HEBERGEMENT_NAME },
                            SelectedTrajectRestarant = new KeyValue { Code = model.MODE_RESTAURATION, Libelle = model.MODE_RESTAURATION_NAME },
                            SelectedTrajectTransport = new KeyValue { Code = model.MODE_TRANSPORT, Libelle = model.MODE_TRANSPORT_NAME },
                            AddedTrajectComment = model.COMMENT_TRAJET,
                            IsEditMode = true,
                            IsDetailMode = !model.ORDRE_MISSION_PK_ID.Equals(null)
                        })
                        {
                            BindingContext = this,
                            Title = "Modifier un trajet"
                        };
                        // The edited values come back through ParamsAcquired and are applied by
                        // EditTrajectCommand, which finds the trajet again by InstanceId.
                        trajet.ParamsAcquired += (s, args) =>
                        {
                            EditTrajectCommand.Execute(args);
                        };
                        await Navigation.PushAsyncSingle(trajet);
                    }
                    catch (Exception ex)
                    {

                        Logger.LogError(ex);
                    }
                    finally
                    {
                        CanOpenEditTraject = true;
                    }
                }, _ => CanOpenEditTraject);
            }
        }
        /// <summary>
        /// Turns the values returned by the trajet page into a TrajetItem. Detail-mode trajets go
        /// into TrajectsDetailList. Create-side trajets go into TrajectsList and also get numbered
        /// pins on both maps.
        /// </summary>
        public ICommand AddTrajectCommand
        {
            get
            {
                return new Command<DtoAddTraject>((model) =>
                {
                    try
                    {
                        CanAddTraject = false;

                        // Dates are written in the "T" format so the edit commands take their
                        // first parse branch. ORDRE_TRAJET is the list count before the add, so
                        // the first trajet gets 0 and the third gets 2. SiteGPS is split on
                        // commas, with the first part as longitude and the last as latitude,
                        // parsed with the invariant culture. For example, "10.5,20.25" gives
                        // Longitude 10.5 and Latitude 20.25.
                        TrajetItem traject = new TrajetItem
                        {
                            InstanceId = model.InstanceId,
                            IsNewItem = true,
                            SITE_DEPART = model.SelectedTrajectDepartureSite.SiteId,
                            SITE_DEPART_NAME = model.SelectedTrajectDepartureSite.SiteLibelle,
                            DATE_HEURE_DEPART = model.SelectedTrajectDepartureDate.ToString("yyyy-MM-ddTHH:mm:ss"),
                            SITE_DESTINATION = model.SelectedTrajectArrivalSite.SiteId,
                            SITE_DESTINATION_NAME = model.SelectedTrajectArrivalSite.SiteLibelle,
                            DATE_HEURE_ARRIVE = model.SelectedTrajectArrivalDate.ToString("yyyy-MM-ddTHH:mm:ss"),
                            MODE_HEBERGEMENT = model.SelectedTrajectHebergement.Code,
                            MODE_HEBERGEMENT_NAME = model.SelectedTrajectHebergement.Libelle,
                            MODE_RESTAURATION = model.SelectedTrajectRestarant.Code,
                            MODE_RESTAURATION_NAME = model.SelectedTrajectRestarant.Libelle,
                            MODE_TRANSPORT = model.SelectedTrajectTransport.Code,
                            MODE_TRANSPORT_NAME = model.SelectedTrajectTransport.Libelle,
                            COMMENT_TRAJET = model.AddedTrajectComment,
                            ORDRE_TRAJET = model.IsDetailMode ? TrajectsDetailList.Count() : TrajectsList.Count(),
                            SiteDepartGps = new LatLongItem
                            {
                                Latitude = double.Parse(model.SelectedTrajectDepartureSite.SiteGPS.Split(',').LastOrDefault(), CultureInfo.InvariantCulture),
                                Longitude = double.Parse(model.SelectedTrajectDepartureSite.SiteGPS.Split(',').FirstOrDefault(), CultureInfo.InvariantCulture)
                            },
                            SiteArriveGps = new LatLongItem
                            {
                                Latitude = double.Parse(model.SelectedTrajectArrivalSite.SiteGPS.Split(',').LastOrDefault(), CultureInfo.InvariantCulture),
                                Longitude = double.Parse(model.SelectedTrajectArrivalSite.SiteGPS.Split(',').FirstOrDefault(), CultureInfo.InvariantCulture)
                            }
                        };
                        // Detail-mode trajets get no pins. Only the create-side maps show trajets.
                        if (model.IsDetailMode)
                        {
                            TrajectsDetailList.Add(traject);
                        }
                        else
                        {
                            TrajectsList.Add(traject);
                            // Tags number the pins in travel order from the count after the add.
                            // The first trajet gets 1 and 2, and the second gets 3 and 4. This is
                            // the same as ORDRE_TRAJET*2+1 and ORDRE_TRAJET*2+2, which
                            // DeleteTrajectCommand uses to find them.
                            var orderPinDepart = TrajectsList.Count() * 2 - 1;
                            var orderPinArrive = orderPinDepart + 1;
                            var pinDepart = new Pin
                            {
                                Tag = orderPinDepart,
                                Type = PinType.Place,
                                Label = traject.SITE_DEPART_NAME,
                                Address = string.Empty,
                                Position = new Position(traject.SiteDepartGps.Latitude, traject.SiteDepartGps.Longitude),
                                Icon = BitmapDescriptorFactory.FromView(new OrderPinView(orderPinDepart.ToString()))
                            };
                            var pinArrive = new Pin
                            {
                                Tag = orderPinArrive,
                                Type = PinType.Place,
                                Label = traject.SITE_DESTINATION_NAME,
                                Address = string.Empty,
                                Position = new Position(traject.SiteArriveGps.Latitude, traject.SiteArriveGps.Longitude),
                                Icon = BitmapDescriptorFactory.FromView(new OrderPinView(orderPinArrive.ToString()))
                            };
                            MapView.Pins.Add(pinDepart);
                            MapView.Pins.Add(pinArrive);

                            // FullMapView gets its own Pin instances with the same type, label,
                            // address, position and icon, but no Tag. They are added in the same
                            // order as on MapView, which keeps the two pin collections
                            // index-aligned.
                            var pinFullDepart = 
                            new Pin { Type = pinDepart.Type, Label = pinDepart.Label, Address = pinDepart.Address, Position = pinDepart.Position, Icon = pinDepart.Icon };
                            var pinFullArrive =
                            new Pin { Type = pinArrive.Type, Label = pinArrive.Label, Address = pinArrive.Address, Position = pinArrive.Position, Icon = pinArrive.Icon };
                            FullMapView.Pins.Add(pinFullDepart);
                            FullMapView.Pins.Add(pinFullArrive);
                        }
                        // The submitted model becomes SelectedAddesTraject, and DismissPageCommand
                        // then runs, after the trajet is already in its list.
                        SelectedAddesTraject = model;
                        DismissPageCommand.Execute(null);
                    }
                    catch (Exception ex)
                    {
                        Logger.LogError(ex);
                    }
                    finally
                    {
                        CanAddTraject = true;
                    }
                }, _ => CanAddTraject);
            }
        }
        /// <summary>
        /// Removes a create-side trajet and its pins after confirmation. Only local state changes,
        /// because the mission has not been posted yet.
        /// </summary>
        public ICommand DeleteTrajectCommand
        {
            get
            {
                return new Command<TrajetItem>(async (traject) =>
                {
                    try
                    {
                        CanDeleteTraject = false;
                        if (traject == null)
                            return;

                        // The popup only collects the answer. The handler below runs when the user
                        // confirms, after this command's finally has already reset the flag.
                        ConfirmationPopUp popUp = new ConfirmationPopUp("", "Etes - vous sur de vouloir supprimer cet trajet ?", "ANNULER", "SUPPRIMER", AppsHelper.LookupColor("Red"), "\uF00D");
                        popUp.OnEventAcquired += (s, args) =>
                        {
                            if (args.validate)
                            {
                                // The loop walks TrajectsList itself through Select. The break
                                // right after RemoveAt is required, because resuming enumeration
                                // of a changed ObservableCollection throws.
                                foreach (var (value, index) in TrajectsList.Select((value, index) => (value, index)))
                                {
                                    if (value.InstanceId == traject.InstanceId)
                                    {
                                        TrajectsList.RemoveAt(index);
                                        var positionDepart = new Position(traject.SiteDepartGps.Latitude, traject.SiteDepartGps.Longitude);
                                        var positionArrive = new Position(traject.SiteArriveGps.Latitude, traject.SiteArriveGps.Longitude);
                                        // A pin must match both the trajet's position and the tag
                                        // derived from its ORDRE_TRAJET. A trajet with
                                        // ORDRE_TRAJET 1 looks for tags 3 and 4.
                                        var pinDepart = MapView.Pins.FirstOrDefault(x => x.Position == positionDepart && (int)x.Tag == traject.ORDRE_TRAJET * 2 + 1);
                                        var pinArrive = MapView.Pins.FirstOrDefault(x => x.Position == positionArrive && (int)x.Tag == traject.ORDRE_TRAJET * 2 + 2);
                                        if (pinDepart != null)
                                        {
                                            // FullMapView pins carry no Tag, so their index is
                                            // taken from MapView.Pins. It must be read before the
                                            // MapView pin is removed, while the two collections
                                            // still line up.
                                            FullMapView.Pins.RemoveAt(MapView.Pins.IndexOf(pinDepart));
                                            MapView.Pins.Remove(pinDepart);
                                        }
                                        if (pinArrive != null)
                                        {
                                            FullMapView.Pins.RemoveAt(MapView.Pins.IndexOf(pinArrive));
                                            MapView.Pins.Remove(pinArrive);
                                        }
                                        break;
                                    }
                                }
                            }
                        };
                        await PopupNavigation.Instance.PushPopupAsyncSingle(popUp);
                    }
                    catch (Exception ex)
                    {
                        Logger.LogError(ex);
                    }
                    finally
                    {
                        CanDeleteTraject = true;
                    }
                }, _ => CanDeleteTraject);
            }
        }
        /// <summary>
        /// Applies values from the trajet form to an existing trajet, found by InstanceId. The old
        /// TrajetItem is replaced by a new one rather than changed in place.
        /// </summary>
        public ICommand EditTrajectCommand
        {
            get
            {
                return new Command<DtoAddTraject>(async (Model) =>
                {
                    try
                    {
                        CanEditTraject = false;
                        // The item is rebuilt from the model, keeping Order as ORDRE_TRAJET. GPS
                        // is parsed the same way as in AddTrajectCommand, so the model's sites
                        // need SiteGPS in "longitude,latitude" form.
                        TrajetItem traject = new TrajetItem
                        {
                            InstanceId = Model.InstanceId,
                            ORDRE_TRAJET = Model.Order,
                            SITE_DEPART = Model.SelectedTrajectDepartureSite.SiteId,
                            SITE_DEPART_NAME = Model.SelectedTrajectDepartureSite.SiteLibelle,
                            DATE_HEURE_DEPART = Model.SelectedTrajectDepartureDate.ToString("yyyy-MM-ddTHH:mm:ss"),
                            SITE_DESTINATION = Model.SelectedTrajectArrivalSite.SiteId,
                            SITE_DESTINATION_NAME = Model.SelectedTrajectArrivalSite.SiteLibelle,
                            DATE_HEURE_ARRIVE = Model.SelectedTrajectArrivalDate.ToString("yyyy-MM-ddTHH:mm:ss"),
                            MODE_HEBERGEMENT = Model.SelectedTrajectHebergement.Code,
                            MODE_HEBERGEMENT_NAME = Model.SelectedTrajectHebergement.Libelle,
                            MODE_RESTAURATION = Model.SelectedTrajectRestarant.Code,
                            MODE_RESTAURATION_NAME = Model.SelectedTrajectRestarant.Libelle,
                            MODE_TRANSPORT = Model.SelectedTrajectTransport.Code,
                            MODE_TRANSPORT_NAME = Model.SelectedTrajectTransport.Libelle,
                            COMMENT_TRAJET = Model.AddedTrajectComment,
                            SiteDepartGps = new LatLongItem
                            {
                                Latitude = double.Parse(Model.SelectedTrajectDepartureSite.SiteGPS.Split(',').LastOrDefault(), CultureInfo.InvariantCulture),
                                Longitude = double.Parse(Model.SelectedTrajectDepartureSite.SiteGPS.Split(',').FirstOrDefault(), CultureInfo.InvariantCulture)
                            },
                            SiteArriveGps = new LatLongItem
                            {
                                Latitude = double.Parse(Model.SelectedTrajectArrivalSite.SiteGPS.Split(',').LastOrDefault(), CultureInfo.InvariantCulture),
                                Longitude = double.Parse(Model.SelectedTrajectArrivalSite.SiteGPS.Split(',').FirstOrDefault(), CultureInfo.InvariantCulture)
                            }
                        };
                        // Detail-mode trajets are swapped in TrajectsDetailList by index. The
                        // indexer assignment raises a replace notification for the bound list.
                        if (Model.IsDetailMode)
                        {
                            foreach (var (value, index) in TrajectsDetailList.Select((value, index) => (value, index)))
                            {
                                if (value.InstanceId == traject.InstanceId)
                                {
                                    TrajectsDetailList[index] = traject;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            foreach (var (value, index) in TrajectsList.Select((value, index) => (value, index)))
                            {
                                if (value.InstanceId == traject.InstanceId)
                                {
                                    TrajectsList[index] = traject;
                                    // Pin tags come from the trajet's position in the list. Index
                                    // 0 gives 1 and 2, and index 2 gives 5 and 6. Only the tag is
                                    // used to find the pins, so a changed site still finds its old
                                    // pins.
                                    var orderPinDepart = (index + 1) * 2 - 1;
                                    var orderPinArrive = orderPinDepart + 1;
                                    var pinDepart = MapView.Pins.FirstOrDefault(x => (int)x.Tag == orderPinDepart);
                                    var pinArrive = MapView.Pins.FirstOrDefault(x => (int)x.Tag == orderPinArrive);
                                    if (pinDepart != null)
                                    {
                                        // Separate but identical pins are built for the two maps.
                                        // Unlike the pins added by AddTrajectCommand, the
                                        // FullMapView copies here also carry the Tag.
                                        var newPinDepart = new Pin
                                        {
                                            Tag = orderPinDepart,
                                            Type = PinType.Place,
                                            Label = traject.SITE_DEPART_NAME,
                                            Address = string.Empty,
                                            Position = new Position(traject.SiteDepartGps.Latitude, traject.SiteDepartGps.Longitude),
                                            Icon = BitmapDescriptorFactory.FromView(new OrderPinView(orderPinDepart.ToString()))
                                        };
                                        var newPinFullDepart = new Pin
                                        {
                                            Tag = orderPinDepart,
                                            Type = PinType.Place,
                                            Label = traject.SITE_DEPART_NAME,
                                            Address = string.Empty,
                                            Position = new Position(traject.SiteDepartGps.Latitude, traject.SiteDepartGps.Longitude),
                                            Icon = BitmapDescriptorFactory.FromView(new OrderPinView(orderPinDepart.ToString()))
                                        };
                                        // The index found in MapView.Pins is used for both maps.
                                        // This relies on the pin collections having stayed
                                        // aligned.
                                        var indexPin = MapView.Pins.IndexOf(pinDepart);
                                        MapView.Pins[indexPin] = newPinDepart;
                                        FullMapView.Pins[indexPin] = newPinFullDepart;
                                    }
                                    if (pinArrive != null)
                                    {
                                        var newPinArrive = new Pin
                                        {
                                            Tag = orderPinArrive,
                                            Type = PinType.Place,
                                            Label = traject.SITE_DESTINATION_NAME,
                                            Address = string.Empty,
                                            Position = new Position(traject.SiteArriveGps.Latitude, traject.SiteArriveGps.Longitude),
                                            Icon = BitmapDescriptorFactory.FromView(new OrderPinView(orderPinArrive.ToString()))
                                        };
                                        var newPinFullArrive = new Pin
                                        {
                                            Tag = orderPinArrive,
                                            Type = PinType.Place,
                                            Label = traject.SITE_DESTINATION_NAME,
                                            Address = string.Empty,
                                            Position = new Position(traject.SiteArriveGps.Latitude, traject.SiteArriveGps.Longitude),
                                            Icon = BitmapDescriptorFactory.FromView(new OrderPinView(orderPinArrive.ToString()))
                                        };
                                        var indexPin = MapView.Pins.IndexOf(pinArrive);
                                        MapView.Pins[indexPin] = newPinArrive;
                                        FullMapView.Pins[indexPin] = newPinFullArrive;
                                    }
                                    break;
                                }
                            }
                        }
                        DismissPageCommand.Execute(null);
                    }
                    catch (Exception ex)
                    {
                        Logger.LogError(ex);
                    }
                    finally
                    {
                        CanEditTraject = true;
                    }
                }, _ => CanDeleteTraject);
            }
        }


        // Les missions collaborateur
        public ICommand GetHistoriqueCommand
        {
            get
            {
                // Loads the mission history once and caches it in MissionsListData. The parameter
                // then picks the approver or non-approver subset for MissionsList.
                return new Command<bool>(async (isApprobateur) =>
                {
                    try
                    {
                        CanGetHistorique = false;
                        // The backing field is cleared rather than SearchText, so no search runs
                        // and no change notification is raised.
                        searchText = string.Empty;
                        if (MissionsListData == null)
                        {
                            AppsHelper.LoadingShow();
                            RESTServiceResponse<IEnumerable<DtoApiDeplacementListe>> response = null;
                            // Manager mode asks a different endpoint. Both return the same list
                            // type.
                            if (IsManagerMode)
                            {
                                response = await _service.GetHistoriqueManager();
                            }
                            else
                            {
                                response = await _service.GetHistoriqueCollaborateurs();
                            }
                            // On failure IsBusy is set to true and MissionsList becomes an empty
                            // list. IsBusy is true whenever the shown list has been emptied this
                            // way.
                            if (!response.success)
                            {
                                AppsHelper.Snack(response.message);
                                IsBusy = true;
                                MissionsList = new List<DtoApiDeplacementListe>();
                            }
                            if (response.success && response.data != null)
                            {
                                // Newest first by TrId. Ids 3, 7 and 5 are shown as 7, 5, 3. Each
                                // mission whose status label has an entry in CodeStatutsColor gets
                                // that colour as background.
                                MissionsListData = response.data.OrderByDescending(x => x.TrId).ToList();
                                foreach (DtoApiDeplacementListe x in MissionsListData)
                                {
                                    if (x?.LibelleStatut != null && CodeStatutsColor.TryGetValue(x.LibelleStatut, out string color))
                                    {
                                        x.EtatBackground = color;
                                    }
                                }

                                IsBusy = false;
                                CanLoadMore = false;
                            }
                        }
                        // IsApprobateur has three states. Only true counts as approver, and null
                        // or false counts as non-approver. A null cache leaves MissionsList null.
                        if (isApprobateur)
                            MissionsList = MissionsListData?.Where(x => x.IsApprobateur == true).ToList();

                        else
                            MissionsList = MissionsListData?.Where(x => x.IsApprobateur == null || x.IsApprobateur == false).ToList();
                    }
                    catch (Exception ex)
                    {
                        // Any exception leaves an empty list and IsBusy true, the same state as a
                        // failed response.
                        IsBusy = true;
                        MissionsList = new List<DtoApiDeplacementListe>();
                        Logger.LogError(ex);
                    }
                    finally
                    {
                        AppsHelper.LoadingHide();
                        CanGetHistorique = true;
                    }
                }, _ => CanGetHistorique);
            }
        }
        // cherche
        public ICommand ChercheCommand
        {
            get
            {
                // Free-text search run on each SearchText change. It searches the full cached
                // MissionsListData, not the current MissionsList, so it needs the history to be
                // loaded.
                return new Command<string>(async (key) =>
                {
                    try
                    {
                        CanCherche = false;
                        key = key.ToLower();
                        // The key is lowercased and compared against lowercased fields. The two
                        // date strings are compared without lowercasing. An empty key matches
                        // every mission, because any string contains "".
                        var result = MissionsListData.Where(his =>
                                    his.TrId.ToString().ToLower().Contains(key) ||
                                    (his.ServiceName ?? "").ToLower().Contains(key) ||
                                    (his.TypeMission ?? "").ToLower().Contains(key) ||
                                    (his.DateDebutString ?? "").Contains(key) ||
                                    (his.DateFinString ?? "").Contains(key) ||
                                    (his.ObjetMission ?? "").ToLower().Contains(key) ||
                                    (his.Parcours ?? "").ToLower().Contains(key) ||
                                    (his.Rembourssement ?? "").ToLower().Contains(key) ||
                                    (his.LibelleStatut ?? "").ToLower().Contains(key)
                        ).ToList();
                        // IsBusy ends true exactly when the result is empty. The bound list is
                        // always replaced with a new List, so the binding sees a new reference.
                        IsBusy = result.Any() ? false : true;
                        MissionsList = result.Any() ? new List<DtoApiDeplacementListe>(result) : new List<DtoApiDeplacementListe>();
                    }
                    catch (Exception ex)
                    {
                        Logger.LogError(ex);
                    }
                    finally
                    {
                        CanCherche = true;
                    }
                }, _ => CanCherche);
            }
        }
        // nouvelle mission
        public ICommand NouvelleMissionCommand
        {
            get
            {
                // The new-mission page is pushed without setting its BindingContext here.
                return new Command(async () =>
                {
                    try
                    {
                        CanNouvelleMission = false;
                        await Navigation.PushAsyncSingle(new NouvelleDeplacementPage());
                    }
                    catch (Exception ex)
                    {

                        Logger.LogError(ex);
                    }
                    finally
                    {
                        CanNouvelleMission = true;
                    }
                }, () => CanNouvelleMission);
            }
        }
        // filtre
        public ICommand OpenFilterPageCommand
        {
            get
            {
                // Shows the filter popup. Its options are gathered from MissionsList, which must
                // not be null.
                return new Command(async () =>
                {
                    try
                    {
                        CanOpenFilterPage = false;
                        if (MissionsList == null)
                            return;
                        // The popup and its handler are created only once. Later openings reuse
                        // both, keeping the options and the user's choices from the first build.
                        if (FiltresMissionsPopup == null)
                        {
                            var statusFilter = new List<string>(); var collabFilter = new List<string>(); var parcoursFilter = new List<string>();
                            var typeMission = new Dictionary<string, bool>();

                            // Collects each status label once, in the order the statuses first
                            // appear.
                            foreach (DtoApiDeplacementListe x in MissionsList)
                            {
                                if (!statusFilter.Contains(x.LibelleStatut))
                                    statusFilter.Add(x.LibelleStatut);
                            }
                            collabFilter = MissionsList.SelectMany(a => a.GetFusion()).Distinct().ToList();
                           
                            // Every distinct mission type starts unchecked. Dictionary.Add throws
                            // on a null type, and the catch logs it.
                            foreach (var type in MissionsList?.Select(x=> x.TypeMission).Distinct())
                            {
                                typeMission.Add(type, false);
                            }
                            FiltresMissionsPopup = new FiltresMissionsPopup(statusFilter, collabFilter, typeMission);
                            // Subscribed only once, because this block runs only when the popup is
                            // first built. Each applied filter goes to FilterCommand.
                            FiltresMissionsPopup.ParamsFilteredAcquired += (object sender, DtoFiltresMission e) =>
                            {
                                FilterCommand.Execute(e);
                            };
                        }
                        await PopupNavigation.Instance.PushPopupAsyncSingle(FiltresMissionsPopup);
                    }
                    catch (Exception ex)
                    {

                        Logger.LogError(ex);
                    }
                    finally
                    {
                        CanOpenFilterPage = true;
                    }
                }, () => CanOpenFilterPage);
            }
        }
        // resultat de filtre
        public ICommand FilterCommand
        {
            get
            {
                // Applies the popup's choices to the full cached MissionsListData. The type filter
                // runs first, then the search key.
                return new Command<DtoFiltresMission>((filterMissions) =>
                {
                    try
                    {
                        CanFilter = false;
                        var key = filterMissions.SearchKey?.ToLower();
                        List<DtoApiDeplacementListe> result = new List<DtoApiDeplacementListe>();
                        // Types act as a filter only if at least one is checked. With {T1: true,
                        // T2: false}, only T1 missions remain. A mission whose type is missing
                        // from the dictionary is dropped. With nothing checked, every mission
                        // passes.
                        if (filterMissions.TypeMission.ContainsValue(true))
                        {
                            foreach (DtoApiDeplacementListe item in MissionsListData)
                            {
                                if (filterMissions.TypeMission.TryGetValue(item.TypeMission, out bool selected))
                                {
                                    if (selected)
                                        result.Add(item);
                                }
                            }
                        }
                        else
                        {
                            // This points to the cache itself, not a copy. The Where below and the
                            // new List at the end both build new lists, so the cache is never
                            // changed.
                            result = MissionsListData;
                        }

                        // The same fields and case rules as ChercheCommand. A null or empty key
                        // skips this step.
                        if (!string.IsNullOrEmpty(key))
                        {
                            result = result.Where(his =>
                                    his.TrId.ToString().ToLower().Contains(key) ||
                                    (his.ServiceName ?? "").ToLower().Contains(key) ||
                                    (his.TypeMission ?? "").ToLower().Contains(key) ||
                                    (his.DateDebutString ?? "").Contains(key) ||
                                    (his.DateFinString ?? "").Contains(key) ||
                                    (his.ObjetMission ?? "").ToLower().Contains(key) ||
                                    (his.Parcours ?? "").ToLower().Contains(key) ||
                                    (his.Rembourssement ?? "").ToLower().Contains(key) ||
                                    (his.LibelleStatut ?? "").ToLower().Contains(key)
                        ).ToList();
                        }
                        // IsBusy becomes true only for an empty result, matching ChercheCommand.
                        IsBusy = result.Any() ? false : true;
                        MissionsList = result.Any() ? new List<DtoApiDeplacementListe>(result) : new List<DtoApiDeplacementListe>();
                    }
                    catch (Exception ex)
                    {
                        Logger.LogError(ex);
                    }
                    finally
                    {
                        CanFilter = true;
                    }
                }, _ => CanFilter);
            }
        }

        public ICommand OpenHistoriqueDetailCommand
        {
            get
            {
                // The tuple carries the mission, whether this is a reload from within the detail
                // flow (fromHistorique), and whether the navigation bar should be recoloured
                // (withNav). EditRequestCommand and AddDetailFileCommand reload with
                // (SelectedMission, true, false).
                return new Command<(DtoApiDeplacementListe model, bool fromHistorique, bool withNav)>(async (model) =>
                {
                    try
                    {
                        CanOpenHistoriqueDetail = false;
                        SelectedMission = model.model;
                        // Returns early only when details are already loaded and no mission was
                        // passed. A null mission with nothing loaded still goes on and requests
                        // with a null TrId.
                        if (DeplacementDetailsData != null && SelectedMission == null)
                            return;

                        AppsHelper.LoadingShow();
                        RESTServiceResponse<DtoApiWsDeplacementDetails> response = null;
                        DtoApiDetailRequest request = new DtoApiDetailRequest
                        {
                            TrId = SelectedMission?.TrId,
                            Profile = !IsManagerMode ? EnumProfile.EMPLOYE.ToString() : EnumProfile.MANAGER.ToString(),
                        };
                        response = await _service.GetHistoriqueDetail(request);
                        // On failure the server message is shown and an empty details object is
                        // bound. The navigation below is skipped further down.
                        if (!response.success)
                        {
                            AppsHelper.Snack(response.message);
                            DeplacementDetails = new DtoApiWsDeplacementDetails();
                        }
                        if (response.success && response.data != null)
                        {
                            DeplacementDetailsData = response.data;
                            // The status colour is looked up by WF_STATUS_NAME in
                            // CodeStatutsColor, the same way the history list colours statuses.
                            if (CodeStatutsColor.TryGetValue(DeplacementDetailsData.DetailsMission?.WF_STATUS_NAME, out string color))
                            {
                                DeplacementDetailsData.DetailsMission.EtatBackground = color;
                            }
                            // Server trajets get TRAJET_ID as InstanceId, so the select, edit and
                            // delete commands can match them the same way as new trajets, which
                            // use a Guid.
                            foreach (var x in DeplacementDetailsData.DetailsMission.TRAJET.EnsureNotNull())
                            {
                                x.SelectedMode = 0;
                                x.InstanceId = x.TRAJET_ID.ToString();
                            };
                            // Server groups are shifted to start at 2, because the synthetic first
                            // entry takes Order 1. Groups 0 and 1 become orders 2 and 3, after the
                            // inserted "Nouvelle Demande" entry.
                            foreach (var item in DeplacementDetailsData.ListeWorkflowHistorique.EnsureNotNull())
                            {
                                item.Order = item.ORDRE_GROUPE + 1;
                            }
                            DeplacementDetailsData.ListeWorkflowHistorique?.Insert(0, new DtoApiWsWorkflowDeplacement
                            {
                                NOM_GROUPE = "Nouvelle Demande",
                                IsActive = true,
                                Order = 1,
                                IsHasSeparator = false,
                            });
                            DeplacementDetails = DeplacementDetailsData;
                            // OrderBy is stable, so entries with equal Order keep their original
                            // list order.
                            WorkflowDetailList = DeplacementDetails.ListeWorkflowHistorique.OrderBy(x => x.Order).ToList();
                            // The detail trajets and attachments are copied into new observable
                            // collections. Local changes therefore do not alter the lists inside
                            // DeplacementDetails.
                            TrajectsDetailList = new ObservableCollection<TrajetItem>(DeplacementDetails.DetailsMission.TRAJET.EnsureNotNull());
                            AttachedFilesList = new ObservableCollection<DtoWsTransactionAttachementDocumentApi>(DeplacementDetails.AttachedFiles);
                            // An empty step list is replaced with null. A missing list makes the
                            // comparison false, so it stays null.
                            if (DeplacementDetails?.ListSteps?.Count() < 1)
                            {
                                DeplacementDetails.ListSteps = null;
                            }
                            // Setting these through the properties copies the values back into
                            // DetailsMission through their setters. Later edits in the form are
                            // mirrored there as well.
                            DetailObjectMission = DeplacementDetails.DetailsMission.OBJET_MISSION;
                            DetailCommentMission = DeplacementDetails.DetailsMission.COMMENT_MISSION;
                            // The edit data is loaded once; the type of each mission opened later is taken from it here.
                            if (DeplacementInitEdit?.ListTypeMission != null)
                                DetailTypeMission = DeplacementInitEdit.ListTypeMission.FirstOrDefault(x => x.Code == DeplacementDetails.DetailsMission.TYPE_MISSION);

                            CanLoadMore = false;

                        }
                        // Nothing is navigated to unless the load succeeded with data.
                        if (!response.success || response.data == null)
                            return;
                        // The reload path pushes a new detail page without animation and then
                        // removes the last entry of the navigation stack.
                        if (model.fromHistorique)
                        {

                            await Navigation.PushAsync(new DeplacementDetailPage { BindingContext = this }, false);
                            Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 1]);
                        }
                        else
                        {
                           
                            // MainPage is cast to NavigationPage, so this branch needs the main
                            // page to be one. Otherwise the cast throws and the catch logs it.
                            if (model.withNav)
                            {
                                MessagingService.Current.SendMessage("ChangeToolbar", false);
                                MessagingService.Current.SendMessage("ChangeStatutBarColor", (Color)Application.Current.Resources["BlueColor"]);
                                ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = (Color)Application.Current.Resources["BlueColor"];
                                ((NavigationPage)Application.Current.MainPage).BarTextColor = Color.White;
                            }
                            // This first opening pushes through MainPage's navigation, not the
                            // Navigation this instance was created with.
                            await Application.Current.MainPage.Navigation.PushAsyncSingle(new DeplacementDetailPage { BindingContext = this });
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.LogError(ex);
                    }
                    finally
                    {
                        // The loading indicator is hidden only when this is not a reload. Both
                        // reload callers in this class call LoadingHide in their own finally.
                        if(!model.fromHistorique)
                        AppsHelper.LoadingHide();
                        CanOpenHistoriqueDetail = true;
                    }
                }, _ => CanOpenHistoriqueDetail);
            }
        }

        // Edition de demande
        public ICommand GetInitEditCommand
        {
            // Loads the edit-side init data once, for the detail screen's type list, trajet form,
            // steps and document types.
            get
            {
                return new Command(async () =>
                {
                    try
                    {
                        CanGetInitEdit = false;
                        // An early return still runs finally, which hides the loading indicator
                        // and restores the flag.
                        if (DeplacementInitEditData != null)
                            return;
                        AppsHelper.LoadingShow();
                        RESTServiceResponse<DtoApiWsInitDeplacement> response = null;
                        var request = new DtoApiDetailRequest
                        {
                            Profile = EnumProfile.EMPLOYE.ToString()
                        };
                        response = await _service.GetInitEditDetail(request);
                        // Unlike the creation loader, a failure stores an empty instance in the
                        // cache field itself. Later executions then pass the guard above and
                        // return early.
                        if (!response.success)
                        {
                            AppsHelper.Snack(response.message);
                            DeplacementInitEditData = new DtoApiWsInitDeplacement();
                        }
                        if (response.success && response.data != null)
                        {
                            DeplacementInitEditData = response.data;
                            CanLoadMore = false;
                            // Types with no entry in IconTypeMission get a fixed fallback glyph,
                            // so every type has an icon on this side.
                            foreach (DtoApiWsKeyValue item in DeplacementInitEditData.ListTypeMission)
                            {
                                if (IconTypeMission.TryGetValue(item?.Code, out string icon))
                                {
                                    item.Glyph = icon;
                                }
                                else
                                {
                                    item.Glyph = "\uE922";
                                }
                            }
                            #region adjust order of Mission types
                            // Same reordering as in GetInitCreationCommand. The CodeTypeMission.A
                            // entry ends up last, and the rest are sorted by Libelle.
                            var itemsDeplacement = DeplacementInitEditData.ListTypeMission.First(x => x.Code == CodeTypeMission.A.ToString());
                            var indexDeplacement = DeplacementInitEditData.ListTypeMission.IndexOf(itemsDeplacement);
                            var lastIndexDeplacement = DeplacementInitEditData.ListTypeMission.Count - 1;
                            DeplacementInitEditData.ListTypeMission.RemoveAt(indexDeplacement);
                            DeplacementInitEditData.ListTypeMission = DeplacementInitEditData.ListTypeMission.OrderBy(x => x.Libelle).ToList();
                            DeplacementInitEditData.ListTypeMission.Insert(lastIndexDeplacement, itemsDeplacement);
                            #endregion
                            DeplacementInitEdit = DeplacementInitEditData;
                            // DeplacementDetails.DetailsMission must already be loaded, so
                            // OpenHistoriqueDetailCommand has to run before this command. A type
                            // code missing from the list gives null, and the DetailTypeMission
                            // setter then throws on it.
                            DetailTypeMission = DeplacementInitEdit.ListTypeMission.FirstOrDefault(x => x.Code == DeplacementDetails.DetailsMission.TYPE_MISSION);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.LogError(ex);
                    }
                    finally
                    {
                        AppsHelper.LoadingHide();
                        CanGetInitEdit = true;
                    }
                }, () => CanGetInitEdit);
            }
        }
        /// <summary>
        /// Detail-side counterpart of OpenAddTrajectViewCommand. It needs DeplacementInitEditData,
        /// which GetInitEditCommand loads.
        /// </summary>
        public ICommand OpenAddDetailTrajectViewCommand
        {
            get
            {
                return new Command(async () =>
                {
                    try
                    {
                        CanOpenDetailTraject = false;
                        // Sites and option lists come from the edit init data. IsDetailMode
                        // routes the result into TrajectsDetailList without map pins.
                        var trajet = new AjouterTrajetPage(new DtoAddTraject
                        {
                           
                            InstanceId = Guid.NewGuid().ToString(),
                            
                            DepartureTrajectSitesList = DeplacementInitEditData.ListSitesDistances
                                .GroupBy(g => g.SiteDepartId)
                                .Select(x => new ListSites
                                {
                                    SiteId = x.First().SiteDepartId,
                                    SiteLibelle = x.First().SiteDepartLibelle,
                                    SiteGPS = x.First().GPSDepart
                                })
                                .Distinct()
                                .ToList(),
                            ArrivalTrajectSitesList = new List<ListSites>(),
                            HebergementTrajectList = DeplacementInitEditData.ListTypePecHebergement.ToList(),
                            RestarantTrajectList = DeplacementInitEditData.ListTypePecRestarant.ToList(),
                            TransportTrajectList = DeplacementInitEditData.ListTypePecTransport.ToList(),
                            IsDetailMode = true
                        });
                        trajet.BindingContext = this;
                        trajet.Title = "Ajouter un trajet";
                        // The result goes to AddTrajectCommand, which gives the new trajet
                        // ORDRE_TRAJET equal to the current TrajectsDetailList count.
                        trajet.ParamsAcquired += (s, args) =>
                        {
                            AddTrajectCommand.Execute(args);
                        };
                        await Navigation.PushAsyncSingle(trajet);
                    }
                    catch (Exception ex)
                    {

                        Logger.LogError(ex);
                    }
                    finally
                    {
                        CanOpenDetailTraject = true;
                    }
                }, () => CanOpenDetailTraject);
            }
        }
        /// <summary>
        /// Detail-side counterpart of OpenEditTrajectCommand. It uses the edit init data and always
        /// sets IsDetailMode, so EditTrajectCommand replaces the item in TrajectsDetailList.
        /// </summary>
        public ICommand OpenEditDetailTrajectCommand
        {
            get
            {
                return new Command<TrajetItem>(async (model) =>
                {
                    try
                    {
                        CanOpenEditDetailTraject = false;
                        if (model == null)
                            return;
                        // The same two date formats as OpenEditTrajectCommand, with failure
                        // leaving default(DateTime).
                        DateTime datedepart = default(DateTime);
                        if (model.DATE_HEURE_DEPART.Contains("T"))
                            DateTime.TryParseExact(
                                model.DATE_HEURE_DEPART,
                                "yyyy-MM-ddTHH:mm:ss",
                                CultureInfo.InvariantCulture,
                                DateTimeStyles.None,
                                out datedepart
                                );
                        else
                            DateTime.TryParseExact(
                                model.DATE_HEURE_DEPART,
                                "MM/dd/yyyy HH:mm:ss",
                                CultureInfo.InvariantCulture,
                                DateTimeStyles.None,
                                out datedepart
                                );
                        DateTime datearrive = default(DateTime);
                        if (model.DATE_HEURE_DEPART.Contains("T"))
                            DateTime.TryParseExact(
                                model.DATE_HEURE_ARRIVE,
                                "yyyy-MM-ddTHH:mm:ss",
                                CultureInfo.InvariantCulture,
                                DateTimeStyles.None,
                                out datearrive
                                );
                        else
                            DateTime.TryParseExact(
                                model.DATE_HEURE_ARRIVE,
                                "MM/dd/yyyy HH:mm:ss",
                                CultureInfo.InvariantCulture,
                                DateTimeStyles.None,
                                out datearrive
                                );

                        // Trajets added locally keep their Guid InstanceId. Server trajets use
                        // TRAJET_ID, which the detail load also copied into InstanceId, so
                        // EditTrajectCommand can find either kind.
                        var trajet = new AjouterTrajetPage(new DtoAddTraject
                        {
                            InstanceId = model.IsNewItem? model.InstanceId.ToString(): model.TRAJET_ID.ToString(),
                            Order = model.ORDRE_TRAJET,
                            DepartureTrajectSitesList = DeplacementInitEditData.ListSitesDistances
                                .GroupBy(g => g.SiteDepartId)
                                .Select(x => new ListSites
                                {
                                    SiteId = x.First().SiteDepartId,
                                    SiteLibelle = x.First().SiteDepartLibelle,
                                    SiteGPS = x.First().GPSDepart
                                })
                                .Distinct()
                                .ToList(),
                            ArrivalTrajectSitesList = new List<ListSites>(),
                            HebergementTrajectList = DeplacementInitEditData.ListTypePecHebergement,
                            RestarantTrajectList = DeplacementInitEditData.ListTypePecRestarant,
                            TransportTrajectList = DeplacementInitEditData.ListTypePecTransport,
                            SelectedTrajectDepartureSite = new ListSites { SiteId = model.SITE_DEPART, SiteLibelle = model.SITE_DEPART_NAME },
                            SelectedTrajectDepartureDate = datedepart,
                            SelectedTrajectArrivalSite = new ListSites { SiteId = model.SITE_DESTINATION, SiteLibelle = model.SITE_DESTINATION_NAME },
                            SelectedTrajectArrivalDate = datearrive,
                            SelectedTrajectHebergement = new KeyValue { Code = model.MODE_HEBERGEMENT, Libelle = model.MODE_HEBERGEMENT_NAME },
                            SelectedTrajectRestarant = new KeyValue { Code = model.MODE_RESTAURATION, Libelle = model.MODE_RESTAURATION_NAME },
                            SelectedTrajectTransport = new KeyValue { Code = model.MODE_TRANSPORT, Libelle = model.MODE_TRANSPORT_NAME },
                            AddedTrajectComment = model.COMMENT_TRAJET,
                            IsEditMode = true,
                            IsDetailMode = true
                        })
                        {
                            BindingContext = this,
                            Title = "Modifier un trajet"
                        };
                        trajet.ParamsAcquired += (s, args) =>
                        {
                            // The edited values are applied by EditTrajectCommand's detail branch,
                            // which swaps the item in TrajectsDetailList by InstanceId.
                            EditTrajectCommand.Execute(args);
                        };
                        await Navigation.PushAsyncSingle(trajet);
                    }
                    catch (Exception ex)
                    {

                        Logger.LogError(ex);
                    }
                    finally
                    {
                        CanOpenEditTraject = true;
                    }
                }, _ => CanOpenEditTraject);
            }
        }

        public ICommand OpenInformationsPageCommand
        {
            get
            {
                return new Command(async () =>
                {
                    try
                    {
                        // Opens the informations page on this instance, so its fields bind to the
                        // Detail* properties.
                        await Navigation.PushAsyncSingle(new InformaionsPage { BindingContext = this });
                    }
                    catch (Exception ex)
                    {

                        Logger.LogError(ex);
                    }
                    finally
                    {
                        CanOpenInformationsPage = true;
                    }
                }, () => CanOpenInformationsPage);
            }
        }
        public ICommand SelectTrajectDetailCommand
        {
            get
            {
                // Accordion behaviour for the detail trajets, the same as SelectTrajectCommand.
                // Only the tapped trajet can stay open.
                return new Command<TrajetItem>((model) =>
                {
                    try
                    {
                        CanSelectTrajecDetailt = false;
                        if (TrajectsDetailList == null)
                            return;

                        foreach (TrajetItem item in TrajectsDetailList)
                        {
                            if (item.InstanceId == model.InstanceId)
                            {
                                item.IsCollapsed = !item.IsCollapsed;
                            }
                            else
                            {
                                item.IsCollapsed = false;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.LogError(ex);
                    }
                    finally
                    {
                        CanSelectTrajecDetailt = true;
                    }
                }, _ => CanSelectTrajecDetailt);
            }
        }
        /// <summary>
        /// Asks for a decimal amount in a prompt and stores it in the loaded mission.
        /// EditRequestCommand sends it later.
        /// </summary>
        public ICommand AddHighwayChargesCommand
        {
            get
            {
                return new Command<DtoApiWsDeplacementDetails>(async (model) =>
                {
                    try
                    {
                        CanAddHighwayCharges = false;
                        // Prompt with a config does not wait for the user. This command's finally
                        // runs as soon as the dialog is shown, and OnAction runs when the dialog
                        // closes.
                        var config = new Acr.UserDialogs.PromptConfig
                        {
                            Title = "Frais autouroute",
                            Message = "Merci de remplir les frais de l’autouroute en MAD",
                            CancelText = "Annuler",
                            OkText = "Ajouter",
                            Placeholder = "Frais autouroute",
                            InputType = Acr.UserDialogs.InputType.DecimalNumber,
                            OnTextChanged = (args) => { },
                            OnAction = (result) =>
                            {
                                // Parsed with the current culture. The value goes into both
                                // FraisAutorouteValue and OTHER_EXPENSE, which EditRequestCommand
                                // sends as FRAIS_AUTOROUTE and OTHER_EXPENSE. Text that does not
                                // parse changes nothing and shows a message.
                                if (decimal.TryParse(result.Text, out decimal value))
                                {
                                    DeplacementDetails.DetailsMission.FraisAutorouteValue = value;
                                    DeplacementDetails.DetailsMission.OTHER_EXPENSE = value;
                                }
                                else
                                {
                                    AppsHelper.Snack("Veuillez saisir un numéro numérique");
                                }
                            }
                        };
                        Acr.UserDialogs.UserDialogs.Instance.Prompt(config);
                    }
                    catch (Exception ex)
                    {

                        Logger.LogError(ex);
                    }
                    finally
                    {
                        CanAddHighwayCharges = true;
                    }
                }, _ => CanAddHighwayCharges);
            }
        }
        public ICommand AddCourseCommand
        {
            get
            {
                return new Command<DtoApiDeplacementListe>(async (model) =>
                {
                    try
                    {
                        CanAddCourse = false;
                    }
                    catch (Exception ex)
                    {

                        Logger.LogError(ex);
                    }
                    finally
                    {
                        CanAddCourse = true;
                    }
                }, _ => CanAddCourse);
            }
        }
        public ICommand OpenCommentPupup
        {
            get
            {
                // Shows a stored comment in a read-only popup. A null or empty comment shows
                // nothing.
                return new Command<string>(async (comment) =>
                {
                    try
                    {
                        if (string.IsNullOrEmpty(comment))
                        {
                            return;
                        }
                        ConfirmationPopUp popup = new ConfirmationPopUp
                            (
                                "Commentaire",
                                comment,
                                "",
                                "OK",
                                AppsHelper.LookupColor("BlueColor"),
                                "\U0000f27a",
                                false, isHasComment: false
                            );

                        await PopupNavigation.Instance.PushPopupAsyncSingle(popup);
                    }
                    catch (Exception ex)
                    {
                        Logger.LogError(ex);
                    }
                    finally
                    {
                        CanOpenCommentPopup = true;
                    }
                }, _ => CanOpenCommentPopup);
            }
        }

        // Detail traject mission
        public ICommand DeleteDetailTrajectCommand
        {
            get
            {
                // Removes a detail trajet locally after confirmation. No server call is made; the
                // change reaches the server when EditRequestCommand posts TrajectsDetailList.
                return new Command<TrajetItem>(async (model) =>
                {
                    try
                    {
                        CanDeleteDetailTraject = false;
                        if (model == null)
                            return;

                        ConfirmationPopUp popUp = new ConfirmationPopUp("", "Etes - vous sur de vouloir supprimer cet trajet ?", "ANNULER", "SUPPRIMER", AppsHelper.LookupColor("Red"), "\uF00D");
                        popUp.OnEventAcquired += (s, args) =>
                        {
                            if (args.validate)
                            {
                                // The break right after RemoveAt matters, because the loop
                                // enumerates the collection it just changed.
                                foreach (var (value, index) in TrajectsDetailList.Select((value, index) => (value, index)))
                                {
                                    if (value.InstanceId == model.InstanceId)
                                    {
                                        TrajectsDetailList.RemoveAt(index);
                                        break;
                                    }
                                }
                            }
                        };
                        await PopupNavigation.Instance.PushPopupAsyncSingle(popUp);
                    }
                    catch (Exception ex)
                    {

                        Logger.LogError(ex);
                    }
                    finally
                    {
                        CanDeleteDetailTraject = true;
                    }
                }, _ => CanDeleteDetailTraject);
            }
        }
        public ICommand EditDetailTrajectCommand
        {
            get
            {
                // Only dismisses the page. The trajet values have already been applied through
                // EditTrajectCommand.
                return new Command(() =>
                {
                    try
                    {
                        CanEditDetailTraject = false;
                        DismissPageCommand.Execute(null);
                    }
                    catch (Exception ex)
                    {

                        Logger.LogError(ex);
                    }
                    finally
                    {
                        CanEditDetailTraject = true;
                    }
                }, () => CanEditDetailTraject);
            }
        }

        /// <summary>
        /// Copied from the chosen step's GoToHistory. After a successful post, true dismisses the
        /// page and false keeps the user on the detail flow.
        /// </summary>
        public bool CanGoToHistory { get; set; }
        // pour enregistrer les modifications avant envoi
        public ICommand EditRequestCommand
        {
            get
            {
                return new Command(async () =>
                {
                    try
                    {
                        // Posts the detail screen's state to a workflow step. Managers send an
                        // action, and employees send the full edited mission with its trajets.
                        CanEditRequest = false;
                        List<string> editRequestStepList = new List<string>();
                        // Both the loaded details and the edit init data are required. Without
                        // them the command does nothing.
                        if (DeplacementDetailsData != null && DeplacementInitEditData != null)
                        {
                            DtoApiWsKeyValue selectedStep = null;
                            #region steps
                            // The step labels come from the loaded details. A dismissed sheet or
                            // "FERMER" ends the command before anything is sent.
                            foreach (DtoApiWsKeyValue item in DeplacementDetailsData.ListSteps)
                            {
                                editRequestStepList.Add(item.Libelle);
                            }
                            string actionSheet = await Application.Current.MainPage.DisplayActionSheet(
                               "",
                               "FERMER",
                               null,
                               editRequestStepList.ToArray()
                            );
                            if (string.IsNullOrEmpty(actionSheet) || actionSheet == "FERMER")
                            {
                                return;
                            }
                            AppsHelper.LoadingShow();
                            // The chosen label is matched back to its step, and the step's Code is
                            // parsed into stepId.
                            selectedStep = DeplacementDetailsData?.ListSteps?.SingleOrDefault(x => x.Libelle == actionSheet);
                            if (selectedStep == null)
                            {
                                return;
                            }
                            CanGoToHistory = selectedStep.GoToHistory;
                            int stepId = int.Parse(selectedStep?.Code);
                            DtoApiModifierMissonRequest postCollabParams = null;
                            DtoApiActionManager postManagerParams = null;
                            RESTServiceResponse<DtoApiWsTransactionResponse> result = null;
                            #endregion
                            if (IsManagerMode)
                            {
                                // The manager action sends the mission's TR_ID, the MANAGER
                                // profile, the chosen step, the stored Matricule and the process
                                // code shown here.
                                postManagerParams = new DtoApiActionManager
                                {
                                    TrId = DeplacementDetails.DetailsMission.TR_ID,
                                    Profile = EnumProfile.MANAGER.ToString(),
                                    StepId = stepId,
                                    Matricule = Settings.Matricule,
                                    CodeProcess = "HC_MISSIONS"
                                };
                                // Steps that take a comment post from the popup handler instead of
                                // posting directly.
                                if (selectedStep.WithComment)
                                {
                                    ConfirmationPopUp popup = new ConfirmationPopUp
                                    ("Commentaire", "", "IGNORER", "CONFIRMER", AppsHelper.LookupColor("BlueColor"), "\U0000f27a", true, true);
                                    // The handler runs when the popup closes, after this command's
                                    // finally has already hidden the loader and reset the flag.
                                    popup.OnEventAcquired += async (s, args) =>
                                    {
                                        if (args.validate)
                                        {
                                            // A comment is attached only when the user confirms.
                                            // "IGNORER" still posts the action, just without a
                                            // comment.
                                            postManagerParams.Comment = args.text;
                                        }
                                        result = await _service.PostExecuteActionManager(postManagerParams);
                                        if (!result.success && result.data != null)
                                        {
                                            foreach (var error in result.data.RESPONSE_ERRORS.EnsureNotNull())
                                            {
                                                await Application.Current.MainPage.DisplayAlert("", error.ERROR_MESSAGE, "OK", "FERMER");
                                            }
                                        }
                                        if (result.success && result.data != null)
                                        {
                                            // Clearing the history cache makes the next history
                                            // load fetch the changed status.
                                            MissionsListData = null;
                                            if(CanGoToHistory)
                                            DismissPageCommand.Execute(null);
                                            else
                                            {
                                                // When the step does not lead back to the history,
                                                // the top page is removed and that same page
                                                // instance is pushed again.
                                                var x = Navigation.NavigationStack.LastOrDefault();
                                                Navigation.RemovePage(x);
                                                await Navigation.PushAsync(x);
                                                
                                            }
                                                
                                        }
                                    };
                                    await PopupNavigation.Instance.PushPopupAsyncSingle(popup);
                                }
                                else
                                {
                                    // Without a comment the action is posted directly and the
                                    // results are handled the same way. A success that does not go
                                    // to the history leaves the page as it is.
                                    result = await _service.PostExecuteActionManager(postManagerParams);

                                    if (!result.success && result.data != null)
                                    {
                                        foreach (var error in result.data.RESPONSE_ERRORS.EnsureNotNull())
                                        {
                                            await Application.Current.MainPage.DisplayAlert("", error.ERROR_MESSAGE, "OK", "FERMER");
                                        }
                                    }
                                    if (result.success && result.data != null)
                                    {
                                        MissionsListData = null;
                                        if(CanGoToHistory)
                                        DismissPageCommand.Execute(null);
                                    }
                                }

                            }
                            else if (DeplacementDetails != null && DeplacementDetails?.DetailsMission != null)
                            {
                                // Built from DetailsMission, which holds the values mirrored by
                                // the Detail* setters and the highway charges. The trajets come
                                // from TrajectsDetailList converted with GetSaveModel.
                                DtoApiEditMissionRequest editMissionDetails = new DtoApiEditMissionRequest
                                {
                                    TR_ID = DeplacementDetails.DetailsMission.TR_ID,
                                    PK_ID = DeplacementDetails.DetailsMission.PK_ID,
                                    PERSON_ID = DeplacementInitEditData.PersonId,
                                    OBJET_MISSION = DeplacementDetails.DetailsMission.OBJET_MISSION,
                                    TYPE_MISSION = DeplacementDetails.DetailsMission.TYPE_MISSION,
                                    COMMENT_MISSION = DeplacementDetails.DetailsMission.COMMENT_MISSION,
                                    OTHER_EXPENSE = DeplacementDetails.DetailsMission.OTHER_EXPENSE,
                                    FRAIS_AUTOROUTE = DeplacementDetails.DetailsMission.FraisAutorouteValue,
                                    TRAJETS = TrajectsDetailList.Select(x => x.GetSaveModel()).ToList()
                                };
                                postCollabParams = new DtoApiModifierMissonRequest
                                {
                                    Profile = EnumProfile.EMPLOYE.ToString(),
                                    StepId = stepId,
                                    TR_ID = editMissionDetails.TR_ID,
                                    PK_ID = editMissionDetails.PK_ID,
                                    MissionDetails = editMissionDetails
                                };
                                if (selectedStep.WithComment)
                                {
                                    ConfirmationPopUp popup = new ConfirmationPopUp
                                    ("Commentaire", "", "IGNORER", "CONFIRMER", AppsHelper.LookupColor("BlueColor"), "\U0000f27a", true, true);
                                    // As in the manager branch, the post happens in the handler,
                                    // and "IGNORER" posts without a comment.
                                    popup.OnEventAcquired += async (s, args) =>
                                    {
                                        if (args.validate)
                                        {
                                            postCollabParams.Comment = args.text;
                                        }
                                        result = await _service.PostEditMission(postCollabParams);
                                        if (!result.success && result.data != null)
                                        {

                                            foreach (var error in result.data.RESPONSE_ERRORS.EnsureNotNull())
                                            {
                                                await Application.Current.MainPage.DisplayAlert("", error.ERROR_MESSAGE, "OK", "FERMER");
                                            }
                                        }
                                        if (result.success && result.data != null)
                                        {
                                            MissionsListData = null;
                                            if (CanGoToHistory)
                                                DismissPageCommand.Execute(null);
                                        }
                                    };
                                    await PopupNavigation.Instance.PushPopupAsyncSingle(popup);
                                }
                                else
                                {
                                    result = await _service.PostEditMission(postCollabParams);
                                    if (!result.success && result.data != null)
                                    {
                                        foreach (var error in result.data.RESPONSE_ERRORS.EnsureNotNull())
                                        {
                                            await Application.Current.MainPage.DisplayAlert("", error.ERROR_MESSAGE, "OK", "FERMER");
                                        }
                                    }
                                    if (result.success && result.data != null)
                                    {
                                        MissionsListData = null;
                                        if (CanGoToHistory)
                                            DismissPageCommand.Execute(null);
                                        else
                                        {
                                            // The server may return a different TR_ID after the
                                            // edit. SelectedMission takes it over, the details
                                            // cache is cleared, and the details are reloaded
                                            // through the reload path.
                                            SelectedMission.TrId = result.data.TR_ID;
                                            DeplacementDetailsData = null;
                                            OpenHistoriqueDetailCommand.Execute((SelectedMission, true,false));                                       
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.LogError(ex);
                    }
                    finally
                    {
                        AppsHelper.LoadingHide();
                        CanEditRequest = true;

                    }
                }, () => CanEditRequest);
            }
        }
        public ICommand GetWeatherCommand
        {
            get
            {
                // Fetches minimum and maximum temperatures for each site in WeathersSiteList, one
                // request after another.
                return new Command(async () =>
                {
                    try
                    {
                        CanGetWeather = false;
                        AppsHelper.LoadingShow();
                        // Each site's coordinates are taken from the first distance row whose
                        // departure label equals the site name. A name that matches no departure
                        // label makes FirstOrDefault return null, the catch logs the error, and
                        // the remaining sites are skipped.
                        foreach (var item in WeathersSiteList.EnsureNotNull())
                        {
                            //dto Meteo request
                            var gps = DeplacementInitCreateData.ListSitesDistances.FirstOrDefault(x => x.SiteDepartLibelle == item.Libelle).GPSDepart;
                            var request = new DtoMeteoRequest
                            {
                                coordonneeGps = gps
                            };
                            var result = await _service.GetWeatherByCoordinates(request);

                            if (!result.success && result.data != null)
                            {
                                foreach (var error in result.data.RESPONSE_ERRORS.EnsureNotNull())
                                {
                                    await Application.Current.MainPage.DisplayAlert("", error.ERROR_MESSAGE, "OK", "FERMER");
                                }
                            }
                            if (result.success && result.data != null)
                            {
                                // The existing entries are updated in place rather than replaced.
                                item.ValueMax = result.data.ValueMax;
                                item.ValueMin = result.data.ValueMin;
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        Logger.LogError(ex);
                    }
                    finally
                    {
                        AppsHelper.LoadingHide();
                        CanOpenHistoriqueDetail = true;
                    }
                }, () => CanOpenHistoriqueDetail);
            }
        }
        public ICommand OpenInformationsActionsCommand
        {
            get
            {
                // Offers only the actions the loaded mission allows. If none are allowed, no sheet
                // is shown.
                return new Command(async () =>
                {
                    try
                    {
                        CanOpenInformationsActions = false;
                        List<string> vs = new List<string>();

                        if (DeplacementDetailsData.StatutUpdatable)
                        {
                            vs.Add("Modifier les informations");
                        }
                        // A download is offered only when its flag is set and the file object is
                        // present.
                        if (DeplacementDetailsData.CanDownloadMSDF && DeplacementDetailsData.MSDFFile != null)
                        {
                            vs.Add("Télécharger NDF");
                        }
                        if (DeplacementDetailsData.CanDownloadOM && DeplacementDetailsData.OMFile != null)
                        {
                            vs.Add("Télécharger OM");
                        }
                        if (!vs.Any())
                        {
                            return;
                        }

                        var actionSheet = await Application.Current.MainPage.DisplayActionSheet(
                           "",
                           "Annuler",
                           null,
                           vs.ToArray()
                        );

                        // Actions are chosen by comparing the exact labels added above. "Annuler"
                        // or a dismissed sheet matches none of them and does nothing.
                        if (actionSheet == "Modifier les informations")
                        {
                            InformationsEditMode = true;
                            return;

                        }
                        else if (actionSheet == "Télécharger NDF")
                        {
                            // Both downloads reuse DownloadDetailFileCommand with the file object
                            // from the details.
                            DownloadDetailFileCommand.Execute(DeplacementDetailsData.MSDFFile);
                            return;
                        }
                        else if (actionSheet == "Télécharger OM")
                        {
                            DownloadDetailFileCommand.Execute(DeplacementDetailsData.OMFile);
                            return;
                        }


                    }
                    catch (Exception ex)
                    {

                        Logger.LogError(ex);
                    }
                    finally
                    {
                        CanOpenInformationsActions = true;
                    }
                }, () => CanOpenInformationsActions);
            }
        }

        #region Piéce jointes Details mission

        /// <summary>
        /// Uploads a user-picked file as an attachment of the loaded mission, then reloads the
        /// details.
        /// </summary>
        public ICommand AddDetailFileCommand
        {
            get
            {
                return new Command(async () =>
                {
                    try
                    {
                       
                        CanAddDetailFile = false;
                        List<string> allerIcons = new List<string>();
                        // Only document types flagged TO_UPLOAD are offered. The chosen TYPE_NAME
                        // is used below to look up the type id.
                        foreach (var item in DeplacementInitEditData.ListeTypeDocAttaches.Where(x=> x.TO_UPLOAD))
                        {
                            allerIcons.Add(item.TYPE_NAME);
                        }
                        var actionSheet = await Application.Current.MainPage.DisplayActionSheet(
                           "",
                           "Annuler",
                           null,
                           allerIcons.ToArray()
                        );
                        if (string.IsNullOrEmpty(actionSheet) || actionSheet == "Annuler")
                        {
                            return;
                        }
                        // No file picked means no upload and no message.
                        FileData data = await AppsHelper.PickFile();

                        if (data != null)
                        {
                            AppsHelper.LoadingShow();
                            string fileExtension = Path.GetExtension(data.FileName);
                            // The entry for the local list takes its type id from the chosen type,
                            // parsed from ATTACHEMENT_TYPE_ID as an integer.
                            var file = new DtoWsTransactionAttachementDocumentApi
                            {
                                ATTACHEMENT_NAME = data.FileName,
                                ATTACHEMENT_TYPE_ID = int.Parse(DeplacementInitEditData.ListeTypeDocAttaches.FirstOrDefault
                                (x => x.TYPE_NAME == actionSheet).ATTACHEMENT_TYPE_ID),
                                TYPE_NAME= actionSheet
                            };
                            // The upload request gets the same type id as a string, the mission's
                            // TR_ID as transaction id, and the fixed service code "doc".
                            var attachmentPJData = new DtoAttachmentFilesData
                            {
                                FileName = data.FileName,
                                FileExtension = fileExtension,
                                FilePath = data.FilePath,
                                FileCodeService = "doc",
                                FileTransactionId = DeplacementDetails.DetailsMission.TR_ID.ToString(),
                                FileType = DeplacementInitEditData.ListeTypeDocAttaches.FirstOrDefault
                                (x => x.TYPE_NAME == actionSheet).ATTACHEMENT_TYPE_ID
                            };
                            var filePJResult = await AppsHelper.UploadAdministratifPjAsync(attachmentPJData);

                            // A failed upload shows the message and adds nothing locally.
                            if (!filePJResult.success)
                            {
                                AppsHelper.Snack(filePJResult.message);
                                return;

                            }
                            AppsHelper.Snack("La piéce jointe envoyé");
                            // The local add updates IsHasDetailsFiles at once. The reload that
                            // follows replaces AttachedFilesList with the server's list when it
                            // succeeds.
                            AttachedFilesList.Add(file);
                            DeplacementDetailsData = null;
                            OpenHistoriqueDetailCommand.Execute((SelectedMission, true, false));


                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.LogError(ex);
                    }
                    finally
                    {
                        AppsHelper.LoadingHide();
                        CanAddDetailFile = true;
                    }
                }, () => CanAddDetailFile);
            }
        }
        public ICommand DownloadDetailFileCommand
        {
            get
            {
                // Downloads an attachment and opens it with the platform's IOpenLocalPath service.
                return new Command<DtoWsTransactionAttachementDocumentApi>(async (model) =>
                {
                    try
                    {

                        // A null file returns before the flag and the loader are touched, so
                        // finally only restores state that is already set.
                        if (model == null)
                            return;
                        CanDownloadDetailFile = false;
                        AppsHelper.LoadingShow();
                        const string url = "https://api.example/mobileapi/Administratif/TelechargerPj";
                        var datafile = new DtoWsDownloadFileApi
                        {
                            ATTACHEMENT_ID = model.ATTACHEMENT_ID,
                            ATTACHEMENT_NAME = model.ATTACHEMENT_NAME
                        };
                        // Only the attachment id and name are sent. A null result means nothing
                        // was saved, and a message is shown.
                        var path = await AppsHelper.DownloadPJFileAsync(url, datafile);

                        if (path == null)
                        {
                            AppsHelper.Snack("Url non valide, merci de réssayer plus tard!");
                            return;
                        }

                        // Opening the file is handed to the main thread, because it is a UI action
                        // started from an async continuation.
                        Device.BeginInvokeOnMainThread(() => DependencyService.Get<IOpenLocalPath>().OpenPath(path.LocalPath));
                    }
                    catch (Exception ex)
                    {
                        Logger.LogError(ex);
                    }
                    finally
                    {
                        AppsHelper.LoadingHide();
                        CanDownloadDetailFile = true;
                    }
                }, _ => CanDownloadDetailFile);
            }
        }
        public ICommand DeleteDetailFileCommand
        {
            get
            {
                // Deletes an attachment on the server after confirmation. The local list changes
                // only after the server agrees.
                return new Command<DtoWsTransactionAttachementDocumentApi>(async (model) =>
                {
                    try
                    {

                        CanDeleteDetailFile = false;
                        if (model == null)
                            return;

                        ConfirmationPopUp popUp = new ConfirmationPopUp("", "Etes - vous sur de vouloir supprimer cet fichier ?", "ANNULER", "SUPPRIMER", AppsHelper.LookupColor("Red"), "\uF00D");
                        // The handler runs after the popup closes, after this command's finally
                        // has already reset the flag.
                        popUp.OnEventAcquired += async (s, args) =>
                        {
                            if (args.validate)
                            {
                                var request = new DtoFileDeleteRequest
                                {
                                    fileId = model.ATTACHEMENT_ID
                                };

                                RESTServiceResponse<DtoApiWsTransactionResponse> response = null;
                                response = await _service.PostDeletePJ(request);
                                if (!response.success)
                                {
                                    AppsHelper.Snack(response.message);
                                }

                                if (response.success)
                                {
                                    // Removes the same object that was passed in. The collection's
                                    // change event then updates IsHasDetailsFiles.
                                    AttachedFilesList.Remove(model);
                                }
                            }

                        };
                        await PopupNavigation.Instance.PushPopupAsyncSingle(popUp);
                    }
                    catch (Exception ex)
                    {

                        Logger.LogError(ex);
                    }
                    finally
                    {
                        CanDeleteDetailFile = true;
                    }
                }, _ => CanDeleteDetailFile);
            }
        }
        #endregion
    }
}
