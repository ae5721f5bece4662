/*
 * Carries changes to one detail offer: its two ids, a detail_offre string, an optional capacity
 * and an optional per-room child limit.
 */
namespace ZalnoZo.XForms.Models
{
    public class DtoModifierDetailOffre
    {
        public int detail_offre_id { get; set; }

        public int offre_id { get; set; }

        public string detail_offre { get; set; }

        public int? capacite { get; set; }

        public int? Nbr_Max_Enfant_Chbre_Parent { get; set; }
    }
}
