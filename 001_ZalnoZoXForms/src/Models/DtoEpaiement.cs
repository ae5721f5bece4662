/*
 * Models for online payment: a payment line that also carries view state for an expandable list,
 * request summaries and details that hold those lines, and the inputs and output of a payment
 * call. The output carries an HTML content string and a gateway URL.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace ZalnoZo.XForms.Models
{
    /// <summary>
    /// Derives from BindableObject so the two view-state properties can notify bindings; the data
    /// properties raise no change notifications.
    /// </summary>
    public class DtoLignePaiementEnligneMobile : BindableObject
    {
        private bool isCollapsed;
        private double imgRotation;

        /// <summary>
        /// Ids, amounts, status and dates are nullable, so an absent value stays null rather than
        /// zero or MinValue.
        /// </summary>
        public long? LignePaiementEnLigneId { get; set; }
        public long? DemandePaiementId { get; set; }
        public int? StatutId { get; set; }
        public string StatutActuel { get; set; }
        public string EtatBackground { get; set; }
        public decimal? MontantTotal { get; set; }
        public DateTime? DateDebutDemandeEstivage { get; set; }
        public DateTime? DateExpiration { get; set; }
        /// <summary>
        /// Each set raises PropertyChanged even when the value is unchanged; OnPropertyChanged
        /// takes the property name from the calling member.
        /// </summary>
        public bool IsCollapsed { get => isCollapsed; set { isCollapsed = value; OnPropertyChanged(); } }
        public double ImgRotation { get => imgRotation; set { imgRotation = value; OnPropertyChanged(); } }
    }

    public class DtoDemandePaiementEnLigneMobileInitEdit
    {
        public long? DemandePaiementEnLigneId { get; set; }
        public string StatutActuel { get; set; }
        public string EtatBackground { get; set; }
        public DateTime? DateDemande { get; set; }
        public DateTime? DateExpiration { get; set; }
        public bool IsExpired { get; set; }
    }

    public class DtoDemandePaiementEnLigneMobileDetail
    {
        public long? DemandePaiementEnLigneId { get; set; }
        public string NumDemande { get; set; }
        public int? StatutId { get; set; }
        public string StatutActuel { get; set; }
        public string EtatBackground { get; set; }
        public decimal? MontantPaiementTotal { get; set; }
        /// <summary>
        /// An ObservableCollection, so a bound list updates as lines are added or removed.
        /// </summary>
        public ObservableCollection<DtoLignePaiementEnligneMobile> ListeLignesDePaiementEnLigne { get; set; }
    }

    public class DtoMobilePayerInput
    {
        /// <summary>
        /// Line ids are long, while the optional IdDemandeEstivage is an int.
        /// </summary>
        public List<long> IdsLignesDmandesList { get; set; }
        public int? IdDemandeEstivage { get; set; }
    }

    public class DtoMobilePayerCMIInput
    {
        public long DemandeId { get; set; }
    }

    public class DtoMobilePayerOutput
    {
        public long? DemandePaiementId { get; set; }
        public string CMIHtmlContent { get; set; }
        public string GateWayUrl { get; set; }
    }

    /// <summary>
    /// Output type that declares no members.
    /// </summary>
    public class DtoMobileAnnulerDemandePaiemenOutput
    {
    }
}
