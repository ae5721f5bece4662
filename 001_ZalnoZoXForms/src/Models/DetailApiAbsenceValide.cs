/*
 * Holds one absence record: employee identity, start and end dates, duration, type, status and
 * workflow fields. It has no logic, so every value is exactly what the caller or a deserializer
 * assigns.
 */
using System;

namespace ZalnoZo.XForms.Models
{
    public class DetailApiAbsenceValide
    {
        public int TR_ID { get; set; }

        public string MATRICULE { get; set; }

        public string NOM { get; set; }

        public string PRENOM { get; set; }

        public DateTime DATE_DEBUT { get; set; }

        public DateTime DATE_FIN { get; set; }

        /// <summary>
        /// DUREE is a double, so fractional durations fit; this class fixes no unit for it.
        /// </summary>
        public double DUREE { get; set; }

        public string TYPE_ABSENCE { get; set; }

        public string STATUT { get; set; }

        public int ABSENCE_ATTENDANCE_TYPE_ID { get; set; }

        public string WF_STATUS_NAME { get; set; }

        public string WK_STATUS_CODE { get; set; }

        public string CREATEUR { get; set; }

        public DateTime DATE_NAISSANCE { get; set; }

        public DateTime DATE_DEMANDE { get; set; }

        public int ABSENCE_ATTENDANCE_ID { get; set; }

        public string ANNULABLE { get; set; }

        public string IFC { get; set; }

        /// <summary>
        /// The start and end half-day markers are plain strings that nothing here validates.
        /// </summary>
        public string DEPART_AM_PM { get; set; }

        public string END_AM_PM { get; set; }
    }
}
