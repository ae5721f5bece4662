/*
 * Defines ListeAcce, which has the same shape as DtoAcce, and DtoVisiteur. DtoVisiteur is one
 * visitor of an access request, with identity and contact text, optional links to a request and a
 * service, a visitor id and an isDeleted flag carried with the record.
 */
using ZalnoZo.XForms.ViewModels;

namespace ZalnoZo.XForms.Models
{
    public class ListeAcce
    {

        public int AccesId { get; set; }
        public string Libelle { get; set; }
        public int ZoneId { get; set; }
        public object ZoneLibelle { get; set; }
    }

    public class DtoVisiteur
    {
        public string NomPrenomVisiteur { get; set; }
        public string NumeroPieceIdentite { get; set; }
        public string EntrepriseOrganisme { get; set; }
        public string GSMVisiteur { get; set; }
        public string FonctionVisiteur { get; set; }

        public long? DemandeId { get; set; }

        public int? ServiceId { get; set; }
        public long VisiteurId { get; set; }

        public bool isDeleted { get; set; }
    }
}
