/*
 * Holds one row of the access-request history and derives display text from its fields: a request
 * number, a visitor count, a date range and a background colour.
 */
using ZalnoZo.XForms.ViewModels;
using System;

namespace ZalnoZo.XForms.Models
{
    public class DtoApiDemandeAccesHistorique
    {
        public object DemandeId { get; set; }
        public object NumeroDemande { get; set; }
        public int NombreVisiteurs { get; set; }
        public string EntiteHote { get; set; }
        public string StatutActuel { get; set; }
        public int? CategorieStatutId { get; set; }
        public string CategorieStatutCode { get; set; }
        public string Collaborateur { get; set; }
        public string Referent { get; set; }
        public DateTime DateDebut { get; set; }
        public DateTime DateFin { get; set; }
        public string HeureDebut { get; set; }
        public string HeureFin { get; set; }
        /// <summary>
        /// Unboxes DemandeId and falls back to NumeroDemande when DemandeId is 0. DemandeId must
        /// always hold a boxed long, and NumeroDemande must hold one whenever DemandeId is 0, for
        /// the casts to succeed.
        /// </summary>
        public long IdOrNumeroDemande
        {
            get
            {
                if ((long)this.DemandeId != 0)
                {
                    return (long)this.DemandeId;
                }

                return (long)this.NumeroDemande;
            }
        }

        /// <summary>
        /// Adds the plural s only above one: 1 gives "1 Visiteur", 0 gives "0 Visiteur" and 3 gives
        /// "3 Visiteurs".
        /// </summary>
        public string StatutVisiteur
        {
            get
            {
                return $"{this.NombreVisiteurs} Visiteur" + (this.NombreVisiteurs > 1 ? "s" : "");
            }
        }

        /// <summary>
        /// Uses a fixed day, month, year order whatever the culture, though the slash in a .NET
        /// custom format takes the culture's date separator.
        /// </summary>
        public string DateDebutFin
        {
            get
            {
                return "Du " + this.DateDebut.ToString("dd/MM/yyyy") + " au " + this.DateFin.ToString("dd/MM/yyyy");
            }
        }

        /// <summary>
        /// Starts with the colour AppsHelper.LookupColor returns for Gray, and can be replaced
        /// through EtatBackground.
        /// </summary>
        private string etatBackground = AppsHelper.LookupColor("Gray");

        public string EtatBackground
        {
            get
            {
                return this.etatBackground;
            }
            set
            {
                this.etatBackground = value;
            }
        }
    }
}
