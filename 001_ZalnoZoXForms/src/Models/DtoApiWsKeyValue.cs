/*
 * A bindable code and label pair used as a selectable option whose colors follow its selection
 * state. Setting IsSelected raises change notifications for itself and for the three derived color
 * properties, so bound views refresh. Each color get reads the current application's resource
 * dictionary, so those keys must exist and hold Color values. The state background is a separate
 * gray string looked up at construction.
 */
using Xamarin.Forms;

namespace ZalnoZo.XForms.Models
{
    public class DtoApiWsKeyValue : BindableObject
    {
        private bool isSelected = false;

        public string Libelle { get; set; }
        public string Code { get; set; }

        /// <summary>
        /// Both flags default to false and have no link to selection.
        /// </summary>
        public bool WithComment { get; set; } = false;
        public bool GoToHistory { get; set; } = false;

        private string _etatBackground = AppsHelper.LookupColor("Gray");
        public string EtatBackground
        {
            get
            {
                return _etatBackground;
            }
            set
            {
                _etatBackground = value;
            }
        }

        public string Glyph { get; set; }

        public Color BackgroundColor
        {
            get
            {
                // An unselected item gets the light background and a selected one the blue
                // resource. A missing key throws when this property is read.
                if (!IsSelected)
                {
                    return (Color)Application.Current.Resources["LightBackgroundColor"];
                }
                else
                {
                    return (Color)Application.Current.Resources["BlueColor"];
                }

            }
        }

        public Color TextColor
        {
            get
            {
                if (!IsSelected)
                {
                    return (Color)Application.Current.Resources["LightTextColor"];
                }
                else
                {
                    return (Color)Application.Current.Resources["BlueColor"];
                }
            }
        }

        public Color GlyphColor
        {
            get
            {
                if (!IsSelected)
                {
                    return (Color)Application.Current.Resources["DarkTextColor"];
                }
                else
                {
                    return (Color)Application.Current.Resources["White"];
                }
            }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                // The field is written before the notifications, so listeners read the new colors.
                // All four notifications fire even when the value does not change.
                isSelected = value;
                OnPropertyChanged("IsSelected");
                OnPropertyChanged("BackgroundColor");
                OnPropertyChanged("TextColor");
                OnPropertyChanged("GlyphColor");
            }
        }
    }
}
