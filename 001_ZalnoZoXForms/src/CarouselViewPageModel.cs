/*
 * Carries a single settable integer, Type, and has no other members.
 */
using FFImageLoading.Svg.Forms;
using System;

namespace ZalnoZo.XForms
{
    public class CarouselViewPageModel
    {
        public int Type { get; set; }
    }
}
