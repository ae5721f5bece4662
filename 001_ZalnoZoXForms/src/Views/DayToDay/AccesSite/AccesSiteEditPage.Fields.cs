/*
 * Declares the site-access edit form controls: refresh view, responsible type picker, entity
 * entry, start and end date and time pickers, stacks listing access zones and visitors, a border
 * box, and send, save, cancel and delete buttons.
 */
using ZalnoZo.XForms.Controles;
using Xamarin.Forms;

namespace ZalnoZo.XForms.Views.DayToDay.AccesSite
{
    public partial class AccesSiteEditPage : BasePage
    {
        private RefreshView refreshView;
        private CustomPicker pickerTypeResponsable;
        private ExtendedEntry txtEntite;
        private CustomDatePicker dateDebut;
        private CustomTimePicker dateHeuredebut;
        private CustomDatePicker dateFin;
        private CustomTimePicker dateHeureFin;
        private StackLayout ZoneAccesListView;
        private StackLayout VisiteursListView;
        private BoxView borderAction;
        private CustomButton btnSend;
        private CustomButton btnSave;
        private CustomButton btnCancel;
        private CustomButton btnDelete;
    }
}
