/*
 * Carries a stay booking to save. It holds the dates, the selected children and spouses by id, the
 * isCollabParticipant flag and the detail offer. It also holds the room layout, the companions, a
 * phone number and collab_id.
 */
using System;
using System.Collections.Generic;

namespace ZalnoZo.XForms.Models
{
    public class DtoMobileEnregistrerInput
    {
        public int? demande_id { get; set; } // id de demande
        public DateTime dateEntree { get; set; }
        public DateTime dateSortie { get; set; }
        public List<int> listeEnfant { get; set; }
        public List<int> listeConjoint { get; set; }
        public bool isCollabParticipant { get; set; }

        public int detail_offre_id { get; set; }
        public List<DtoChambre> listeChambre { get; set; }

        public List<DtoAccompagnateur> listeAccompagnateurs { get; set; }

        public string telephone { get; set; }
        public int collab_id { get; set; }
    }
}
