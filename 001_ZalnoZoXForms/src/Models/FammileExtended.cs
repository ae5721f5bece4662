/*
 * Holds one family member's names for display, with NomPrenom joining them and an optional
 * lienfamilial text.
 */
namespace ZalnoZo.XForms.Models
{
    public class FammileExtended
    {
        public string Nom { get; set; }

        public string Prenom { get; set; }

        public string NomPrenom
        {
            get
            {
                return Nom + " " + Prenom;
            }
        }

        public string lienfamilial { get; set; }
    }
}
