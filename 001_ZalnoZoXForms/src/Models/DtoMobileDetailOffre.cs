/*
 * Represents one detail offer in a bindable list, with two colours and an info icon that a view
 * can change per item. The constructor seeds both colours from the application's BorderColor
 * resource. An instance can therefore only be created once Application.Current exists and holds
 * that resource as a Color; otherwise the lookup or the cast throws.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace ZalnoZo.XForms.Models
{
    public partial class DtoMobileDetailOffre : BindableObject
    {
        private string iconVue;
        private bool isVisible;

        public string Code { get; set; }
        public int detail_offre_id { get; set; }

        public string Libelle { get; set; }

        public string LibelleOffre
        {
            get
            {
                // Replaces each plus sign with a line break, so "Suite+Vue mer" shows on two
                // lines. A null Libelle stays null.
                return Libelle?.Replace("+", System.Environment.NewLine);
            }
        }

        public List<TarifModel> ListeTarifs { get; set; }

        public Color OutlineColor
        {
            get
            {
                return outlineColor;
            }

            set
            {
                outlineColor = value;
                OnPropertyChanged("OutlineColor");
            }
        }

        public Color TextColor
        {
            get
            {
                return textColor;
            }

            set
            {
                textColor = value;
                OnPropertyChanged("TextColor");
            }
        }

        public string IconVue
        {
            get
            {
                return iconVue;
            }

            set
            {
                iconVue = value;
                OnPropertyChanged("IconVue");
            }
        }

        /// <summary>
        /// Unlike the colours and the icon, IsVisible raises no PropertyChanged, so a view sees a
        /// new value only when it reads the item again.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                return isVisible;
            }

            set
            {
                isVisible = value;
            }
        }

        public DtoMobileDetailOffre()
        {
            outlineColor = (Color)Application.Current.Resources["BorderColor"];
            textColor = (Color)Application.Current.Resources["BorderColor"];
            iconVue = "info.png";
            isVisible = true;
        }
    }
}
