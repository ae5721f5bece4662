/*
 * Shows a profile page whose two switch gestures toggle between an affiliation view and a
 * liquidation view, each time rewriting the shown name, mail and phone labels. The info, phone and
 * mail buttons read those labels or open a shared popup, so they act on whichever profile was last
 * selected. Content is hidden in the chosen colour once page parameters load, and shown again when
 * the page is laid out.
 */
using System;
using System.Collections.Generic;

using Xamarin.Essentials;
using Xamarin.Forms;

namespace ZalnoZo.XForms.Views.Administratif.RCAR
{
    public partial class RCARPage : BasePage
    {
        /// <summary>
        /// Built on the first Info click and reused by later clicks, so the popup keeps its
        /// instance between openings.
        /// </summary>
        RCARInfoPopup RCARInfoPopup;
        public RCARPage()
        {
            // The labels start with the same values GestureSwitchOne writes, so the first profile
            // shows before any switch.
            InitializeComponent();
            viewContenuAsync = Content;

            // Profil
            labelFullName.Text = "Mr DUPONT JEAN";
            labelMail.Text = "Jean.DUPONT@company.example";
            labelPhone.Text = "06 00 00 00 01";
        }

        public override void OnPageParamsLoadAcquired(object sender, EventArgs e)
        {
            base.OnPageParamsLoadAcquired(sender, e);
            // Looking up the colour resource throws if the key is missing or the value is not a
            // Color.
            HidePageAsync(Content, (Color)Xamarin.Forms.Application.Current.Resources["BlueColor"]);
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // Layout can run many times, such as on rotation, so ShowPageAsync runs on each size
            // change.
            ShowPageAsync();
        }

        private void GestureSwitchOne(object sender, EventArgs e)
        {
            viewAffilation.IsVisible = true;
            viewLiquidation.IsVisible = false;

            // Profil
            labelFullName.Text = "Mr DUPONT JEAN";
            labelMail.Text = "Jean.DUPONT@company.example";
            labelPhone.Text = "06 00 00 00 01";
        }
        private void GestureSwitchTwo(object sender, EventArgs e)
        {
            viewAffilation.IsVisible = false;
            viewLiquidation.IsVisible = true;

            // Profil
            labelFullName.Text = "Mr MARTIN PAUL";
            labelMail.Text = "Paul.MARTIN@company.example";
            labelPhone.Text = "06 00 00 00 02";
        }
        private async void Info_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (RCARInfoPopup == null)
                {
                    RCARInfoPopup = new RCARInfoPopup();
                }
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushPopupAsyncSingle(RCARInfoPopup);
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
        }
        private void Phone_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The number dialled is the label's current text, which depends on the last switch
                // gesture.
                PhoneDialer.Open(labelPhone.Text);
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
        }
        private async void Mail_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Subject and body are left empty, and the one recipient is the mail label's
                // current text.
                await Email.ComposeAsync(new EmailMessage
                {
                    Subject = "",
                    Body = "",
                    To = new List<string>() { labelMail.Text }
                });
            }
            catch (FeatureNotSupportedException)
            {
                // Devices without mail support get a fixed message and no exception is passed
                // along.
                AppsHelper.Snack("Le courrier électronique n'est pas pris en charge sur cet appareil", 5000, null);
            }
            catch (Exception ex)
            {
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
        }
    }
}
