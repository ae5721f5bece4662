/*
 * Collects what starting an absence request needs: messages, step options, IFC entries, balances,
 * history and allowed absence types. DtoApiWsTypeAbsence gives each type a label, a code and
 * minimum and maximum bounds.
 */
using System.Collections.Generic;

namespace ZalnoZo.XForms.Models
{
    public class DtoApiWsInitAbsence
    {
        public List<DtoApiWsKeyValue> ListMessages { get; set; }
        public List<DtoApiWsKeyValue> ListSteps { get; set; }
        public List<DtoApiWsIFC> ListeIFC { get; set; }
        public List<DtoApiWsSoldeAbsence> SoldeAbsence { get; set; }
        public List<DtoApiWsHistoriqueAbsence> HistoriqueAbsence { get; set; }
        public List<DtoApiWsTypeAbsence> ListTypesAbsences { get; set; }
    }

    public class DtoApiWsTypeAbsence
    {
        public string Libelle { get; set; }
        public string Code { get; set; }
        /// <summary>
        /// The bounds are strings, so callers must parse them before any numeric comparison.
        /// </summary>
        public string MinAutorise { get; set; }
        public string MaxAutorise { get; set; }
    }
}
