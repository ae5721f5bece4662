/*
 * Shapes the data exchanged for meeting-room requests: the key used to fetch one request, the
 * equipment options and participants, the data for creating and editing a request, history rows
 * and the reservation sent back. The edit shape carries both full option lists and selected ids,
 * plus permission flags that decide which actions apply.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ZalnoZo.XForms.Models
{
    public class DtoApiSalleReunionRequest
    {
        public long DemandeId { get; set; }
        public string Profile { get; set; }
    }

    public class DtoApiMoyenSalleReunion
    {
        public int Id { get; set; }
        public string Libelle { get; set; }
        public bool IsSelected { get; set; }
        /// <summary>
        /// Every new option starts with this gray radio icon; IsSelected and RadioImage are
        /// separate properties, so changing one leaves the other as it was.
        /// </summary>
        public string RadioImage { get; set; } = "iconRadioGray.png";
    }

    public class DtoApiParticipantUtilities
    {
        public int ParticipantId { get; set; }
        public string NomPrenom { get; set; }
        public string EntrepriseOrganisme { get; set; }
    }

    public class DtoApiSalleReunionInitierCreate
    {
        public DateTime DateDebutReunion { get; set; }
        public DateTime DateFinReunion { get; set; }
        public List<DtoVP> ListeVp { get; set; }
        public List<DtoApiMoyenSalleReunion> MoyenSalleReunionList { get; set; }
    }

    public class DtoApiSalleReunionInitierEdit
    {
        public long DemandeId { get; set; }
        public string StatutActuel { get; set; }
        public string Entite { get; set; }
        public string ObjectReunion { get; set; }
        public int? IdVP { get; set; }
        /// <summary>
        /// Starts at -1, which a Xamarin.Forms Picker treats as no selection, while IdVP starts as
        /// null.
        /// </summary>
        public int SelectedIndexVP { get; set; } = -1;
        public int NombrePersonne { get; set; }
        public DateTime DateDebutReunion { get; set; }
        public DateTime DateFinReunion { get; set; }
        public TimeSpan HeureDebut { get; set; }
        public TimeSpan HeureFin { get; set; }
        public List<DtoVP> ListeVp { get; set; }
        public List<DtoApiMoyenSalleReunion> MoyenSalleReunionList { get; set; }
        public List<DtoApiMoyenSalleReunion> MoyenSalleReunionListEdit { get; set; }
        public List<int> MoyenSalleReunionSelectedList { get; set; }
        public List<DtoApiParticipantUtilities> ListePersonnes { get; set; }
        /// <summary>
        /// An ObservableCollection, so a bound list sees participants added or removed, which the
        /// plain ListePersonnes list does not report.
        /// </summary>
        public ObservableCollection<DtoApiParticipantUtilities> ListePersonnesEdit { get; set; }
        public bool IsEnabled { get; set; }
        public bool IsDeleteAuthorized { get; set; }
        public bool IsSaveAuthorized { get; set; }
        public bool IsCancelAuthorized { get; set; }
        public bool IsSendAuthorized { get; set; }
        /// <summary>
        /// True when at least one of the four permission flags is set; for example, only
        /// IsSendAuthorized true gives true, and all four false gives false.
        /// </summary>
        public bool IsHasAction => IsDeleteAuthorized || IsSaveAuthorized || IsCancelAuthorized || IsSendAuthorized;
    }

    public class DtoApiDemandeSalleReunionHistorique
    {
        public long DemandeId { get; set; }
        public string ObjectReunion { get; set; }
        public string DateDemande { get; set; }
        public string DateDebutReunion { get; set; }
        /// <summary>
        /// History rows keep dates as strings, so any formatting is done before they reach this
        /// object.
        /// </summary>
        public string DateHeureDebut { get; set; }
        public string StatutActuel { get; set; }
        public string EtatBackground { get; set; }
    }

    public class DtoApiDemandeReservationSalleReunion
    {
        public int DemandeId { get; set; }
        public string Entite { get; set; }
        public int? IdVP { get; set; }
        public DateTime DateDebutReunion { get; set; }
        public DateTime DateFinReunion { get; set; }
        /// <summary>
        /// Hours travel as strings here, while the edit shape keeps them as TimeSpan values.
        /// </summary>
        public string HeureDebutReunion { get; set; }
        public string HeureFinReunion { get; set; }
        public int NombrePersonne { get; set; }
        public List<DtoApiParticipantUtilities> ListePersonnes { get; set; }
        public string ObjectReunion { get; set; }
        public List<int> MoyenSalleReunionSelectedList { get; set; }
        public bool IsSaveToBrouillon { get; set; }
    }
}
