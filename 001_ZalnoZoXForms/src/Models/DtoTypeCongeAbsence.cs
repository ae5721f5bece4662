namespace ZalnoZo.XForms.Models { 

    
    /// <summary>
    /// Leave or absence type. NbrJour is an int, so a half-day cost cannot be stored.
    /// </summary>
    public class DtoTypeCongeAbsence
    {
        /// <summary>
        /// Identifier
        /// </summary>
        public int TypeCongeAbsenceId { get; set; }

        /// <summary>
        /// Conge or Absence type
        /// </summary>
        public string TypeCongeAbsence { get; set; }


        #region Calcul
        
        /// <summary>
        /// Default days cost in absences and conges
        /// </summary>
        public int NbrJour { get; set; }
        
        #endregion
    }
    
}
