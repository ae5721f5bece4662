/*
 * Describes a visitor by name, organisation, function and NumPiece. NomPrenom joins Nom and Prenom
 * with a space.
 */
namespace ZalnoZo.XForms.Models
{
    public class DtoVisiteurs
    {
        public int VisiteursId { get; set; }
        public string Nom { get; set; }
        public string Prenom { get; set; }
        public string Organisme { get; set; }
        public string Fonction { get; set; }
        public string NumPiece { get; set; }
        public string NomPrenom { get { return Nom + " " + Prenom; } }
    }
}
