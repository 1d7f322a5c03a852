// Stand-in for Syncfusion (Licensing, Core.XForms TextInputLayout, SfComboBox.XForms): the members the app uses.
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        /// <summary>
        /// The key is ignored here, while Syncfusion's provider records it for its license check.
        /// </summary>
        public static void RegisterLicense(string licenseKey)
        {
        }
    }
}

namespace Syncfusion.XForms.TextInputLayout
{
    // A hint and a frame around one input view.
    [ContentProperty("InputView")]
    public class SfTextInputLayout : View
    {
        View inputView;

        public View InputView { get => inputView; set { inputView = value; Adopt(this, value); } }
        public string Hint { get; set; }
        public string HelperText { get; set; }
        public int CharMaxLength { get; set; }
        public bool ShowCharCount { get; set; }
        public bool EnablePasswordVisibilityToggle { get; set; }
        public Color FocusedColor { get; set; }
        public Color UnfocusedColor { get; set; }

        internal override IEnumerable<Element> LogicalChildren => new Element[] { InputView }.Where(v => v != null).Concat(base.LogicalChildren);
    }
}

namespace Syncfusion.XForms.ComboBox
{
    public class SelectionChangedEventArgs : EventArgs
    {
        public object Value { get; set; }
    }
}
