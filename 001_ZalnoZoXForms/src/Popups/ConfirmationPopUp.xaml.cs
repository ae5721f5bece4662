/*
 * Shows a modal popup with an optional title and message, an icon and buttons tinted with one hex
 * color, a confirm button, and an optional cancel button and comment editor. The constructor
 * fills, shows or hides the controls from its arguments. Each button handler raises
 * OnEventAcquired with a (validate, text) pair and then pops the page off the popup stack.
 */
using ZalnoZo.XForms.Controles;
using Rg.Plugins.Popup.Pages;
using System;
using Rg.Plugins.Popup.Services;
using System.Drawing;

using Color = Xamarin.Forms.Color;
using RowDefinition = Xamarin.Forms.RowDefinition;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfirmationPopUp : PopupPage
    {
        bool IsHasComment;

        /// <summary>
        /// Confirm sends (true, editor text), and sends it even when the editor is hidden; cancel
        /// sends (false, "").
        /// </summary>
        public event EventHandler<(bool validate, string text)> OnEventAcquired;

        public ConfirmationPopUp(string titleText = "", string infoText = "", string cancelText = "", string confirmText = "", string color = "", string icon = "", bool isHasCancelChoice = false, bool isHasComment = false)
        {
            InitializeComponent();

            // An empty color falls back to the app's "Primary" value, which must be a hex string
            // that Color.FromHex accepts.
            if (string.IsNullOrEmpty(color))
                color = AppsHelper.LookupColor("Primary");

            if (string.IsNullOrEmpty(icon))
                icon = "\uF129";

            IsHasComment = isHasComment;

            labelTitle.Text = titleText;
            labelInfo.Text = infoText;

            // Custom cancel text is used only when a cancel choice is shown.
            buttonCancel.Text = (!string.IsNullOrEmpty(cancelText) & isHasCancelChoice) ? cancelText : "ANNULER";
            buttonConfirm.Text = !string.IsNullOrEmpty(confirmText) ? confirmText : "OK";

            buttonCancel.TextColor = Color.FromHex(color);
            buttonConfirm.BackgroundColor = Color.FromHex(color);

            labelTitle.IsVisible = !string.IsNullOrEmpty(titleText);
            labelInfo.IsVisible = !string.IsNullOrEmpty(infoText);
            buttonCancel.IsVisible = isHasCancelChoice;

            editorComment.IsVisible = IsHasComment;

            iconView.BackgroundColor = Color.FromHex(color);
            // The glyph is written onto the existing Source rather than replacing it, so Source
            // must already be set in the markup.
            iconImage.Source.SetValue(FontImageSource.GlyphProperty, icon);

            // With no cancel button, confirm starts at column 0 and spans two columns, taking the
            // hidden button's place.
            if(!isHasCancelChoice)
            {
                Xamarin.Forms.Grid.SetColumn(buttonConfirm, 0);
                Xamarin.Forms.Grid.SetColumnSpan(buttonConfirm, 2);
            }
        }

        async void Cancel_Clicked(object sender, EventArgs e)
        {
            OnEventAcquired?.Invoke(this, (false, ""));
            await PopupNavigation.Instance.PopAsync(true);
        }

        async void Confirm_Clicked(object sender, EventArgs e)
        {
            OnEventAcquired?.Invoke(this, (true, editorComment.Text));
            await PopupNavigation.Instance.PopAsync(true);
        }
    }
}
