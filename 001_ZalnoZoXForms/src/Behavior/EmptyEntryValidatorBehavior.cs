/*
 * Sets an ExtendedEntry's IsBorderErrorVisible on every text change: true when the new text is
 * null, empty or whitespace, and false otherwise.
 */
using Xamarin.Forms;
using ZalnoZo.XForms.Controles;

namespace ZalnoZo.XForms.Behavior
{
    public class EmptyEntryValidatorBehavior : Behavior<Entry>
    {
        protected override void OnAttachedTo(Entry bindable)
        {
            bindable.TextChanged += OnTextChanged;
            base.OnAttachedTo(bindable);
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            bindable.TextChanged -= OnTextChanged;
            base.OnDetachingFrom(bindable);
        }

        void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // A plain Entry passes through with no effect.
            if (sender is ExtendedEntry entry)
                entry.IsBorderErrorVisible = string.IsNullOrWhiteSpace(e.NewTextValue);
        }
    }
}
