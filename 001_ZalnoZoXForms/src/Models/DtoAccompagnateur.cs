/*
 * Describes a companion by name and by family link, choosing between a listed link label and a
 * free-text one.
 */
namespace ZalnoZo.XForms.Models
{
    public class DtoAccompagnateur
    {
        public string Nom { get; set; }

        public string Prenom { get; set; }

        public int? id_lienfamilial { get; set; }

        public string lienfamilial { get; set; }

        public string autreLienFamiliale { get; set; }

        public string NomPrenom
        {
            get
            {
                return $"{Nom} {Prenom}";
            }
        }

        /// <summary>
        /// An id_lienfamilial of 0 selects the free-text autreLienFamiliale. Any other value, null
        /// included, returns lienfamilial.
        /// </summary>
        public string LienAccompagnateur
        {
            get
            {
                return this.id_lienfamilial == 0 ? this.autreLienFamiliale : this.lienfamilial;
            }
        }
    }
}
