/*
 * Holds one leave detail as returned by the service, plus two client-side flags for the manager
 * view and cancelability. Several fields are typed object, so their runtime type depends on what
 * the deserializer produces. TrOrAbsenceId picks the transaction id when present and the absence
 * id otherwise.
 */
using System;

namespace ZalnoZo.XForms.Models
{
    public class DtoApiCongeDetailResponse
    {
        public int? PK_ID { get; set; }
        public int TR_ID { get; set; }
        public int ABSENCE_ATTENDANCE_TYPE_ID { get; set; }
        public int ABSENCE_ATTENDANCE_ID { get; set; }
        public DateTime DATE_START { get; set; }
        public DateTime DATE_END { get; set; }
        public string IFC { get; set; }
        public DateTime DATE_NAISSANCE { get; set; }
        public string DEPART_AM_PM { get; set; }
        public string END_AM_PM { get; set; }
        public string ANNULABLE { get; set; }

        /// <summary>
        /// Typed object rather than string, so consumers must convert it before use.
        /// </summary>
        public object MATRICULE { get; set; }
        public string NOM { get; set; }
        public string PRENOM { get; set; }
        public DateTime DATE_DEBUT { get; set; }
        public DateTime DATE_FIN { get; set; }
        public double DUREE { get; set; }
        public string TYPE_ABSENCE { get; set; }
        public string STATUT { get; set; }
        public object WF_STATUS_NAME { get; set; }
        public object WK_STATUS_CODE { get; set; }
        public object CREATEUR { get; set; }
        public DateTime DATE_DEMANDE { get; set; }

        public bool IsManager { get; set; }
        public bool IsAnnulable { get; set; }
        public int TrOrAbsenceId
        {
            get
            {
                // Zero counts as missing, so TR_ID 0 with ABSENCE_ATTENDANCE_ID 17 gives 17, and
                // both zero give 0.
                return TR_ID != 0 ? TR_ID : ABSENCE_ATTENDANCE_ID;
            }
        }
    }
}
