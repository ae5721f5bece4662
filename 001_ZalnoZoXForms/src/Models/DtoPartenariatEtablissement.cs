/*
 * Defines partnership and health-establishment records, the filter inputs used to search them, and
 * a single-flag input for absence requests. Both record types offer GetFusion, which yields their
 * non-empty text fields in a fixed order: Societe, TypePartenariat, Ville for partnerships, and
 * Name, SpecialiteEtabSante, ville, Medecin for establishments. For example, Societe "A",
 * TypePartenariat null and Ville "" yield only "A".
 */
using System.Collections.Generic;
using System.Linq;

namespace ZalnoZo.XForms.Models
{
    public class DtoMobilePartenariat
    {
        public string TypePartenariat { get; set; }
        public string Societe { get; set; }
        public string AdresseSociete { get; set; }
        public string Ville { get; set; }
        public string OffreTarifaire { get; set; }
        public string Conditions { get; set; }

        /// <summary>
        /// Texts of the partnership offered as search suggestions.
        /// </summary>
        public IEnumerable<string> GetFusion() => new[] { Societe, TypePartenariat, Ville }.Where(s => !string.IsNullOrEmpty(s));
    }

    public class DtoFiltresPartenariat
    {
        public string SearchKey { get; set; }
        /// <summary>
        /// Keyed by partnership type text, each with a boolean flag; the dictionary stays null
        /// until assigned.
        /// </summary>
        public Dictionary<string, bool> TypePartenariat { get; set; }
    }

    public class DtoMobileEtablissementSante
    {
        public string Name { get; set; }
        public string TypeEtabSante { get; set; }
        public string SpecialiteEtabSante { get; set; }
        public string Adresse { get; set; }
        public string ville { get; set; }
        public string Telephone { get; set; }
        public string Medecin { get; set; }

        /// <summary>
        /// Texts of the establishment offered as search suggestions.
        /// </summary>
        public IEnumerable<string> GetFusion() => new[] { Name, SpecialiteEtabSante, ville, Medecin }.Where(s => !string.IsNullOrEmpty(s));
    }

    public class DtoFiltresCliniqueAgrees
    {
        public string SearchKey { get; set; }
        /// <summary>
        /// Same shape as the partnership type map, combined here with single Ville and
        /// SpecialiteEtabSante strings.
        /// </summary>
        public Dictionary<string, bool> TypeEtabSante { get; set; }
        public string Ville { get; set; }
        public string SpecialiteEtabSante { get; set; }
    }

    public class DemandeAbsenceManagerInput
    {
        public bool valide { get; set; }
    }
}
