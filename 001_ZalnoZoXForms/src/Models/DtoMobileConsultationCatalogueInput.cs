/*
 * Carries a single optional entry date as catalogue request input.
 */
using System;

namespace ZalnoZo.XForms.Models
{
    public class DtoMobileConsultationCatalogueInput
    {
        public DateTime? dateEntree { get; set; }
    }
}
