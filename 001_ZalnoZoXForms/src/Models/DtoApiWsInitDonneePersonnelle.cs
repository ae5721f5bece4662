/*
 * These are nested data holders. DtoApiWsInitDonneePersonnelle carries keyed lists of
 * DtoApiWsKeyValue plus two LOV groups. Each group is made of DetailValueApi entries that pair a
 * default string with a list of values. No member has an initializer, so every list and nested
 * object stays null until it is assigned.
 */
using System.Collections.Generic;

namespace ZalnoZo.XForms.Models
{
    public class DetailValueApi
    {
        public string DEFAULT_VALUE { get; set; }
        public List<DtoApiWsKeyValue> LIST_OF_VALUES { get; set; }
    }

    public class DetailLOVDeclarationEnfantApi
    {
        public DetailValueApi NOM { get; set; }
        public DetailValueApi SEXE { get; set; }
        public DetailValueApi TYPE_RELATION { get; set; }
        public DetailValueApi CONJOINT { get; set; }
        public DetailValueApi A_CHARGE { get; set; }
        public DetailValueApi PRIME_NAISSAINCE { get; set; }
    }

    public class DtoApiWsInitDonneePersonnelle
    {
        public List<DtoApiWsKeyValue> ListSteps { get; set; }
        public List<DtoApiWsKeyValue> ListMessages { get; set; }
        public List<DtoApiWsKeyValue> ListDocumentAttacheType { get; set; }
        public List<DtoApiWsKeyValue> ListVilles { get; set; }
        public List<DtoApiWsKeyValue> ListPays { get; set; }
        public DetailLOVDeclarationEnfantApi LOVDeclarationEnfant { get; set; }
        /// <summary>
        /// This type is declared further down in the file, which C# allows because type order
        /// within a namespace does not matter.
        /// </summary>
        public DetailLOVDemandeMariageApi LOVDemandeMariage { get; set; }
    }

    public class DetailLOVDemandeMariageApi
    {
        public DetailValueApi TYPE_RELATION { get; set; }
    }
}
