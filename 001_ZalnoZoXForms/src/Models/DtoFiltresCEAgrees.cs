/*
 * Holds search filters for offers: a search key, and option-to-checked maps for establishment
 * type, view and formula. It also holds a star-count map keyed by int, a date interval and a child
 * count kept as text.
 */
using System.Collections.Generic;

namespace ZalnoZo.XForms.Models
{
    public class DtoFiltresCEAgrees
    {
        public string SearchKey { get; set; }

        public Dictionary<string, bool> TypeEtablisment { get; set; }

        public Dictionary<string, bool> TypeVue { get; set; }

        public Dictionary<string, bool> TypeFormule { get; set; }

        public Dictionary<int, bool> NbrEtoiles { get; set; }

        public DtoDateInterval DateDebutFin { get; set; }

        public string NbrEnfant { get; set; }
    }
}
