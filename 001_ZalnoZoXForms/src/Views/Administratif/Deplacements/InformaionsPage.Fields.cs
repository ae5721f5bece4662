/*
 * Declares the InformaionsPage controls: mission object entry, comment editor, mission type picker
 * and empty-result view, plus a field named @this and a nested AttachedFileTemplate holding parent
 * values and the root page.
 */
using ZalnoZo.XForms.Controles;

namespace ZalnoZo.XForms.Views.Administratif.Deplacements
{
    public partial class InformaionsPage : BasePage
    {
        private InformaionsPage @this;
        private ExtendedEntry entryObjectMission;
        private CustomEditor editorComment;
        private CustomPicker pickerTypeMission;
        private ViewAucunResultat viewAucunResultat;

        private sealed partial class AttachedFileTemplate
        {
            internal object[] parentValues;
            internal InformaionsPage root;
        }
    }
}
