// Stands in for FFImageLoading.Forms: CachedImage is a Xamarin.Forms Image with an error placeholder and a list of transformations.
using System.Collections.Generic;
using FFImageLoading.Work;
using Xamarin.Forms;

namespace FFImageLoading.Work
{
    public interface ITransformation { }
}

namespace FFImageLoading.Forms
{
    /// <summary>
    /// Unlike FFImageLoading, this stub only stores the error placeholder and transformations and
    /// never applies them.
    /// </summary>
    public class CachedImage : Image
    {
        public static readonly BindableProperty ErrorPlaceholderProperty = BindableProperty.Create(nameof(ErrorPlaceholder), typeof(ImageSource), typeof(CachedImage));

        public ImageSource ErrorPlaceholder
        {
            get => (ImageSource)GetValue(ErrorPlaceholderProperty);
            set => SetValue(ErrorPlaceholderProperty, value);
        }

        public List<ITransformation> Transformations { get; set; } = new List<ITransformation>();
    }

    public class ImageSourceConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value) => value == null ? null : (ImageSource)value;
    }
}
