// Stand-in for Xamarin.Forms' XamlG build step: writes the generated half of each XAML page's partial class.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Microsoft.Build.Framework;
using Microsoft.Build.Utilities;

public class XamlG : Task
{
    const string FormsNs = "http://xamarin.com/schemas/2014/forms";
    const string ToolkitNs = "http://xamarin.com/schemas/2020/toolkit";
    const string XNs = "http://schemas.microsoft.com/winfx/2009/xaml";

    [Required]
    public ITaskItem[] XamlFiles { get; set; }

    [Required]
    public string OutputDir { get; set; }

    [Output]
    public ITaskItem[] Generated { get; set; }

    public override bool Execute()
    {
        Directory.CreateDirectory(OutputDir);
        var outputs = new List<ITaskItem>();
        foreach (var item in XamlFiles)
        {
            var path = item.GetMetadata("FullPath");
            var text = File.ReadAllText(path);
            var root = XDocument.Parse(text).Root;
            var cls = (string)root.Attribute(XName.Get("Class", XNs));
            if (cls == null)
                continue;
            var dot = cls.LastIndexOf('.');
            var sb = new StringBuilder();
            sb.AppendLine("namespace " + cls.Substring(0, dot));
            sb.AppendLine("{");
            sb.AppendLine("    partial class " + cls.Substring(dot + 1));
            sb.AppendLine("    {");
            var names = new List<KeyValuePair<string, string>>();
            Collect(root, names);
            foreach (var n in names)
                sb.AppendLine("        private global::" + n.Value + " " + n.Key + ";");
            sb.AppendLine("        private void InitializeComponent()");
            sb.AppendLine("        {");
            // The stub pastes the page's XAML text into the generated code, whereas Xamarin.Forms'
            // XamlG has InitializeComponent call LoadFromXaml with the page type and reads the
            // XAML from an embedded resource.
            sb.AppendLine("            global::Xamarin.Forms.Xaml.XamlLoader.Load(this, @\"" + text.Replace("\"", "\"\"") + "\", @\"" + item.ItemSpec + "\");");
            foreach (var n in names)
                sb.AppendLine("            " + n.Key + " = (global::" + n.Value + ")global::Xamarin.Forms.Xaml.XamlLoader.FindName(this, \"" + n.Key + "\");");
            sb.AppendLine("        }");
            sb.AppendLine("    }");
            sb.AppendLine("}");
            var outPath = Path.Combine(OutputDir, cls + ".xaml.g.cs");
            if (!File.Exists(outPath) || File.ReadAllText(outPath) != sb.ToString())
                File.WriteAllText(outPath, sb.ToString());
            outputs.Add(new TaskItem(outPath));
        }
        Generated = outputs.ToArray();
        return true;
    }

    static void Collect(XElement element, List<KeyValuePair<string, string>> names)
    {
        var local = element.Name.LocalName;
        if (local == "DataTemplate" || local == "ControlTemplate" || local == "Style" || local == "VisualStateGroupList")
            return;
        var name = (string)element.Attribute(XName.Get("Name", XNs));
        if (name != null && !local.Contains(".") && !names.Any(n => n.Key == name))
            names.Add(new KeyValuePair<string, string>(name, TypeName(element)));
        foreach (var child in element.Elements())
            Collect(child, names);
    }

    static string TypeName(XElement element)
    {
        var ns = element.Name.NamespaceName;
        var local = element.Name.LocalName;
        if (ns == FormsNs)
            return "Xamarin.Forms." + local;
        if (ns == ToolkitNs)
            return "Xamarin.CommunityToolkit.UI.Views." + local;
        if (ns == XNs)
            return "System." + local;
        var clr = ns.Substring("clr-namespace:".Length).Split(';')[0];
        return clr + "." + local;
    }
}
