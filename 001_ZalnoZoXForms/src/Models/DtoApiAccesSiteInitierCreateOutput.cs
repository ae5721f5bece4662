/*
 * Holds the data for starting a new access request: default visit times, the zones with their
 * accesses, the IdVP candidates and whether to show them. None of these classes raises change
 * notification.
 */
using System.Collections.Generic;

namespace ZalnoZo.XForms.Models
{
    public class DtoAcce
    {
        public int AccesId { get; set; }
        public string Libelle { get; set; }
        public int ZoneId { get; set; }
        public object ZoneLibelle { get; set; }
    }

    public class DtoZone
    {
        public int ZoneId { get; set; }
        public string Libelle { get; set; }
        public int SiteId { get; set; }
        public List<DtoAcce> ListeAcces { get; set; }
        public bool IsSelected { get; set; }
        /// <summary>
        /// Image for the zone's radio button, gray by default. Setting IsSelected does not change
        /// it, and setting it does not change IsSelected.
        /// </summary>
        private string radioImage = "iconRadioGray.png";
        public string RadioImage
        {
            get
            {
                return this.radioImage;
            }

            set
            {
                this.radioImage = value;
            }
        }
    }

    public class DtoVP
    {
        public int IdVP { get; set; }
        public string Nom { get; set; }
        public string Prenom { get; set; }
        public string Matricule { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// Joins Nom and Prenom with a space. A null part adds nothing, but the space stays.
        /// </summary>
        public string NomPrenom { get { return Nom + " " + Prenom; } }
    }

    public class DtoApiAccesSiteInitierCreateOutput
    {
        public System.DateTime DateHeureDebutVisite { get; set; }
        public System.DateTime DateHeureFinVisite { get; set; }
        public List<DtoZone> ListeZone { get; set; }
        public List<DtoVP> ListeVp { get; set; }
        public bool DisplayVP { get; set; }
        public string EntiteHote { get; set; }
    }
}
