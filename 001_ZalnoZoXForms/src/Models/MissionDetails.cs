/*
 * Holds mission details and a weather result for data binding. MissionDetails uses plain
 * auto-properties that raise nothing, so after setting them callers must run ValuesPropertyChanged
 * to refresh bound views; DtoApiMeteoResult instead raises a change for ValueMax and ValueMin in
 * their setters, with the name filled in from the calling property.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace ZalnoZo.XForms.Models
{
    public class MissionDetails : BindableObject
    {
        public string TYPE_MISSION { get; set; }
        public string OBJET_MISSION { get; set; }
        public string OBJET_MISSION_NAME { get; set; }
        public string COMMENT_MISSION { get; set; }

        public void ValuesPropertyChanged()
        {
            OnPropertyChanged(nameof(TYPE_MISSION));
            OnPropertyChanged(nameof(OBJET_MISSION));
            OnPropertyChanged(nameof(OBJET_MISSION_NAME));
            OnPropertyChanged(nameof(COMMENT_MISSION));
        }
    }

    public class DtoApiMeteoResult : BindableObject
    {
        decimal? valueMax, valueMin;
        public string Libelle { get; set; }
        public List<ResponseApiError> RESPONSE_ERRORS { get; set; }
        public decimal? ValueMax { get => valueMax; set { valueMax = value; OnPropertyChanged(); } }
        public decimal? ValueMin { get => valueMin; set { valueMin = value; OnPropertyChanged(); } }
    }
}
