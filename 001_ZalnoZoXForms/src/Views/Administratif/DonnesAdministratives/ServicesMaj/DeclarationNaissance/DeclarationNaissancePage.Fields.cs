/*
 * Declares the birth declaration form controls: two colors, refresh view, name and first-name
 * entries, masculine and feminine labels, images and frames, conjoint, relation and document type
 * pickers, birth date picker, and the attestation button, image, file name and extension labels,
 * indicator and grid.
 */
using FFImageLoading.Forms;
using ZalnoZo.XForms.Controles;
using Xamarin.Forms;

namespace ZalnoZo.XForms.Views.Administratif.DonnesAdministratives.ServicesMaj.DeclarationNaissance
{
    public partial class DeclarationNaissancePage
    {
        private Color BlueColor, BorderColor;
        private RefreshView refreshView;
        private ExtendedEntry txtNom, txtPrenom;
        private Label txtMasculin, txtFeminin, lblAttestationFileExtension, lblAttestationFileName;
        private CachedImage imgMasculin, imgFeminin, imgAttestation;
        private Frame viewMasculin, viewFeminin;
        private CustomPicker pickerConjoint, pickerTypeRelations, pickerTypeDocument;
        private CustomDatePicker datepickerDateNaissance;
        private ActivityIndicator indicatorFile;
        private Grid viewFileAttestation;
        private CustomTemplateButton viewAttestation;
    }
}
