/*
 * Groups address change records with their workflow history; both lists stay null until assigned.
 */
using System.Collections.Generic;

namespace ZalnoZo.XForms.Models
{
    public class DtoApiWsAdresseDetails
    {
        public List<DtoChangeAdresseDetailResponseApi> ListeDemandes { get; set; }
        public List<DtoApiWsWorkflow> ListeWorkflowHistorique { get; set; }
    }
}
