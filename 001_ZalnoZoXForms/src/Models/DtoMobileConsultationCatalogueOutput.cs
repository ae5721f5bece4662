/*
 * Groups a catalogue response: the offers, the family relationship options and the family members.
 */
using System.Collections.Generic;

namespace ZalnoZo.XForms.Models
{
    public class DtoMobileConsultationCatalogueOutput
    {
        public List<DtoMobileOffre> Catalogue { get; set; }
        public List<ListeLienFamilial> ListeLienFamilial { get; set; }
        public MembresFamille MembresFamille { get; set; }
    }
}
