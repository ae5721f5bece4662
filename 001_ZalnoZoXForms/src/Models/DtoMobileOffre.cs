/*
 * Models catalogue offers for data binding, with small helper types for per-offer details and rate
 * entries. DtoMobileOffre mixes plain data properties from the service with computed display
 * strings. Views can change IsLoadImage, OutlineColor and BackgroundColor at runtime; only these
 * three raise change notifications. Computed values are rebuilt on every read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace ZalnoZo.XForms.Models
{
    public class ListeTarif
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
    /// <summary>
    /// One detail line of an offer; IsVisible starts true, so it shows unless hidden explicitly.
    /// </summary>
    public class ListeDetailOffre
    {
        public string Code { get; set; }
        public int detail_offre_id { get; set; }
        public string Libelle { get; set; }
        public List<ListeTarif> ListeTarifs { get; set; }
        public int GridColumn { get; set; }
        public int ImageVue { get; set; }
        bool isVisible = true;
        public bool IsVisible
        {
            get
            {
                return isVisible;
            }
            set
            {
                isVisible = value;
            }
        }
    }
    public class DtoMobileOffre : BindableObject
    {
        private string image;
        private bool isLoadImage = true;
        /// <summary>
        /// Read from the running application's resources each time an instance is built, so
        /// Application.Current must exist and hold this key first.
        /// </summary>
        private Color outlineColor = (Color)Xamarin.Forms.Application.Current.Resources["LightBackgroundColor"];
        private Color backgroundColor = Color.White;
        /// <summary>
        /// Returns Ville, Etablissement, formule and typeoffre in that fixed order; any entry may
        /// be null.
        /// </summary>
        public string[] GetFusion()
        {
            return new string[] { Ville, Etablissement, formule, typeoffre };
        }

        public int NbrEtoile
        {
            get
            {
                // A missing star count reads as 0.
                if (etoiles != null) return etoiles.Value;
                else return 0;
            }
        }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string Image
        {
            get
            {
                // FirstOrDefault gives null for a null or empty photo list, so both fall back to
                // the placeholder, as does a path marking an unavailable image. Otherwise the path
                // is appended to a fixed base address.
                string chemin = ListeCheminsPhotos?.FirstOrDefault();
                if (chemin == null || chemin.Contains("image-non-disponible"))
                {
                    return "loading_placeholder.png";
                }
                return "https://booking.example/mobileapi"+chemin;
            }
        }

        public bool IsLoadImage
        {
            get
            {
                return isLoadImage;
            }
            set
            {
                isLoadImage = value;
                // The setter doesn't compare with the old value, so every assignment notifies
                // bindings.
                OnPropertyChanged("IsLoadImage");
            }
        }

        public string StatutNbrEnfant {
            get {
                // With no count a fixed sentence is shown; with a count of 1 the text ends in ":
                // 1".
                if (NbrEnfantsGratuit == null)
                {
                    return "Hébergement gratuit pour les enfants moins de " + "2" + " ans";
                }
                return "Nombre d'enfants partageant la chambre des parents : " + NbrEnfantsGratuit;
            }
        }

        public bool IsHasEtoiles
        {
            get
            {
                // A null etoiles makes both lifted comparisons false, so only counts 1 to 5 return
                // true.
                if(etoiles>0 && etoiles<=5)
                {
                    return true;
                }
                return false;
            }
        }

        public List<string> ListeEtoiles { get; set; }
        public string EtablissementVille
        {
            get
            {
                return $"{Etablissement} {Ville}";
            }
        }

        public Color OutlineColor { get {
                return outlineColor;
            }
            set {
                outlineColor = value;
                OnPropertyChanged("OutlineColor");
            }
        }

        public Color BackgroundColor
        {
            get
            {
                return backgroundColor;
            }
            set
            {
                backgroundColor = value;
                OnPropertyChanged("BackgroundColor");
            }
        }
        public DateTime DateDebut
        {
            // Recomputed from the current clock on each read, so DateDebut, DateFin and the
            // strings built from them shift over time.
            get { return DateTime.Now.AddDays(10); }
        }

        public DateTime DateFin
        {
            get { return DateTime.Now.AddDays(50); }
        }

        public string CategorieStatutCode
        {
            get {
                // Built from DateDebut's month and day, so the label changes as the clock
                // advances.
                return $"Réservation N° {(DateDebut.Month + 154 + DateDebut.Day)}/{DateDebut.Month}/{DateDebut.Day}";
            }
        }

        public string Date
        {
            get
            {
                // The d format gives the current culture's short date.
                return $"Du {DateDebut:d} au {DateFin:d}";
            }
        }
        public string Etablissement { get; set; }
        public int? etoiles { get; set; }
        public string formule { get; set; }
        public int? formule_id { get; set; }
        public List<string> ListeCheminsPhotos { get; set; }
        public List<DtoMobileDetailOffre> ListeDetailOffre { get; set; }
        public int? NbrEnfantsGratuit { get; set; }
        public int offre_id { get; set; }
        public string typeoffre { get; set; }
        public int? typeoffre_id { get; set; }
        public string Ville { get; set; }
        public int ville_id { get; set; }
    }
}
