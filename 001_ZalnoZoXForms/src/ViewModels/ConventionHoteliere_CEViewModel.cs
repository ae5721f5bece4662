/*
 * Drives the hotel-agreement screens. GetCatalogue fetches offers and family members through
 * ConventionHoteliere_CEService, pads each offer to three detail rows with view icons, and exposes
 * the upcoming offers in ConventionHoteliereList. GetHistoriqueReservation loads past requests
 * into HistoriqueReservationData and into the displayed HistoriqueReservation. Filtering and
 * searching never narrow cumulatively: Filtrer_Command restarts from
 * ConventionHoteliereData.Catalogue and Cherche_Command from HistoriqueReservationData, so the
 * matching load must run first. Filtres_Command opens a filter page built once, whose
 * ParamsFilteredAcquired event feeds back into Filtrer_Command, and the reservation actions call
 * the service and set CanLoadMore.
 */
using FormsToolkit;
using ZalnoZo.XForms.Helpers;
using ZalnoZo.XForms.Models;
using ZalnoZo.XForms.Services;
using ZalnoZo.XForms.Views.Social.ConventionHoteliere_CE;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ZalnoZo.XForms.ViewModels
{
	public class ConventionHoteliere_CEViewModel : ViewModelBase
	{
		public List<string> Etoiles = new List<string>();
		public DtoConventionHoteliere_CEEdit ConventionHoteliere_CE { get; set; }
        public FiltresConventionHoteliere_CEPage FiltresConventionHoteliere_CEPage;
		/// <summary>
		/// Raw catalogue response. Filtrer_Command reads its full Catalogue, so filters can bring
		/// back offers that GetCatalogue's date cut hid.
		/// </summary>
		public DtoMobileConsultationCatalogueOutput ConventionHoteliereData;
		/// <summary>
		/// Full history from the last load. Cherche_Command searches this, while
		/// HistoriqueReservation holds the filtered view.
		/// </summary>
		public List<DtoMobileHistoriqueReservation> HistoriqueReservationData;
		/// <summary>
		/// Text shown beside the carousel: "n / total" with n one-based, or "- / -" when no offer
		/// is listed.
		/// </summary>
		string indexIndicator = "- / -";
		public string IndexIndicator
		{
			get { return indexIndicator; }
			set { SetProperty(ref indexIndicator, value); }
		}
		public int NbrEnfantMax;
		int nbrMaxEnfantChbreParent;
        /// <summary>
        /// The setter does not call SetProperty, so changes raise no property-changed notification;
        /// the same holds for NbrSelectedFmAcc.
        /// </summary>
        public int NbrMaxEnfantChbreParent
        {
			get { return nbrMaxEnfantChbreParent; }
            set
            {
				nbrMaxEnfantChbreParent = value;
            }
        }

		int nbrSelectedFmAcc = 1;
		public int NbrSelectedFmAcc
		{
			get { return nbrSelectedFmAcc; }
			set { nbrSelectedFmAcc = value; }
		}

		int position = 0;
		public int Position
		{
			get { return position; }
			set { SetProperty(ref position, value); }
		}
		
		int carouselPosition = 0;
		public int CarouselPosition
		{
			get => carouselPosition;
			// Keeps IndexIndicator in step with the zero-based carousel index: index 2 of a
			// five-offer list shows "3 / 5". While ConventionHoteliereList is null, only the
			// position changes.
			set
			{
				SetProperty(ref carouselPosition, value);
				
				if (ConventionHoteliereList != null)
				{
					IndexIndicator = string.Format("{0} / {1}", CarouselPosition + 1, ConventionHoteliereList.Count);
				}
			}
		}

        string searchText;
        public string SearchText
        {
			get { return searchText; }
            // Every assignment runs Cherche_Command at once, so the history list is re-filtered on
            // each value the binding pushes.
            set
            {
				SetProperty(ref searchText, value);
                Cherche_Command.Execute(searchText);
			}
        }

		List<DtoMobileOffre> conventionHoteliereList;
		/// <summary>
		/// Offers currently shown in the carousel. GetCatalogue and Filtrer_Command replace this
		/// list as a whole rather than editing it in place.
		/// </summary>
		public List<DtoMobileOffre> ConventionHoteliereList
		{
			get { return conventionHoteliereList; }
			set
			{
				SetProperty(ref conventionHoteliereList, value);
			}
		}

		List<DtoMobileHistoriqueReservation> historiqueReservation;
		public List<DtoMobileHistoriqueReservation> HistoriqueReservation
		{
			get { return historiqueReservation; }
			set
			{
				SetProperty(ref historiqueReservation, value);
			}
		}

		public bool IsHasEtoiles { get; set; }
		
		public List<DtoFamille> FamilleList { get; set; }

		ObservableCollection<DtoFamille> selectedfamilleList;
		public ObservableCollection<DtoFamille> SelectedFamilleList
		{
			get => selectedfamilleList;
			set
			{
				SetProperty(ref selectedfamilleList, value);
			}
		}

		public List<DetailOffreModel> DetailOffre;

		ObservableCollection<DtoAccompagnateur> accompagnateurList;
		public ObservableCollection<DtoAccompagnateur> AccompagnateurList
		{
			get => accompagnateurList;
			set
			{
				SetProperty(ref accompagnateurList, value);
			}
		}

		/// <summary>
		/// The collections start empty rather than null, so the add and remove commands and
		/// GetCatalogue can append straight away.
		/// </summary>
		internal ConventionHoteliere_CEViewModel()
        {
			FamilleList = new List<DtoFamille>();
			AccompagnateurList = new ObservableCollection<DtoAccompagnateur>();
			SelectedFamilleList = new ObservableCollection<DtoFamille>();
		}

        /// <summary>
        /// Returns the visible offers, or an empty list when the service answers null or throws. In
        /// both failure cases ConventionHoteliereList becomes null, which Filtres_Command treats as
        /// nothing to filter.
        /// </summary>
        public async Task<List<DtoMobileOffre>> GetCatalogue()
        {

            try
            {
				ConventionHoteliereData = await new ConventionHoteliere_CEService().GetConventionHoteliere();

				if(ConventionHoteliereData != null)
                {
					foreach (var item in ConventionHoteliereData.Catalogue)
					{
						// Pads ListeDetailOffre to three rows with hidden placeholders so the icon
						// assignments below can index 0 to 2. For example, an offer with one real
						// row gets two rows with IsVisible false. Lists of three or more rows are
						// left as they are.
						switch (item.ListeDetailOffre.Count)
						{
							case 0:
								{
									item.ListeDetailOffre.Add(new DtoMobileDetailOffre { IsVisible = false });
									item.ListeDetailOffre.Add(new DtoMobileDetailOffre { IsVisible = false });
									item.ListeDetailOffre.Add(new DtoMobileDetailOffre { IsVisible = false });
									break;
								}
							case 1:
								{
									item.ListeDetailOffre.Add(new DtoMobileDetailOffre { IsVisible = false });
									item.ListeDetailOffre.Add(new DtoMobileDetailOffre { IsVisible = false });
									break;
								}
							case 2:
								{
									item.ListeDetailOffre.Add(new DtoMobileDetailOffre { IsVisible = false });
									break;
								}
						}

						// The type is compared in lower case, so any capitalisation of this type
						// gets three standard icons. Every other type gets the standard, sea and
						// pool icons in that order.
						if (item.typeoffre.ToLowerInvariant() == "centre d'estivage")
						{
							item.ListeDetailOffre[0].IconVue = "iconVueStandard.png";
							item.ListeDetailOffre[1].IconVue = "iconVueStandard.png";
							item.ListeDetailOffre[2].IconVue = "iconVueStandard.png";
						}
						else
						{
							item.ListeDetailOffre[0].IconVue = "iconVueStandard.png";
							item.ListeDetailOffre[1].IconVue = "iconVueMer.png";
							item.ListeDetailOffre[2].IconVue = "iconVuePiscine.png";
						}
					}

					// FamilleList is appended to and never cleared here, so a second call adds the
					// children and spouses again. Spouses are copied without Sexe.
					foreach (var item in ConventionHoteliereData.MembresFamille.ListeEnfant)
					{
						FamilleList.Add(new DtoFamille { Nom = item.NOM, Prenom = item.PRENOM, RELATION_ID = item.RELATION_ID, Sexe = item.Sexe });
					}

					foreach (var item in ConventionHoteliereData.MembresFamille.ListeConjoint)
					{
						FamilleList.Add(new DtoFamille { Nom = item.NOM, Prenom = item.PRENOM, RELATION_ID = item.RELATION_ID });
					}
					// Here IsBusy marks an empty result rather than a pending call: it is false
					// once data has arrived and true on the null and error paths.
					IsBusy = false;
					// Keeps offers whose start day is on or after this moment plus one day. Since
					// the start date is taken at midnight, at 10:00 on day D an offer starting on
					// D+1 is dropped and one starting on D+2 is kept.
					ConventionHoteliereList = ConventionHoteliereData.Catalogue.Where(x => x.DateDebut.Date >= DateTime.Now.AddDays(1)).ToList();
					IndexIndicator = ConventionHoteliereList.Any() ? string.Format(" 1 / {0}", ConventionHoteliereList.Count) : "- / -";
					return ConventionHoteliereList;
				}
				else
                {
					ConventionHoteliereList = null;
					IsBusy = true;
					IndexIndicator = "- / -";
					return new List<DtoMobileOffre>();
				}
            }
            catch (Exception ex)
            {
				ConventionHoteliereList = null;
				IsBusy = true;
				IndexIndicator = "- / -";
				// The exception is shown and swallowed, so callers always receive a list.
				AppsHelper.Snack(ex.Message, 5000, ex);
				return new List<DtoMobileOffre>();
			}
        }
		
		/// <summary>
		/// Loads the request history and colours each entry by status. On a null answer it exposes
		/// an empty list and sets CanLoadMore true. On an exception it shows the message and
		/// returns an empty list without touching HistoriqueReservation or IsBusy.
		/// </summary>
		public async Task<List<DtoMobileHistoriqueReservation>> GetHistoriqueReservation()
		{

			try
			{
				HistoriqueReservationData = new List<DtoMobileHistoriqueReservation>();
				HistoriqueReservationData = await new ConventionHoteliere_CEService().GetHistoriqueReservation();

				if (HistoriqueReservationData != null)
				{
					foreach (var reservation in HistoriqueReservationData)
					{
						string outVal;
						// CodeStatutsColor maps a status to a background value. Entries with no
						// status, an unknown status or an empty mapped value keep the
						// EtatBackground they arrived with.
						if (reservation?.StatutActuel != null && CodeStatutsColor.TryGetValue(reservation.StatutActuel, out outVal) && !string.IsNullOrEmpty(outVal))
						{
							reservation.EtatBackground = outVal;
						}
					}

					IsBusy = false;
					CanLoadMore = false;
					HistoriqueReservation = HistoriqueReservationData;
					return HistoriqueReservationData;
				}
				else
				{
					IsBusy = true;
					// D17_MEA_0457 - Décation du 08/12/2020: au cas ou la reponse API renvoie null on return not null
					CanLoadMore = true;
					HistoriqueReservation = new List<DtoMobileHistoriqueReservation>();
					return HistoriqueReservation;
				}
			}
			catch (Exception ex)
			{
				AppsHelper.Snack(ex.Message, 5000, ex);
				return new List<DtoMobileHistoriqueReservation>();
			}
		}

		/// <summary>
		/// Unlike the loaders above, this method has no try/catch, so service exceptions reach the
		/// caller, and a null answer returns null. The returned object is padded and given icons
		/// the same way as catalogue offers.
		/// </summary>
		public async Task<DtoMobileConsulterDemandeOutput> GetReservationDetails(int demandeId)
		{
			ConventionHoteliere_CEService conventionHoteliereCEService = new ConventionHoteliere_CEService();
			DtoMobileConsulterDemandeOutput data = await conventionHoteliereCEService.GetReservationDetails(demandeId);
			
			if(data != null)
			{
				switch (data.ListeDetailOffre.Count)
				{
					case 0:
						{
							data.ListeDetailOffre.Add(new DtoMobileDetailOffre { IsVisible = false });
							data.ListeDetailOffre.Add(new DtoMobileDetailOffre { IsVisible = false });
							data.ListeDetailOffre.Add(new DtoMobileDetailOffre { IsVisible = false });
							break;
						}
					case 1:
						{
							data.ListeDetailOffre.Add(new DtoMobileDetailOffre { IsVisible = false });
							data.ListeDetailOffre.Add(new DtoMobileDetailOffre { IsVisible = false });
							break;
						}
					case 2:
						{
							data.ListeDetailOffre.Add(new DtoMobileDetailOffre { IsVisible = false });
							break;
						}
				}

				// This is an exact, case-sensitive match, unlike the lower-case test in
				// GetCatalogue, so any other capitalisation of the type gets the mixed icon set.
				if (data.typeoffre == "Centre d'Estivage")
				{
					data.ListeDetailOffre[0].IconVue = "iconVueStandard.png";
					data.ListeDetailOffre[1].IconVue = "iconVueStandard.png";
					data.ListeDetailOffre[2].IconVue = "iconVueStandard.png";
				}
				else
				{
					data.ListeDetailOffre[0].IconVue = "iconVueStandard.png";
					data.ListeDetailOffre[1].IconVue = "iconVueMer.png";
					data.ListeDetailOffre[2].IconVue = "iconVuePiscine.png";
				}

				// Only this exact status turns IsPayementAuthorized on; any other status leaves
				// the value as received.
				if (data.Statut.Equals("En attente de paiement"))
					data.IsPayementAuthorized = true;

				return data;
			}
			return null;
		}

		/// <summary>
		/// Accept, refuse, delete and cancel all follow one pattern: a fresh service call with the
		/// id or input, CanLoadMore set true whether or not an answer came back, and the answer,
		/// null included, passed through unchanged.
		/// </summary>
		public async Task<DtoMobileAnnulerDemandeOutput> AccepterReservation(int demandeId)
		{
			ConventionHoteliere_CEService conventionHoteliereCEService = new ConventionHoteliere_CEService();
			DtoMobileAnnulerDemandeOutput data = await conventionHoteliereCEService.AccepterReservation(demandeId);
			CanLoadMore = true;
			return data != null ? data : null;
		}

		public async Task<DtoMobileAnnulerDemandeOutput> RefuserReservation(int demandeId)
		{
			ConventionHoteliere_CEService conventionHoteliereCEService = new ConventionHoteliere_CEService();
			DtoMobileAnnulerDemandeOutput data = await conventionHoteliereCEService.RefuserReservation(demandeId);
			CanLoadMore = true;
			return data != null ? data : null;
		}

		public async Task<DtoMobileAnnulerDemandeOutput> SupprimerReservation(int demandeId)
		{
			ConventionHoteliere_CEService conventionHoteliereCEService = new ConventionHoteliere_CEService();
			DtoMobileAnnulerDemandeOutput data = await conventionHoteliereCEService.SupprimerReservation(demandeId);
			CanLoadMore = true;
			return data != null ? data : null;
		}

		public async Task<DtoMobileAnnulerDemandeOutput> AnnulerReservation(DtoMobileAnnulerDemandeInput postParam)
		{
			ConventionHoteliere_CEService conventionHoteliereCEService = new ConventionHoteliere_CEService();
			DtoMobileAnnulerDemandeOutput data = await conventionHoteliereCEService.AnnulerReservation(postParam);
			CanLoadMore = true;
			return data != null ? data : null;
		}

		public async Task<DtoMobileAnnulerDemandePaiemenOutput> CancelPayement(int demandeId)
		{
			// Payment cancellation goes through EpaymentService instead, sending the id with an
			// empty comment.
			EpaymentService epaymentService = new EpaymentService();
			DtoMobileAnnulerDemandeInput postParam = new DtoMobileAnnulerDemandeInput();
			postParam.demande_id = demandeId;
			postParam.commentaire = "";
			DtoMobileAnnulerDemandePaiemenOutput data = await epaymentService.CancelPayement(postParam);
			CanLoadMore = true;
			return data != null ? data : null;
		}

		/// <summary>
		/// Each read of these expression-bodied command properties builds a new Command. Exceptions
		/// inside are shown in a snack and not rethrown.
		/// </summary>
		public Command NouvelleReservation_Command => new Command(async () =>
		{
			try
			{
				// The new page is created without this view model, unlike the page pushed by
				// Historique_Command.
				await Application.Current.MainPage.Navigation.PushAsyncSingle(new ConventionHoteliere_CEPage(), true);
			}
			catch (Exception ex)
			{
				AppsHelper.Snack(ex.Message, 5000, ex);
			}
		});

		public Command<DtoFamille> SelectedFamille_Command => new Command<DtoFamille>((famille) =>
		{
			try
			{
				// IndexOf returns -1 when the item is not in FamilleList, and the indexer then
				// throws ArgumentOutOfRangeException, which the catch shows. A found item has
				// IsSelected toggled.
				var index = FamilleList.IndexOf(famille);
				FamilleList[index].IsSelected = !FamilleList[index].IsSelected;
			}
			catch (Exception ex)
			{
				AppsHelper.Snack(ex.Message, 5000, ex);
			}
		});

		public Command<DtoFamille> RemoveFamille_Command => new Command<DtoFamille>((famille) =>
		{
			try
			{
				// ObservableCollection.Remove returns false for an absent item, so removing the
				// same item twice does nothing the second time.
				SelectedFamilleList.Remove(famille);
			}
			catch (Exception ex)
			{
				AppsHelper.Snack(ex.Message, 5000, ex);
			}
		});

		public Command<DtoAccompagnateur> AjouterAccompagnateur_Command => new Command<DtoAccompagnateur>((accompagnateur) =>
		{
			try
			{
				AccompagnateurList.Add(accompagnateur);
			}
			catch (Exception ex)
			{
				AppsHelper.Snack(ex.Message, 5000, ex);
			}
		});

		public Command<DtoAccompagnateur> RemoveAccompagnateur_Command => new Command<DtoAccompagnateur>((accompagnateur) =>
		{
			try
			{
				AccompagnateurList.Remove(accompagnateur);
			}
			catch (Exception ex)
			{
				AppsHelper.Snack(ex.Message, 5000, ex);
			}
		});

		public Command<DtoMobileOffre> ChangePosition => new Command<DtoMobileOffre>((etablissement) =>
		{
			try
			{
				// Walks the offers with their index and sets Position to the index of the one
				// equal (==) to the argument. The first offer with both Latitude and Longitude at
				// or below zero ends the scan: with such an offer at index 1, choosing the offer
				// at index 3 leaves Position as it was. A null list makes the foreach throw, and
				// the catch shows the error.
				foreach (var (value, i) in ConventionHoteliereList?.Select((value, i) => (value, i)))
				{
					if (value.Latitude <= 0 && value.Longitude <= 0)
						return;

					if (ConventionHoteliereList[i] == etablissement)
					{
						Position = i;
					}
				}
			}
			catch (Exception ex)
			{
				AppsHelper.Snack(ex.Message, 5000, ex);
			}
		});

		public Command<DtoFiltresCEAgrees> Filtrer_Command => new Command<DtoFiltresCEAgrees>((filterCEAgrees) =>
		{
			try
			{
				// vueType starts all false, so _valueVueMer stays false until the loop recomputes
				// it for each offer. The loop also records each detail Code's lookup result in it.
				var vueType = new Dictionary<string, bool>()
					{
						{ "STANDARD", false },
						{ "VUE MER", false },
						{ "VUE PISCINE", false }
					};

				var searchKey = filterCEAgrees.SearchKey;

				var nbrEnfant = filterCEAgrees.NbrEnfant;

				var listCatalogue = new List<DtoMobileOffre>();
				var _isCentreEstivage = false;
				var _isVueMer = false;
				var _isFlorie = false;
				var _isEtoiles = false;
				var _isCentreEstivageValue = false;
				var _valueVueMer = false;
				var _isFlorieValue = false;
				var _isEtoilesValue = false;

				var dateDebut = filterCEAgrees.DateDebutFin.DateDebut.Date;
				var dateFin = filterCEAgrees.DateDebutFin.DateFin.Date;
				_valueVueMer = vueType.ContainsValue(true);

				// Each flag tells whether at least one option in that filter group is ticked.
				_isCentreEstivage = filterCEAgrees.TypeEtablisment.ContainsValue(true);
				_isVueMer = filterCEAgrees.TypeVue.ContainsValue(true);
				_isFlorie = filterCEAgrees.TypeFormule.ContainsValue(true);
				_isEtoiles = filterCEAgrees.NbrEtoiles.ContainsValue(true);

				foreach (DtoMobileOffre item in ConventionHoteliereData.Catalogue.ToList())
					System.Console.WriteLine("Etablissement " + item.Etablissement + " Date " + item.DateDebut);

				if (_isCentreEstivage || _isVueMer || _isFlorie || _isEtoiles)
				{
					// When any category is selected, offers must also cover the whole chosen
					// range, as in the path with no category below.
					foreach (var catalogueItem in ConventionHoteliereData.Catalogue.Where(x => x.DateDebut.Date <= dateDebut && x.DateFin.Date >= dateFin).ToList())
					{
						// TryGetValue writes false when the key is absent, so an offer whose type,
						// formula or star value is not in the group never matches that group.
						filterCEAgrees.TypeEtablisment.TryGetValue(catalogueItem.typeoffre, out _isCentreEstivageValue);
						filterCEAgrees.TypeFormule.TryGetValue(catalogueItem.formule, out _isFlorieValue);
						filterCEAgrees.NbrEtoiles.TryGetValue(catalogueItem.NbrEtoile, out _isEtoilesValue);

						_valueVueMer = false;
						foreach (var item in catalogueItem.ListeDetailOffre)
						{
							if (item.Code != null)
							{
								// Only detail lines with a Code are read, and the offer matches
								// the selected view when any one of them matches.
								filterCEAgrees.TypeVue.TryGetValue(item.Code, out var codeVue);
								vueType[item.Code] = codeVue;
								_valueVueMer |= codeVue;
							}
						}


						// The branches cover all fifteen non-empty combinations of active groups,
						// and each keeps the offer only when it matches every active group. For
						// example, with views and stars active, an offer needs a detail Code
						// ticked in TypeVue and a star value ticked in NbrEtoiles, and its type
						// and formula are ignored.
						if (_isCentreEstivage && !_isVueMer && !_isFlorie && !_isEtoiles)
						{
							if (_isCentreEstivageValue)
								listCatalogue.Add(catalogueItem);
						}
						else if (!_isCentreEstivage && _isVueMer && !_isFlorie && !_isEtoiles)
						{
							if (_valueVueMer)
								listCatalogue.Add(catalogueItem);
						}
						else if (!_isCentreEstivage && !_isVueMer && _isFlorie && !_isEtoiles)
						{
							if (_isFlorieValue)
								listCatalogue.Add(catalogueItem);
						}
						else if (!_isCentreEstivage && !_isVueMer && !_isFlorie && _isEtoiles)
						{
							if (_isEtoilesValue)
								listCatalogue.Add(catalogueItem);
						}
						else if (_isCentreEstivage && _isVueMer && !_isFlorie && !_isEtoiles)
						{
							if (_isCentreEstivageValue && _valueVueMer)
								listCatalogue.Add(catalogueItem);
						}
						else if (_isCentreEstivage && _isVueMer && _isFlorie && !_isEtoiles)
						{
							if (_isCentreEstivageValue && _valueVueMer && _isFlorieValue)
								listCatalogue.Add(catalogueItem);
						}
						else if (!_isCentreEstivage && _isVueMer && _isFlorie && _isEtoiles)
						{
							if (_valueVueMer && _isFlorieValue && _isEtoilesValue)
								listCatalogue.Add(catalogueItem);
						}
						else if (!_isCentreEstivage && !_isVueMer && _isFlorie && _isEtoiles)
						{
							if (_isFlorieValue && _isEtoilesValue)
								listCatalogue.Add(catalogueItem);
						}
						else if (!_isCentreEstivage && _isVueMer && _isFlorie && !_isEtoiles)
						{
							if (_valueVueMer && _isFlorieValue)
								listCatalogue.Add(catalogueItem);
						}
						else if (!_isCentreEstivage && _isVueMer && !_isFlorie && _isEtoiles)
						{
							if (_valueVueMer && _isEtoilesValue)
								listCatalogue.Add(catalogueItem);
						}
						else if (_isCentreEstivage && !_isVueMer && !_isFlorie && _isEtoiles)
						{
							if (_isCentreEstivageValue && _isEtoilesValue)
								listCatalogue.Add(catalogueItem);
						}
						else if (_isCentreEstivage && _isVueMer && _isFlorie && _isEtoiles)
						{
							if (_isCentreEstivageValue && _valueVueMer && _isFlorieValue && _isEtoilesValue)
								listCatalogue.Add(catalogueItem);
						}
						else if (_isCentreEstivage && !_isVueMer && _isFlorie && !_isEtoiles)
						{
							if (_isCentreEstivageValue && _isFlorieValue)
								listCatalogue.Add(catalogueItem);
						}
						else if (_isCentreEstivage && _isVueMer && !_isFlorie && _isEtoiles)
						{
							if (_isCentreEstivageValue && _valueVueMer && _isEtoilesValue)
								listCatalogue.Add(catalogueItem);
						}
						else if (_isCentreEstivage && !_isVueMer && _isFlorie && _isEtoiles)
						{
							if (_isCentreEstivageValue && _isFlorieValue && _isEtoilesValue)
								listCatalogue.Add(catalogueItem);
						}
					}
				}
				else
				{
					// With no group ticked, only the date rule applies: the offer must start on or
					// before the chosen start day and end on or after the chosen end day.
					listCatalogue = ConventionHoteliereData.Catalogue.Where(x => x.DateDebut.Date <= dateDebut && x.DateFin.Date >= dateFin).ToList();
				}

				// "Autre" disables the child filter. Any other value must equal NbrEnfantsGratuit
				// as text, so "2" keeps offers with exactly 2 free children.
				if (!nbrEnfant.Equals("Autre"))
				{
					listCatalogue = listCatalogue.Where(his => his.NbrEnfantsGratuit.ToString().Equals(nbrEnfant)).ToList();
				}

				if (!string.IsNullOrEmpty(searchKey))
				{
					searchKey = searchKey.ToLower();
					// Case-insensitive substring match on establishment, city, type and formula;
					// null fields count as empty text.
					listCatalogue = listCatalogue.Where(his =>
					(his.Etablissement ?? "").ToLower().Contains(searchKey) ||
					(his.Ville ?? "").ToLower().Contains(searchKey) ||
					(his.typeoffre ?? "").ToLower().Contains(searchKey) ||
					(his.formule ?? "").ToLower().Contains(searchKey)
					).ToList();
				}

				// Follows the same convention as GetCatalogue: IsBusy true means no offer matched.
				// The list is replaced by a copy, and IndexIndicator restarts at 1 without
				// CarouselPosition being reset here.
				IsBusy = !listCatalogue.Any();
				IndexIndicator = listCatalogue.Any() ? string.Format("1 / {0}", listCatalogue.Count) : "- / -";
				ConventionHoteliereList = listCatalogue.Any() ? new List<DtoMobileOffre>(listCatalogue) : new List<DtoMobileOffre>();
			}
			catch (Exception exception)
			{
				AppsHelper.Snack(exception.Message, 5000, exception);
			}
		});
		
		public Command<string> Cherche_Command => new Command<string>(key =>
		{
			try
			{
				// A null key throws here and the catch shows it. An empty key matches every
				// record, since Contains("") is true, which restores the full history.
				key = key.ToLower();
				var listreservation = (HistoriqueReservationData ?? new List<DtoMobileHistoriqueReservation>())
					.Where(his =>
					(his.Etablissement ?? "").ToLower().Contains(key) ||
					(his.Ville ?? "").ToLower().Contains(key) ||
					(his.NumeroDemande ?? "").ToLower().Contains(key))
					.ToList();
				IsBusy = !listreservation.Any();
				HistoriqueReservation = new List<DtoMobileHistoriqueReservation>(listreservation);

			}
			catch (Exception exception)
			{
				AppsHelper.Snack(exception.Message, 5000, exception);
			}
		});
		#region Navigation

		public Command Historique_Command => new Command(async () =>
		{
			try
			{
				// The history page receives this instance rather than a new one, unlike the page
				// pushed by NouvelleReservation_Command.
				await Application.Current.MainPage.Navigation.PushAsyncSingle(new HistoriqueConventionHoteliere_CEPage(this), true);
			}
			catch (Exception ex)
			{
				AppsHelper.Snack(ex.Message, 5000, ex);
			}
		});

        public Command Filtres_Command => new Command(async () =>
        {
			try
			{
				// Does nothing while ConventionHoteliereList is null, that is, before a successful
				// GetCatalogue or after a failed one.
				if(ConventionHoteliereList != null)
                {
					// The page is built once and cached. Its options come from GetFusion over the
					// offers shown when it is first opened, and the event handler is attached only
					// once, so later filtering does not rebuild it.
					if (null == FiltresConventionHoteliere_CEPage)
					{
						var ListeStatutReservations = ConventionHoteliereList.SelectMany(a => a.GetFusion()).Distinct().ToList();
						FiltresConventionHoteliere_CEPage = new FiltresConventionHoteliere_CEPage(ListeStatutReservations);
						FiltresConventionHoteliere_CEPage.ParamsFilteredAcquired += (sender, e) =>
						{
							// Filter values chosen on the page come back through the event
							// arguments and are applied against the full catalogue.
							Filtrer_Command.Execute(e);
						};
					}

					await Application.Current.MainPage.Navigation.PushAsyncSingle(FiltresConventionHoteliere_CEPage, true);
				}				
			}
			catch (Exception ex)
			{
				AppsHelper.Snack(ex.Message, 5000, ex);
			}
		});

		#endregion
	}
}
