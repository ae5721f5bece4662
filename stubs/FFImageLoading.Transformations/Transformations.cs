// Stands in for FFImageLoading.Transformations: the transformations a CachedImage lists, kept as data.
using FFImageLoading.Work;

namespace FFImageLoading.Transformations
{
    public class BlurredTransformation : ITransformation
    {
        public double Radius { get; set; }
    }

    public class GrayscaleTransformation : ITransformation { }
}
