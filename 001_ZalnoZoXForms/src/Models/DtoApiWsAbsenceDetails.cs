/*
 * Declares two classes with identical members. Each groups absence details, workflow history
 * entries and available steps, and they differ only by type name. All lists stay null until
 * assigned.
 */
using System.Collections.Generic;

namespace ZalnoZo.XForms.Models
{
    public class DtoApiWsAbsenceDetails
    {
        public List<DtoApiCongeDetailResponse> ListeAbences { get; set; }
        public List<DtoApiWsWorkflow> ListeWorkflowHistorique { get; set; }
        public List<DtoApiWsKeyValue> ListSteps { get; set; }
    }

    public class DtoApiWsAbsenceManagerDetails
    {
        public List<DtoApiCongeDetailResponse> ListeAbences { get; set; }
        public List<DtoApiWsWorkflow> ListeWorkflowHistorique { get; set; }
        public List<DtoApiWsKeyValue> ListSteps { get; set; }
    }
}
