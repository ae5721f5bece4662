/*
 * Lets the user pick stay entry and exit dates, reports them through DatesSelectedAcquired when
 * Valider is tapped, then leaves the page. The parameterless form proposes tomorrow and the day
 * after.
 */
using System;
using Xamarin.Forms;
using ZalnoZo.XForms.Models;

namespace ZalnoZo.XForms.Views.Social.ConventionHoteliere_CE
{
    public class CECalendrierPage : BasePage
    {
        public event EventHandler<DtoDateInterval> DatesSelectedAcquired;
        readonly DatePicker dateDebut = new DatePicker { Format = "dd/MM/yyyy" };
        readonly DatePicker dateFin = new DatePicker { Format = "dd/MM/yyyy" };

        public CECalendrierPage() : this(DateTime.Today.AddDays(1), DateTime.Today.AddDays(2)) { }

        public CECalendrierPage(DateTime debut, DateTime fin)
        {
            Title = "Dates du séjour";
            dateDebut.MinimumDate = dateFin.MinimumDate = DateTime.Today;
            // A start before today becomes tomorrow; a start of today or later is kept, with its
            // time dropped.
            dateDebut.Date = debut < DateTime.Today ? DateTime.Today.AddDays(1) : debut.Date;
            // The end must fall after the start: a start three days ahead with the same end gives
            // an end four days ahead.
            dateFin.Date = fin <= dateDebut.Date ? dateDebut.Date.AddDays(1) : fin.Date;
            var valider = new Button { Text = "Valider" };
            valider.Clicked += async (s, e) =>
            {
                // Raised before popping, so the listener receives the dates with IsSelectedDate
                // set while the page is still shown.
                DatesSelectedAcquired?.Invoke(this, new DtoDateInterval { DateDebut = dateDebut.Date, DateFin = dateFin.Date, IsSelectedDate = true });
                await Navigation.PopAsyncSafe();
            };
            Content = new StackLayout
            {
                Padding = 20,
                Children = { new Label { Text = "Date d'entrée" }, dateDebut, new Label { Text = "Date de sortie" }, dateFin, valider }
            };
        }
    }
}
