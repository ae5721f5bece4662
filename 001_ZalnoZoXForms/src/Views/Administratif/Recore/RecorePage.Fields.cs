/*
 * Declares RecorePage's type picker, three content views for affiliation, avance and rachat, a
 * full-name label, and mail and phone spans.
 */
using ZalnoZo.XForms.Controles;
using Xamarin.Forms;

namespace ZalnoZo.XForms.Views.Administratif.Recore
{
    public partial class RecorePage
    {
        private CustomPicker pickerTypeRecore;
        private ContentView viewAffiliation, viewAvance, viewRachat;
        private Label labelFullName;
        private Span labelMail, labelPhone;
    }
}
