/*
 * Request bodies for mission operations: adding a mission, editing one, the per-trip detail that
 * both carry, and small requests for weather, file deletion and mission filters. Adding and
 * editing share DtoDetailTrajetRequest for the trip list. The edit wrapper carries TR_ID and
 * PK_ID, and its details carry them again.
 */
using System.Collections.Generic;

namespace ZalnoZo.XForms.Models
{
    public class DtoApiAjouterMissonRequest
    {
        public string Profile { get; set; }
        public int StepId { get; set; }
        public DtoApiAddMissionRequest MissionDetails { get; set; }
    }

    public class DtoApiAddMissionRequest
    {
        public int PERSON_ID { get; set; }
        public string OBJET_MISSION { get; set; }
        public string TYPE_MISSION { get; set; }
        public string COMMENT_MISSION { get; set; }
        public int SITE_AFFECTATION { get; set; }
        public List<DtoDetailTrajetRequest> TRAJETS { get; set; }
    }

    public class DtoApiModifierMissonRequest
    {
        public string Profile { get; set; }
        public int StepId { get; set; }
        public int TR_ID { get; set; }
        public int PK_ID { get; set; }
        public string Comment { get; set; }
        public DtoApiEditMissionRequest MissionDetails { get; set; }
    }

    public class DtoApiEditMissionRequest
    {
        public int TR_ID { get; set; }
        public int PK_ID { get; set; }
        public int PERSON_ID { get; set; }
        public string OBJET_MISSION { get; set; }
        public string TYPE_MISSION { get; set; }
        public string COMMENT_MISSION { get; set; }
        /// <summary>
        /// These amounts are nullable, so an unset amount stays null rather than 0.
        /// </summary>
        public decimal? OTHER_EXPENSE { get; set; }
        public decimal? FRAIS_AUTOROUTE { get; set; }
        public List<DtoDetailTrajetRequest> TRAJETS { get; set; }
    }

    public class DtoDetailTrajetRequest
    {
        /// <summary>
        /// The two ids are nullable, while the order and both site ids always hold a value.
        /// </summary>
        public int? TRAJET_ID { get; set; }
        public int? ORDRE_MISSION_PK_ID { get; set; }
        public int ORDRE_TRAJET { get; set; }
        public int SITE_DEPART { get; set; }
        public int SITE_DESTINATION { get; set; }
        /// <summary>
        /// Dates are sent as strings, so their format is whatever the code filling them writes.
        /// </summary>
        public string DATE_HEURE_DEPART { get; set; }
        public string DATE_HEURE_ARRIVE { get; set; }
        public string MODE_TRANSPORT { get; set; }
        public string MODE_HEBERGEMENT { get; set; }
        public string MODE_RESTAURATION { get; set; }
        public string COMMENT_TRAJET { get; set; }
    }

    public class DtoMeteoRequest
    {
        public string coordonneeGps { get; set; }
    }

    public class DtoFileDeleteRequest
    {
        public int fileId { get; set; }
    }

    public class DtoFiltresMission
    {
        /// <summary>
        /// Maps each mission type key to a boolean flag.
        /// </summary>
        public Dictionary<string, bool> TypeMission { get; set; }
        public string SearchKey { get; set; }
    }
}
