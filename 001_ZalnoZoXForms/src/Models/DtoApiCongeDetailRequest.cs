/*
 * Holds request data as plain settable properties with no behaviour; dates, half-day markers and
 * ANNULABLE are strings, so any parsing or checking falls to code that fills or reads them.
 */
namespace ZalnoZo.XForms.Models
{
    public class DtoApiCongeDetailRequest
    {
        /// <summary>
        /// Nullable, so these can stay unset, unlike the two non-nullable ids below, which default
        /// to zero.
        /// </summary>
        public int? PK_ID { get; set; }
        public int? TR_ID { get; set; }

        public int ABSENCE_ATTENDANCE_TYPE_ID { get; set; }
        public int ABSENCE_ATTENDANCE_ID { get; set; }
        public string DATE_START { get; set; }

        public string DATE_END { get; set; }
        public string IFC { get; set; }
        public string DATE_NAISSANCE { get; set; }

        public string DEPART_AM_PM { get; set; }
        public string END_AM_PM { get; set; }
        public string ANNULABLE { get; set; }
    }
}
