// Stand-in for Xamarin.Forms.Core: the value types the app and its XAML use.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Xamarin.Forms
{
    /// <summary>
    /// Equals is the default field-by-field struct comparison, which includes Name, so Color.Red
    /// does not equal FromRgb(255, 0, 0); Xamarin.Forms compares only the four components.
    /// </summary>
    public struct Color
    {
        public Color(double r, double g, double b, double a = 1)
        {
            R = r;
            G = g;
            B = b;
            A = a;
            Name = null;
        }

        public double R { get; }
        public double G { get; }
        public double B { get; }
        public double A { get; }
        internal string Name;

        public static Color FromRgb(int r, int g, int b) => new Color(r / 255.0, g / 255.0, b / 255.0);

        /// <summary>
        /// Text that is not hex, including an empty string, throws FormatException from uint.Parse
        /// here; Xamarin.Forms returns Color.Default for strings shorter than three characters.
        /// </summary>
        public static Color FromHex(string hex)
        {
            hex = hex.TrimStart('#');
            if (hex.Length <= 4)
            {
                var expanded = "";
                foreach (var c in hex)
                    expanded += new string(c, 2);
                hex = expanded;
            }
            var v = uint.Parse(hex, NumberStyles.HexNumber);
            var a = hex.Length == 8 ? (v >> 24) & 255 : 255;
            return new Color(((v >> 16) & 255) / 255.0, ((v >> 8) & 255) / 255.0, (v & 255) / 255.0, a / 255.0);
        }

        static Color Named(string name, uint rgb) => new Color(((rgb >> 16) & 255) / 255.0, ((rgb >> 8) & 255) / 255.0, (rgb & 255) / 255.0) { Name = name };

        public static readonly Color Default = new Color(-1, -1, -1, -1) { Name = "Default" };
        public static readonly Color Transparent = new Color(1, 1, 1, 0) { Name = "Transparent" };
        public static readonly Color AliceBlue = Named("AliceBlue", 0xF0F8FF);
        public static readonly Color Black = Named("Black", 0x000000);
        public static readonly Color Blue = Named("Blue", 0x0000FF);
        public static readonly Color DarkBlue = Named("DarkBlue", 0x00008B);
        public static readonly Color Gainsboro = Named("Gainsboro", 0xDCDCDC);
        public static readonly Color Gold = Named("Gold", 0xFFD700);
        public static readonly Color Gray = Named("Gray", 0x808080);
        public static readonly Color Green = Named("Green", 0x008000);
        public static readonly Color LightGray = Named("LightGray", 0xD3D3D3);
        public static readonly Color Orange = Named("Orange", 0xFFA500);
        public static readonly Color OrangeRed = Named("OrangeRed", 0xFF4500);
        public static readonly Color Red = Named("Red", 0xFF0000);
        public static readonly Color White = Named("White", 0xFFFFFF);

        /// <summary>
        /// Xamarin.Forms prints a bracketed list of A, R, G, B, hue, saturation and luminosity;
        /// here a named color gives its name and others give #AARRGGBB, so FromRgb(255, 0, 0) gives
        /// #FFFF0000.
        /// </summary>
        public override string ToString()
        {
            return Name ?? $"#{(int)(A * 255):X2}{(int)(R * 255):X2}{(int)(G * 255):X2}{(int)(B * 255):X2}";
        }
    }

    public struct Thickness
    {
        public Thickness(double uniform) : this(uniform, uniform, uniform, uniform)
        {
        }

        public Thickness(double horizontal, double vertical) : this(horizontal, vertical, horizontal, vertical)
        {
        }

        public Thickness(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Left { get; }
        public double Top { get; }
        public double Right { get; }
        public double Bottom { get; }

        public static implicit operator Thickness(double uniform) => new Thickness(uniform);
    }

    /// <summary>
    /// One radius for all corners; the Xamarin.Forms struct keeps TopLeft, TopRight, BottomLeft and
    /// BottomRight separately.
    /// </summary>
    public struct CornerRadius
    {
        public CornerRadius(double uniform)
        {
            Radius = uniform;
        }

        public double Radius { get; }

        public static implicit operator CornerRadius(double uniform) => new CornerRadius(uniform);
    }

    public struct Size
    {
        public Size(double width, double height)
        {
            Width = width;
            Height = height;
        }

        public double Width { get; }
        public double Height { get; }
    }

    public enum LayoutAlignment
    {
        Start,
        Center,
        End,
        Fill
    }

    public struct LayoutOptions
    {
        public LayoutOptions(LayoutAlignment alignment, bool expands)
        {
            Alignment = alignment;
            Expands = expands;
        }

        public LayoutAlignment Alignment { get; }
        public bool Expands { get; }

        public static readonly LayoutOptions Start = new LayoutOptions(LayoutAlignment.Start, false);
        public static readonly LayoutOptions Center = new LayoutOptions(LayoutAlignment.Center, false);
        public static readonly LayoutOptions End = new LayoutOptions(LayoutAlignment.End, false);
        public static readonly LayoutOptions Fill = new LayoutOptions(LayoutAlignment.Fill, false);
        public static readonly LayoutOptions StartAndExpand = new LayoutOptions(LayoutAlignment.Start, true);
        public static readonly LayoutOptions CenterAndExpand = new LayoutOptions(LayoutAlignment.Center, true);
        public static readonly LayoutOptions EndAndExpand = new LayoutOptions(LayoutAlignment.End, true);
        public static readonly LayoutOptions FillAndExpand = new LayoutOptions(LayoutAlignment.Fill, true);
    }

    public enum GridUnitType
    {
        Absolute,
        Star,
        Auto
    }

    public struct GridLength
    {
        public GridLength(double value, GridUnitType type = GridUnitType.Absolute)
        {
            Value = value;
            GridUnitType = type;
        }

        public double Value { get; }
        public GridUnitType GridUnitType { get; }

        public static readonly GridLength Auto = new GridLength(1, GridUnitType.Auto);
        public static readonly GridLength Star = new GridLength(1, GridUnitType.Star);

        public static implicit operator GridLength(double value) => new GridLength(value);

        internal static GridLength Parse(string text)
        {
            text = text.Trim();
            if (text.Equals("Auto", StringComparison.OrdinalIgnoreCase))
                return Auto;
            if (text.EndsWith("*"))
                return new GridLength(text.Length == 1 ? 1 : double.Parse(text.TrimEnd('*'), CultureInfo.InvariantCulture), GridUnitType.Star);
            return new GridLength(double.Parse(text, CultureInfo.InvariantCulture));
        }
    }

    public class RowDefinition : BindableObject
    {
        public GridLength Height { get; set; } = GridLength.Star;
    }

    public class ColumnDefinition : BindableObject
    {
        public GridLength Width { get; set; } = GridLength.Star;
    }

    public class RowDefinitionCollection : List<RowDefinition>
    {
    }

    public class ColumnDefinitionCollection : List<ColumnDefinition>
    {
    }

    public struct FlexBasis
    {
        public FlexBasis(float length, bool isRelative = false)
        {
            Length = length;
            IsRelative = isRelative;
        }

        public float Length { get; }
        public bool IsRelative { get; }

        internal static FlexBasis Parse(string text)
        {
            text = text.Trim();
            if (text.EndsWith("%"))
                return new FlexBasis(float.Parse(text.TrimEnd('%'), CultureInfo.InvariantCulture) / 100, true);
            return new FlexBasis(float.Parse(text, CultureInfo.InvariantCulture));
        }
    }

    public enum FontAttributes
    {
        None = 0,
        Bold = 1,
        Italic = 2
    }

    public enum NamedSize
    {
        Default,
        Micro,
        Small,
        Medium,
        Large,
        Body,
        Header,
        Title,
        Subtitle,
        Caption
    }

    public struct Font
    {
        public double FontSize { get; private set; }

        public static Font SystemFontOfSize(double size) => new Font { FontSize = size };
    }

    public enum TextAlignment
    {
        Start,
        Center,
        End
    }

    public enum StackOrientation
    {
        Vertical,
        Horizontal
    }

    public enum FlexDirection
    {
        Row,
        RowReverse,
        Column,
        ColumnReverse
    }

    public enum FlexWrap
    {
        NoWrap,
        Wrap,
        Reverse
    }

    public enum FlexJustify
    {
        Start = 1,
        Center,
        End,
        SpaceBetween,
        SpaceAround,
        SpaceEvenly
    }

    public enum FlexAlignItems
    {
        Stretch,
        Center,
        Start,
        End
    }

    public enum FlexAlignContent
    {
        Stretch,
        Center,
        Start,
        End,
        SpaceBetween,
        SpaceAround,
        SpaceEvenly
    }

    public enum FlexAlignSelf
    {
        Auto,
        Stretch,
        Center,
        Start,
        End
    }

    public enum ReturnType
    {
        Default,
        Done,
        Go,
        Next,
        Search,
        Send
    }

    public enum ClearButtonVisibility
    {
        Never,
        WhileEditing
    }

    public enum SelectionMode
    {
        None,
        Single,
        Multiple
    }

    public enum ToolbarItemOrder
    {
        Default,
        Primary,
        Secondary
    }

    public enum ItemsLayoutOrientation
    {
        Vertical,
        Horizontal
    }

    public class LinearItemsLayout
    {
        public ItemsLayoutOrientation Orientation { get; set; }
    }

    interface IValueProvider
    {
        object ProvideValue();
    }

    public class OnIdiom<T> : IValueProvider
    {
        public T Phone { get; set; }
        public T Tablet { get; set; }

        /// <summary>
        /// Always gives Phone, whatever the device, while Xamarin.Forms picks the value for the
        /// running idiom.
        /// </summary>
        public static implicit operator T(OnIdiom<T> onIdiom) => onIdiom.Phone;

        object IValueProvider.ProvideValue() => Phone;
    }

    public class OnPlatform<T> : IValueProvider
    {
        T android;
        bool hasAndroid;

        public T Android { get => android; set { android = value; hasAndroid = true; } }
        public T iOS { get; set; }
        public T UWP { get; set; }
        public T Default { get; set; }

        /// <summary>
        /// Acts as if running on Android: Android when it was set, else Default, with iOS and UWP
        /// never read; Xamarin.Forms picks by the actual platform.
        /// </summary>
        public static implicit operator T(OnPlatform<T> onPlatform) => onPlatform.hasAndroid ? onPlatform.android : onPlatform.Default;

        object IValueProvider.ProvideValue() => (T)this;
    }

    public abstract class ImageSource
    {
        public static implicit operator ImageSource(string file) => file == null ? null : new FileImageSource { File = file };
    }

    public class FileImageSource : ImageSource
    {
        public string File { get; set; }

        public override string ToString() => File;
    }

    public abstract class WebViewSource
    {
        public static implicit operator WebViewSource(string url) => url == null ? null : new UrlWebViewSource { Url = url };
    }

    public class UrlWebViewSource : WebViewSource
    {
        public string Url { get; set; }

        public override string ToString() => Url;
    }
}
