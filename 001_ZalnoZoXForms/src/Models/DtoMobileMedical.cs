/*
 * Holds a medical file summary for one member: payment and address data, the list of claim files,
 * and the spouse and child name lists. Two flags tell whether each name list has entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalnoZo.XForms.Models
{
    public class DtoMobileMedical
    {
        public string NOM_PRENOM_ADHERENT { get; set; }
        public string MODE_REGLEMENT { get; set; }
        public string ADRESSE { get; set; }
        public string RIB { get; set; }
        public string DRPP { get; set; }
        public List<ListeDossier> listeDossiers { get; set; }
        public List<string> listeConjoint { get; set; }
        public List<string> listeEnfant { get; set; }
        public object ErrorMessage { get; set; }
        public object WarningMessage { get; set; }
        /// <summary>
        /// Both flags need their list to be non-null; an empty list gives false.
        /// </summary>
        public bool IsEnfantVisible { get { if (listeEnfant.Count <= 0) return false; return true; } }
        public bool IsConjointVisible { get { if (listeConjoint.Count <= 0) return false; return true; } }
    }
}
