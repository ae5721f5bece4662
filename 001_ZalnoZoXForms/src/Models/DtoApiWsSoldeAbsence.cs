/*
 * Holds one absence balance for a type. Droit, Reliquat, TotalConsomme and TotalReport are
 * doubles, while the minimum and maximum bounds are strings that need parsing before numeric use.
 */
namespace ZalnoZo.XForms.Models
{
    public class DtoApiWsSoldeAbsence 
    {
        public int TypeAbsenceId { get; set; }
        public string DateEffet { get; set; }
        public string TypeAbsence { get; set; }
        public double Droit { get; set; }
        public double Reliquat { get; set; }
        public double TotalConsomme { get; set; }

        public double TotalReport { get; set; }
        public string MinAutorise { get; set; }
        public string MaxAutorise { get; set; }
    }
}
