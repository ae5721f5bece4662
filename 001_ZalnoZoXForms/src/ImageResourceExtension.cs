/*
 * XAML markup extension that loads an image embedded as a resource in this assembly, named by
 * Source, which can also be given as the element's content. A null Source gives no image.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoZo.XForms
{
    [ContentProperty(nameof(Source))]
    public class ImageResourceExtension : IMarkupExtension<ImageSource>
    {
        public string Source { get; set; }

        public ImageSource ProvideValue(IServiceProvider serviceProvider) =>
            Source == null ? null : ImageSource.FromResource(Source, typeof(ImageResourceExtension).Assembly);

        /// <summary>
        /// The non-generic interface member forwards to the typed one, so both paths give the same
        /// image.
        /// </summary>
        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }
}
