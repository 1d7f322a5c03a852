// Stand-in for Xamarin.Forms.PancakeView: a content view with corners and a gradient.
using System.Collections.Generic;

namespace Xamarin.Forms.PancakeView
{
    public class PancakeView : ContentView
    {
        public CornerRadius CornerRadius { get; set; }
        public GradientStopCollection BackgroundGradientStops { get; set; } = new GradientStopCollection();
    }

    public class GradientStopCollection : List<GradientStop>
    {
    }

    public class GradientStop
    {
        public float Offset { get; set; }
        public Color Color { get; set; }
    }
}
