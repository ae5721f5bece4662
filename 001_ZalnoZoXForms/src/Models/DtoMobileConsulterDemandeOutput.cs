/*
 * Holds the full detail of one request as returned for consultation. It covers both hotel or
 * holiday-centre stays and visit requests, and turns the raw fields into display text. Derived
 * properties format the photo, date range, amount and status colour, merge children and spouses
 * into one name list, and report whether stars or an amount are present. Action flags such as
 * IsSaveAuthorized or IsPayementAuthorized are plain values taken from the response.
 */
using ZalnoZo.XForms.ViewModels;
using System.Collections.Generic;
using System.Linq;

namespace ZalnoZo.XForms.Models
{
    public class DtoMobileConsulterDemandeOutput
    {
        /// <summary>
        /// Backing field for IsPayementAuthorized. The wrapper around it adds no logic and no
        /// notification.
        /// </summary>
        private bool isPayementAuthorized;

        #region Ce/Ha

        #region Parent

        public string CodeDemande { get; set; }

        public System.DateTime DateEntree { get; set; }

        public System.DateTime DateSortie { get; set; }

        public int detail_offre_id { get; set; }

        public string ErrorMessage { get; set; }

        public string Etablissement { get; set; }

        public int? etoiles { get; set; }

        public string formule { get; set; }

        public bool IsCollabParticipant { get; set; }

        public List<DtoAccompagnateur> ListeAccompagnateurs { get; set; }

        public List<string> ListeCheminsPhotos { get; set; }

        public List<DtoMobileDetailOffre> ListeDetailOffre { get; set; }

        public List<DtoMobileChronologie> Chronologie { get; set; }

        public string typeoffre { get; set; }

        public string Ville { get; set; }

        public string WarningMessage { get; set; }

        #endregion Parent

        public decimal? Montant { get; set; }

        public string Statut { get; set; }

        public string CodeCategorie { get; set; }

        public int? CategorieStatutId { get; set; }

        public string NomCollaborateur { get; set; }

        public string PrenomCollaborateur { get; set; }

        public bool IsSaveAuthorized { get; set; }

        public bool IsCancelAuthorized { get; set; }

        public bool IsDeleteAuthorized { get; set; }

        public bool IsSendAuthorized { get; set; }

        public bool IsRefuserPropositionAuthorized { get; set; }

        public bool IsAccepterPropositionAuthorized { get; set; }

        public bool IsDownloadVoucherAuthorized { get; set; }
        public bool IsPayementAuthorized
        {
            get
            {
                return isPayementAuthorized;
            }
            set
            {
                isPayementAuthorized = value;
            }
        }

        public string telephone { get; set; }

        public List<DtoEnfant> ListeEnfant { get; set; }

        public List<DtoConjoint> ListeConjoint { get; set; }

        /// <summary>
        /// Builds a new list on each read, children first and then spouses. It copies only the
        /// names, so lienfamilial stays null. ListeEnfant and ListeConjoint must both be set,
        /// because each one is enumerated.
        /// </summary>
        public List<FammileExtended> ListEnfantConjoint
        {
            get
            {
                var fammile = new List<FammileExtended>();
                foreach (var enfant in ListeEnfant)
                {
                    fammile.Add(new FammileExtended() { Nom = enfant.NOM, Prenom = enfant.PRENOM });
                }

                foreach (var conjoint in ListeConjoint)
                {
                    fammile.Add(new FammileExtended() { Nom = conjoint.NOM, Prenom = conjoint.PRENOM });
                }

                return fammile;
            }
        }

        #endregion Ce/Ha

        #region Visites

        /// <summary>
        /// Fields used by visit requests rather than by stays.
        /// </summary>
        public int DemandeId { get; set; }

        public string NumeroDemande { get; set; }

        #endregion Visites

        /// <summary>
        /// Uses only the first photo path. A path containing image-non-disponible maps to the local
        /// placeholder image, and any other path is appended to a fixed base address.
        /// ListeCheminsPhotos must have a non-null first entry.
        /// </summary>
        public string Image
        {
            get
            {
                if (ListeCheminsPhotos.FirstOrDefault().Contains("image-non-disponible"))
                {
                    return "loading_placeholder.png";
                }

                return "https://mobile-api.example/mobileapi" + ListeCheminsPhotos.FirstOrDefault();
            }
        }

        public string DateDuAu
        {
            get
            {
                // Both ends use the fixed dd/MM/yyyy pattern and are joined as "Du ... Au ...".
                return "Du " + DateEntree.ToString("dd/MM/yyyy") + " Au " + DateSortie.ToString("dd/MM/yyyy");
            }
        }

        /// <summary>
        /// Casting to int drops the fraction, so 1250.75 shows as "1250 MAD". A missing amount
        /// gives an empty string.
        /// </summary>
        public string MontantTotalPayer
        {
            get
            {
                if (this.Montant.HasValue)
                {
                    return $"{((int)Montant.Value)} MAD";
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// True whenever etoiles has a value, zero included, unlike the 1-to-5 rule of
        /// ConventionHoteliere_CEModel.
        /// </summary>
        public bool IsHasEtoiles
        {
            get
            {
                if (this.etoiles.HasValue)
                {
                    return true;
                }

                return false;
            }
        }

        public bool IsHasMontant
        {
            get
            {
                if (this.Montant.HasValue)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Looks Statut up in ViewModelBase.CodeStatutsColor and returns the hex colour stored for
        /// it. When no entry matches, it falls back to the colour AppsHelper.LookupColor gives for
        /// Gray.
        /// </summary>
        public string EtatBackground
        {
            get
            {
                string colorhexa;

                if (ViewModelBase.CodeStatutsColor.TryGetValue(Statut, out colorhexa))
                {
                    return colorhexa;
                }

                return AppsHelper.LookupColor("Gray");
            }
        }
    }
}
