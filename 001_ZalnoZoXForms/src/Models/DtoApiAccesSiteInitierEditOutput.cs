/*
 * Holds an existing access request loaded for editing: visit times, zones, IdVP candidates,
 * visitors, status, timeline and the actions the user may take. It derives from BindableObject so
 * that SelectedIndexVP, VisiteursListEdit and ZoneAccesListEdit notify bound views when they are
 * set. Every other property is plain, so its changes reach a view only when the view reads it
 * again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace ZalnoZo.XForms.Models
{
    public class DtoApiAccesSiteInitierEditOutput : BindableObject
    {
        /// <summary>
        /// -1 is the Xamarin.Forms Picker value for no selected entry.
        /// </summary>
        private int selectedIndexVP = -1;
        private ObservableCollection<DtoVisiteur> visiteursListEdit;
        private List<DtoZone> zoneAccesListEdit;

        public DateTime DateHeureDebutVisite { get; set; }
        public DateTime DateHeureFinVisite { get; set; }
        public List<DtoZone> ListeZone { get; set; }
        public List<DtoVP> ListeVp { get; set; }
        public bool DisplayVP { get; set; }
        public long? SelectedIdVP { get; set; }
        public List<DtoMobileChronologie> Chronologie { get; set; }
        public List<int> SelectedAcces { get; set; }
        public List<DtoVisiteur> Visiteurs { get; set; }
        /// <summary>
        /// Takes only the time-of-day part of the start, so 14:30 on any day gives 14:30:00.
        /// HeureFinVisite works the same way for the end.
        /// </summary>
        public TimeSpan HeureDebutVisite
        {
            get
            {
                return DateHeureDebutVisite.TimeOfDay;
            }
        }
        public TimeSpan HeureFinVisite { 
            get
            {
                return DateHeureFinVisite.TimeOfDay;
            }
        }
        public long demande_id { get; set; }
        public string StatutActuel { get; set; }
        public int? CategorieStatutId { get; set; }
        public string CategorieStatutCode { get; set; }
        public string EntiteHote { get; set; }
        public int SelectedIndexVP
        {
            get
            {
                return this.selectedIndexVP;
            }

            set
            {
                // Notifies on every set, even when the value is unchanged.
                this.selectedIndexVP = value;
                OnPropertyChanged(nameof(this.SelectedIndexVP));
            }
        }
        public ObservableCollection<DtoVisiteur> VisiteursListEdit
        {
            get
            {
                return this.visiteursListEdit;
            }

            set
            {
                // Replacing the collection raises a notification here. Adding or removing visitors
                // is reported by the ObservableCollection itself.
                this.visiteursListEdit = value;
                OnPropertyChanged(nameof(this.VisiteursListEdit));
            }
        }
        public List<DtoZone> ZoneAccesListEdit
        {
            get
            {
                return this.zoneAccesListEdit;
            }

            set
            {
                this.zoneAccesListEdit = value;
                OnPropertyChanged(nameof(this.ZoneAccesListEdit));
            }
        }
        public bool IsDeleteAuthorized { get; set; }
        public bool IsSaveAuthorized { get; set; }
        public bool IsCancelAuthorized { get; set; }
        public bool IsSendAuthorized { get; set; }
        /// <summary>
        /// True when at least one of the four action flags is set, and false only when all four are
        /// false.
        /// </summary>
        public bool IsHasAction
        {
            get
            {
                if (this.IsDeleteAuthorized || this.IsSaveAuthorized || this.IsCancelAuthorized || this.IsSendAuthorized)
                {
                    return true;
                }

                return false;
            }
        }
        public bool IsEnabled { get; set; }
    }
}
