/*
 * Holds one reservation-history row: the stay model, status code and id, request number, and
 * display state, icon and colours.
 */
using ZalnoZo.XForms.ViewModels;

namespace ZalnoZo.XForms.Models
{
    public class HistoriqueReservationModel
    {
        public ConventionHoteliere_CEModel ConventionHoteliere_CE { get; set; }

        public string CategorieStatutCode { get; set; }

        public int? CategorieStatutId { get; set; }

        public int Id { get; set; }

        public string NumeroDemande { get; set; }

        /// <summary>
        /// Reads the dates of ConventionHoteliere_CE, which must be set, and shows them in the
        /// culture's short date pattern. Those dates follow the clock, so the text changes from day
        /// to day.
        /// </summary>
        public string Date
        {
            get
            {
                return $"Du {ConventionHoteliere_CE.DateDebut:d} au {ConventionHoteliere_CE.DateFin:d}";
            }
        }

        public string Etat { get; set; }

        public string Icon { get; set; }

        public string IconBackground { get; set; }

        public string EtatBackground { get; set; }
    }
}
