// Stands in for FFImageLoading.Svg.Forms: an SVG image is a CachedImage whose Source names the .svg file.
using FFImageLoading.Forms;

namespace FFImageLoading.Svg.Forms
{
    public class SvgCachedImage : CachedImage { }
}
