// Stand-in for Xamarin.Forms.DataGrid: rows of an items source, one cell per column's property.
using System.Collections;
using System.Collections.Generic;

namespace Xamarin.Forms.DataGrid
{
    public class DataGrid : View
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(DataGrid));

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public List<DataGridColumn> Columns { get; } = new List<DataGridColumn>();
        /// <summary>
        /// These are plain properties here, not bindable ones as in the library.
        /// </summary>
        public PaletteCollection RowsBackgroundColorPalette { get; set; }
        public Color BorderColor { get; set; }
        public Color HeaderBackground { get; set; }
        public double FontSize { get; set; }
        public int HeaderHeight { get; set; }
        public int RowHeight { get; set; }
        public bool SelectionEnabled { get; set; }
    }

    public class DataGridColumn
    {
        public string Title { get; set; }
        public string PropertyName { get; set; }
        public GridLength Width { get; set; }
        public LayoutOptions HorizontalContentAlignment { get; set; }
    }

    public class PaletteCollection : List<Color>
    {
    }
}
