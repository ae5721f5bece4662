/*
 * Describes a hotel or holiday-centre offer for display: identity fields, photos, detail offers,
 * child allowance and coordinates, plus read-only properties that format text for binding. The
 * date-based properties are not stored. DateDebut, DateFin, Date and CategorieStatutCode are
 * recomputed from the clock on every read, so their values move forward as time passes.
 */
using System;
using System.Collections.Generic;

namespace ZalnoZo.XForms.Models
{
    public class ConventionHoteliere_CEModel
    {
        /// <summary>
        /// Default outline colour string that OutlineColor returns until a caller sets another.
        /// </summary>
        private string outlineColor = "#10e6811F";

        public string Etablissement { get; set; }

        public int? etoiles { get; set; }

        public string formule { get; set; }

        public int? formule_id { get; set; }

        public List<string> ListeCheminsPhotos { get; set; }

        public List<DetailOffreModel> ListeDetailOffre { get; set; }

        public int? NbrEnfantsGratuit { get; set; }

        public int offre_id { get; set; }

        public string typeoffre { get; set; }

        public int? typeoffre_id { get; set; }

        public string Ville { get; set; }

        public int ville_id { get; set; }

        public double Latitude { get; set; }
        public double Longitude { get; set; }

        /// <summary>
        /// True only for a star count from 1 to 5. A null etoiles makes both lifted comparisons
        /// false, so 0, null and 6 all give false.
        /// </summary>
        public bool IsHasEtoiles
        {
            get
            {
                if (this.etoiles > 0 && this.etoiles <= 5)
                {
                    return true;
                }

                return false;
            }
        }

        public List<string> ListeEtoiles
        {
            get;
            set;
        }

        public string EtablissementVille
        {
            get
            {
                return $"{Etablissement} {Ville}";
            }
        }

        public string OutlineColor
        {
            get
            {
                return outlineColor;
            }

            set
            {
                outlineColor = value;
            }
        }

        /// <summary>
        /// Always ten days after the moment of reading, and DateFin is fifty days after it, so the
        /// pair always spans 40 days.
        /// </summary>
        public System.DateTime DateDebut { get { return DateTime.Now.AddDays(10); } }

        public System.DateTime DateFin { get { return DateTime.Now.AddDays(50); } }

        /// <summary>
        /// Built from DateDebut. For a start on 15 March the number is 3 + 15 + 154 = 172, which
        /// gives "Réservation N° 172/3/15".
        /// </summary>
        public string CategorieStatutCode
        {
            get
            {
                return $"Réservation N° {DateDebut.Month + DateDebut.Day + 154}/{DateDebut.Month}/{DateDebut.Day}";
            }
        }

        /// <summary>
        /// The d format gives the current culture's short date pattern.
        /// </summary>
        public string Date
        {
            get
            {
                return $"Du {DateDebut:d} au {DateFin:d}";
            }
        }
    }
}
