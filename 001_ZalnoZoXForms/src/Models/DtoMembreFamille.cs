/*
 * Defines a selectable family member for bound lists. It also defines a container that pairs an
 * offer with family members, family-link choices and a selected view number.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace ZalnoZo.XForms.Models
{
    public class DtoFamille : BindableObject
    {
        private bool isSelected;

        public string Nom { get; set; }
        public string Prenom { get; set; }
        public string Sexe { get; set; }
        public decimal RELATION_ID { get; set; }

        public string NomPrenom { get { return $"{Nom} {Prenom}"; } }

        /// <summary>
        /// A null Sexe gives "Conjounte". Otherwise a value starting with a capital M gives "Fils",
        /// and anything else, lower-case "m" included, gives "Fille".
        /// </summary>
        public string Relation
        {
            get
            {
                if (Sexe == null)
                {
                    return "Conjounte";
                }

                return Sexe.StartsWith("M") ? "Fils" : "Fille";
            }
        }

        public string NomPrenomRelation { get { return $"{Nom} {Prenom} ({Relation})"; } }

        public bool IsSelected
        {
            get
            {
                return isSelected;
            }

            set
            {
                isSelected = value;
                // Raises PropertyChanged so that bound views refresh when the selection changes.
                OnPropertyChanged("IsSelected");
            }
        }
    }

    public class DtoConventionHoteliere_CEEdit
    {
        public DtoMobileOffre Offre { get; set; }

        public MembresFamille MembresFamille { get; set; }

        public List<ListeLienFamilial> LienFamilialList { get; set; }

        public int SelectedVue { get; set; }

        /// <summary>
        /// Does an exact, case-sensitive match of Offre.typeoffre against "Centre d'Estivage".
        /// Offre and its typeoffre must both be set before this is read.
        /// </summary>
        public bool IsCE
        {
            get
            {
                return Offre.typeoffre.Equals("Centre d'Estivage") ? true : false;
            }
        }
    }
}
