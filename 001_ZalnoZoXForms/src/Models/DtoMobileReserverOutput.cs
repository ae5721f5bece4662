/*
 * Pairs the output and the input of a reservation check. The output gives capacity, room
 * configurations and detail offers, plus date-interval lists for pending requests, stop sales,
 * blocked periods and available periods. It also gives an optional amount and a per-room child
 * limit. The input repeats the booking choices of the save request, without rooms, phone,
 * demande_id or collab_id.
 */
using ZalnoZo.XForms.ViewModels;
using System;
using System.Collections.Generic;

namespace ZalnoZo.XForms.Models
{
    public class DtoMobileReserverOutput
    {
        public int? capacite { get; set; }

        public List<DtoChambre> ConfigurationChambres { get; set; }

        public List<DtoMobileDetailOffre> ListeDetailOffre { get; set; }

        public List<DtoDateInterval> ListePeriodesDemandesEnCours { get; set; }

        public List<DtoDateInterval> ListePeriodesDemandesEnCoursExcursion { get; set; }

        public List<DtoDateInterval> ListeStopSale { get; set; }

        public List<DtoDateInterval> ListPeriodeBloquee { get; set; }

        public List<DtoDateInterval> ListPeriodeDisponible { get; set; }

        public decimal? Montant { get; set; }

        public int Nbr_Max_Enfant_Chbre_Parent { get; set; }
    }

    public class DtoMobileReserverInput
    {
        public int detail_offre_id { get; set; }
        public DateTime dateEntree { get; set; }
        public DateTime dateSortie { get; set; }
        public List<int> listeEnfant { get; set; }
        public List<int> listeConjoint { get; set; }
        public bool isCollabParticipant { get; set; }
        public List<DtoAccompagnateur> listeAccompagnateurs { get; set; }
    }
}
