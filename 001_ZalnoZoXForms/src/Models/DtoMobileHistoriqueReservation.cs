/*
 * Holds one reservation history entry for display: status, establishment, city, request number and
 * stay dates. Its state background color starts from the helper's lookup of "Gray" at construction
 * and can be replaced.
 */
using System;

namespace ZalnoZo.XForms.Models
{
    public class DtoMobileHistoriqueReservation
    {
        private string etatBackground = AppsHelper.LookupColor("Gray");
        public string CategorieStatutCode { get; set; }
        public int? CategorieStatutId { get; set; }
        public DateTime date_entree { get; set; }
        public DateTime date_sortie { get; set; }
        public string Etablissement { get; set; }
        public int Id { get; set; }
        public string NumeroDemande { get; set; }
        public string StatutActuel { get; set; }
        public string Ville { get; set; }
        public string EtatBackground
        {
            get
            {
                return etatBackground;
            }
            set
            {
                etatBackground = value;
            }
        }

        public string DateEntreeSortie {
            get {
                // Joins the entry and exit dates as day/month/year into one "Du … Au …" line.
                return "Du " + date_entree.ToString("dd/MM/yyyy") + " Au " + date_sortie.ToString("dd/MM/yyyy");
            }
        }
    }
}
