using System;
using FFImageLoading.Forms;
using ZalnoZo.XForms.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms.Views.Welcome.Confidentialite
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Confidentialite1 : ContentView
	{
        ConfidentialiteViewModel Vm;
        private bool isPageInit = false;
         

        public Confidentialite1 ()
		{
			InitializeComponent ();

            // The three fades are started without awaiting, so the image, title and text animate
            // to full opacity together over 200 ms.
            imgSlide.FadeTo(1, 200);
            titleSlide.FadeTo(1, 200);
            textSlide.FadeTo(1, 200);
            // The view model is created here and set as BindingContext before the first size
            // allocation reads it.
            Vm = new ConfidentialiteViewModel();
            BindingContext = Vm;
        }

        protected override async void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            try
            {

                // Layout can call this repeatedly and with zero sizes first, so the data loads
                // only on the first call with a real size.
                if (width > 0 && height > 0 && !isPageInit )
                {
                    // The flag is set before the await, so calls arriving mid-load don't start a
                    // second fetch.
                    isPageInit = true; //only allocate the once time when becoming visible
                    if (Vm.CanLoadMore)
                    {
                        await Vm.GetCNDP();
                    }
                }
            }
            catch (Exception ex)
            {
                // Load failures surface as a five-second snack message.
                AppsHelper.Snack(ex.Message, 5000, ex);
            }
        }


    }
}
