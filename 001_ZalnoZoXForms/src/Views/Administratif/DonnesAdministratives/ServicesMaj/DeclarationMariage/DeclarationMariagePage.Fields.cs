/*
 * Declares the controls of the marriage declaration form: refresh view, name, first name and CIN
 * entries, marriage and birth date pickers, relation and document type pickers, and the
 * attestation button, image, file labels, indicator and grid.
 */
using FFImageLoading.Forms;
using ZalnoZo.XForms.Controles;
using Xamarin.Forms;

namespace ZalnoZo.XForms.Views.Administratif.DonnesAdministratives.ServicesMaj.DeclarationMariage
{
    public partial class DeclarationMariagePage
    {
        private RefreshView refreshView;
        private ExtendedEntry txtNom, txtPrenom, txtCIN;
        private CustomDatePicker dateMariage, dateNaissance;
        private CustomPicker pickerTypeRelations, pickerTypeDocument;
        private CustomTemplateButton viewAttestation;
        private CachedImage imgAttestation;
        private Label lblAttestationFileExtension, lblAttestationFileName;
        private ActivityIndicator indicatorFile;
        private Grid viewFileAttestation;
    }
}
