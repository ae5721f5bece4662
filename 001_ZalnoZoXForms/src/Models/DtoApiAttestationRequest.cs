/*
 * Describes one attestation request line: optional keys, request date, program identifiers and
 * name, twenty free string arguments, a reason, a copy count and a request id. PK_ID and TR_ID are
 * nullable, so a new request can omit them, while the int fields default to zero when unset.
 */
using System;

namespace ZalnoZo.XForms.Models
{
    public class DtoApiAttestationRequest
    {
        public int? PK_ID { get; set; }
        public int? TR_ID { get; set; }
        public DateTime DATE_DEMANDE { get; set; }
        /// <summary>
        /// DATE_MARIAGE is a string, unlike DATE_DEMANDE, so no date parsing happens for it here.
        /// </summary>
        public string DATE_MARIAGE { get; set; }
        public int CONCURRENT_PROGRAM_ID { get; set; }
        public string CONCURRENT_PROGRAM_NAME { get; set; }
        public string CONCURRENT_PROGRAM_CODE { get; set; }
        public string NOM_ATTESTATION { get; set; }
        /// <summary>
        /// The twenty arguments are untyped strings. Nothing here checks them, and their meaning
        /// depends on the program requested.
        /// </summary>
        public string ARG1 { get; set; }
        public string ARG2 { get; set; }
        public string ARG3 { get; set; }
        public string ARG4 { get; set; }
        public string ARG5 { get; set; }
        public string ARG6 { get; set; }
        public string ARG7 { get; set; }
        public string ARG8 { get; set; }
        public string ARG9 { get; set; }
        public string ARG10 { get; set; }
        public string ARG11 { get; set; }
        public string ARG12 { get; set; }
        public string ARG13 { get; set; }
        public string ARG14 { get; set; }
        public string ARG15 { get; set; }
        public string ARG16 { get; set; }
        public string ARG17 { get; set; }
        public string ARG18 { get; set; }
        public string ARG19 { get; set; }
        public string ARG20 { get; set; }
        public string MOTIF_DEMANDE { get; set; }
        public int NBR_COPIE { get; set; }
        public int REQUEST_ID { get; set; }
    }
}
