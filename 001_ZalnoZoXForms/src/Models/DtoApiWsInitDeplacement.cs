/*
 * Pure data holders for the set-up payload of a deplacement request. It carries option lists as
 * key/value pairs, site distances, attachment document types and steps. It also carries logistics
 * defaults per mission type, plus a default site, mission type and management entity. None of
 * these types computes anything; each only stores what it is given.
 */
using System.Collections.Generic;

namespace ZalnoZo.XForms.Models
{
    public class DtoApiWsInitDeplacement
    {
        public List<DtoApiWsKeyValue> ListMessages { get; set; }
        public int PersonId { get; set; }
        public List<DtoApiWsKeyValue> ListTypeMission { get; set; }
        public List<DtoApiWsKeyValue> ListTypePecTransport { get; set; }
        public List<DtoApiWsKeyValue> ListTypePecHebergement { get; set; }
        public List<DtoApiWsKeyValue> ListTypePecRestarant { get; set; }
        public List<DtoDistanceSitesDeplacementApi> ListSitesDistances { get; set; }
        public List<TypeAttachementDocumentApi> ListeTypeDocAttaches { get; set; }
        public List<DtoApiWsKeyValue> ListSteps { get; set; }
        public List<DtoMisListDefaultlistValueApi> ListMissionLogistique { get; set; }
        public int DefaultSiteAffectation { get; set; }
        public string DefaultTypeMission { get; set; }
        public string DefaultEntiteGestion { get; set; }
    }

    /// <summary>
    /// One logistics default set, tagged by STATUT and CODE_TYPE. For each of restauration,
    /// hebergement and transport it carries a text field, a default value and a list of
    /// CODE/LIBELLE choices.
    /// </summary>
    public class DtoMisListDefaultlistValueApi
    {
        public string STATUT { get; set; }
        public string CODE_TYPE { get; set; }
        public string RESTAURATION { get; set; }
        public string REST_DEFAULT_VALUE { get; set; }
        public string HEBERGEMENT { get; set; }
        public string HEBER_DEFAULT_VALUE { get; set; }
        public string TRANSPORT { get; set; }
        public string TRANS_DEFAULT_VALUE { get; set; }
        public List<ListLogistiqueValues> LIST_TRANSPORT { get; set; }
        public List<ListLogistiqueValues> LIST_HEBERGEMENT { get; set; }
        public List<ListLogistiqueValues> LIST_RESTAURATION { get; set; }
    }

    /// <summary>
    /// Code and label pair used by the three logistics choice lists.
    /// </summary>
    public class ListLogistiqueValues
    {
        public string CODE { get; set; }
        public string LIBELLE { get; set; }
    }

    /// <summary>
    /// Attachment document type, with an id, a display name and a TO_UPLOAD flag.
    /// </summary>
    public class TypeAttachementDocumentApi
    {
        public string ATTACHEMENT_TYPE_ID { get; set; }
        public string TYPE_NAME { get; set; }
        public bool TO_UPLOAD { get; set; }
    }
}
