/*
 * This is a flat profile record in which every scalar, dates included, is kept as a string. It
 * also holds two lists of DtoApiWsProfileContact and two computed flags derived from their sizes.
 */
using System.Collections.Generic;

namespace ZalnoZo.XForms.Models
{
    public class DtoApiWsProfile
    {
        public string NomPrenom { get; set; }
        public string Matricule { get; set; }
        public string Email { get; set; }
        public string Adresse { get; set; }
        public string NumCompte { get; set; }
        public string EntiteAffectation { get; set; }
        public string Fonction { get; set; }
        public string Grade { get; set; }
        public string Poste { get; set; }
        public string JobLevel { get; set; }
        public string DateEmbauche { get; set; }
        public string Lieu { get; set; }
        public string Sexe { get; set; }
        public string CIN { get; set; }
        public string SituationFamiliale { get; set; }
        public string NumRCAR { get; set; }
        public string NumRecor { get; set; }
        public string DateNaissance { get; set; }
        public string NumTelephone { get; set; }
        public string DateRetraite { get; set; }
        public List<DtoApiWsProfileContact> Conjoints { get; set; }
        public List<DtoApiWsProfileContact> Enfants { get; set; }
        /// <summary>
        /// True when Enfants has at least one entry: 2 entries gives true and 0 gives false. The
        /// getter reads Count directly, so Enfants must be assigned first or it throws
        /// NullReferenceException.
        /// </summary>
        public bool IsEnfantVisible { get { return Enfants.Count > 0 ? true : false; } }
        /// <summary>
        /// Same rule as IsEnfantVisible, applied to Conjoints.
        /// </summary>
        public bool IsConjointVisible { get { return Conjoints.Count > 0 ? true : false; } }
    }
}
