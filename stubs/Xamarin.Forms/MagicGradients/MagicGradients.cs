// Stand-in for MagicGradients: a view that paints a CSS gradient (nothing to paint headless).
using Xamarin.Forms;

namespace MagicGradients
{
    public class GradientView : View
    {
        public CssGradientSource GradientSource { get; set; }
    }

    public class CssGradientSource
    {
        public string Stylesheet { get; set; }
    }
}
