/*
 * Handles property changes from two controls and calls ChangeDateArriveByDateDepart only when the
 * first one's Date or the second one's Time changes, so both parts of the departure drive the same
 * update.
 */
using ZalnoZo.XForms.Controles;
using ZalnoZo.XForms.Models;
using ZalnoZo.XForms.Resources.I18n;
using ZalnoZo.XForms.Utilities;
using ZalnoZo.XForms.Views.MesAccompagnements.Epi;
using Newtonsoft.Json;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.Administratif.Deplacements
{
    public partial class AjouterTrajetPage : BasePage
    {
        private void DateDepart_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // PropertyChanged fires for every bindable property, including layout ones, so this
            // name check stops unrelated changes from re-running the update.
            if (e.PropertyName == "Date")
            {
                ChangeDateArriveByDateDepart();
            }
        }
        private void TimeDepart_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Same filter as the date handler, matching the Time property name instead.
            if (e.PropertyName == "Time")
            {
                ChangeDateArriveByDateDepart();
            }
        }
    }
}
