/*
 * One past absence entry. Dates are kept as strings, duration is a double, and the type has both a
 * label and an id.
 */
namespace ZalnoZo.XForms.Models
{
    public class DtoApiWsHistoriqueAbsence
    {
        public string DateDebut { get; set; }
        public string DateFin { get; set; }

        public double Duree { get; set; }

        public string TypeAbsence { get; set; }

        public int TypeAbsenceId { get; set; }

        public string TypeDemande { get; set; }
    }
}
