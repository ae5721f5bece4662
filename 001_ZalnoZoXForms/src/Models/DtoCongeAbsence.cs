/*
 * Holds one conge or absence record with its start and end dates and type, and adds a read-only
 * display string built from the two dates. The type id, label and day count appear both as flat
 * properties and inside two nested type objects, each set on its own.
 */
using System;

namespace ZalnoZo.XForms.Models {
    public class DtoCongeAbsence
    {
        public int CongeAbsenceId { get; set; }
        public DtoTypeCongeAbsence TypeCA { get; set; }
        public string StatutActuel { get; set; }
        public DateTime DateDebut { get; set; }
        public DateTime DateFin { get; set; }
        public DtoTypeCongeAbsence CongeAbsence { get; set; }

        /// <summary>
        /// Identifier
        /// </summary>
        public int TypeCongeAbsenceId { get; set; }

        /// <summary>
        /// Conge or Absence type
        /// </summary>
        public string TypeCongeAbsence { get; set; }

        /// <summary>
        /// Default days cost in absences and conges
        /// </summary>
        public int NbrJour { get; set; }

        public bool IsCongeAbsenceIR { get; set; }

        public string Icon { get; set; }

        #region Pour affichage

        /// <summary>
        /// Computed from DateDebut and DateFin on every read; it has no setter and stores nothing.
        /// </summary>
        public string Date {
            get
            {
                // The d specifier uses the current culture's short date pattern, so the same
                // record renders differently under different cultures.
                return string.Format("Du {0:d} au {1:d}", DateDebut, DateFin);
            }
        }
               
        #endregion
    }
}
