/*
 * Turns an Editor's error border on when its text is empty or whitespace, and off otherwise. It
 * listens to TextChanged from attach until detach.
 */
using Xamarin.Forms;
using ZalnoZo.XForms.Controles;

namespace ZalnoZo.XForms.Behavior
{
    public class EmptyEditorValidatorBehavior : Behavior<Editor>
    {
        protected override void OnAttachedTo(Editor bindable)
        {
            bindable.TextChanged += OnTextChanged;
            base.OnAttachedTo(bindable);
        }

        protected override void OnDetachingFrom(Editor bindable)
        {
            bindable.TextChanged -= OnTextChanged;
            base.OnDetachingFrom(bindable);
        }

        void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Only a CustomEditor has the error flag, so any other Editor this behavior is
            // attached to is left as it is.
            if (sender is CustomEditor editor)
                editor.IsBorderErrorVisible = string.IsNullOrWhiteSpace(e.NewTextValue);
        }
    }
}
