/*
 * Declares the meeting-room edit form controls, which mirror the edit data: responsible picker,
 * entity and object entries, start and end date and time pickers, a participant count label,
 * stacks for equipment and participants, and action buttons. The nested ParticipantTemplate builds
 * the card shown for each participant.
 */
using ZalnoZo.XForms.Controles;
using Xamarin.Forms;

namespace ZalnoZo.XForms.Views.DayToDay.SalleReunion
{
    public partial class SalleReunionEditPage : BasePage
    {
        private CustomPicker pickerTypeResponsable;
        private ExtendedEntry txtEntite;
        private ExtendedEntry txtObjectReunion;
        private CustomDatePicker dateDebut;
        private CustomTimePicker dateHeuredebut;
        private CustomDatePicker dateFin;
        private CustomTimePicker dateHeureFin;
        private Label txtNbrParticipants;
        private StackLayout MoyenSalleReunionLisView;
        private StackLayout ParticipantsListView;
        private BoxView borderAction;
        private CustomButton btnSend;
        private CustomButton btnSave;
        private CustomButton btnCancel;
        private CustomButton btnDelete;

        // List entry for a participant: name and organisation.
        private sealed class ParticipantTemplate
        {
            internal SalleReunionEditPage root;

            internal object LoadDataTemplate()
            {
                // Title and detail styles come from application resources by key, and the labels
                // bind to NomPrenom and EntrepriseOrganisme of the participant item.
                var nom = new Label { Style = FindAppResource<Style>("CellTitleStyle") };
                nom.SetBinding(Label.TextProperty, "NomPrenom");
                var organisme = new Label { Style = FindAppResource<Style>("CellDetailStyle") };
                organisme.SetBinding(Label.TextProperty, "EntrepriseOrganisme");
                return new Grid
                {
                    Padding = new Thickness(0, 5),
                    Children =
                    {
                        new Frame
                        {
                            // The one-unit padding keeps the inner content just inside the
                            // outlined, clipped rounded frame.
                            Padding = new Thickness(1),
                            CornerRadius = 8,
                            HasShadow = false,
                            OutlineColor = FindAppResource<Color>("LightBackgroundColor"),
                            IsClippedToBounds = true,
                            Content = new StackLayout { Padding = new Thickness(10), Children = { nom, organisme } }
                        }
                    }
                };
            }
        }
    }
}
