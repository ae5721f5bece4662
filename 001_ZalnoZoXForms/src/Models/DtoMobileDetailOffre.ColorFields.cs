/*
 * Adds private outline and text Color fields to DtoMobileDetailOffre.
 */
using Xamarin.Forms;

namespace ZalnoZo.XForms.Models
{
    public partial class DtoMobileDetailOffre
    {
        private Color outlineColor;
        private Color textColor;
    }
}
