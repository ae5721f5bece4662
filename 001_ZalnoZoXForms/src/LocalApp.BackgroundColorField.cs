/*
 * Adds a private background colour field to the partial LocalApp class.
 */
using Xamarin.Forms;

namespace ZalnoZo.XForms
{
    public partial class LocalApp
    {
        private Color backgroundcolor;
    }
}
