/*
 * Describes one app tile: its id, name, image, background colour, destination type and click
 * count. Only Image and BackgroundColor raise property-change notifications when set. The
 * constructor reads GrayColor from Application.Current.Resources, so an Application with that
 * resource must exist before any LocalApp is created.
 */
using System;
using Xamarin.Forms;

namespace ZalnoZo.XForms
{
    public partial class LocalApp : BindableObject
    {
        public int Id { get; set; }
        public string Name { get; set; }

        private string image;
        public string Image
        {
            get { return image; }
            set
            {
                image = value;
                OnPropertyChanged(nameof(Image));
            }
        }
        public Color BackgroundColor
        {
            get
            {
                return backgroundcolor;
            }
            set
            {
                backgroundcolor = value;
                OnPropertyChanged(nameof(BackgroundColor));
            }
        }

        public LocalAppNames localName;
        public LocalAppEcpace localEcpace;
        public Type Destination { get; set; }
        public int ClicksCount { get; set; }

        public LocalApp()
        {
            // The cast throws if the resource is not a Color.
            backgroundcolor = (Color)Application.Current.Resources["GrayColor"];
        }
    }
}
