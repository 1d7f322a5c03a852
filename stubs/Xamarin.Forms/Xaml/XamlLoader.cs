// Stand-in for Xamarin.Forms.Xaml: builds a page's tree from its XAML at run time, with markup extensions and resources.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Linq;

namespace Xamarin.Forms.Xaml
{
    /// <summary>
    /// Nothing in this loader reads these options, so XAML is always parsed at run time, while in
    /// Forms Compile makes the build turn XAML into IL ahead of time.
    /// </summary>
    public enum XamlCompilationOptions
    {
        Skip = 1,
        Compile = 2
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly | AttributeTargets.Module)]
    public sealed class XamlCompilationAttribute : Attribute
    {
        public XamlCompilationAttribute(XamlCompilationOptions xamlCompilationOptions)
        {
            XamlCompilationOptions = xamlCompilationOptions;
        }

        public XamlCompilationOptions XamlCompilationOptions { get; set; }
    }

    public class XamlParseException : Exception
    {
        public XamlParseException(string message) : base(message)
        {
        }
    }

    class NameScope
    {
        public readonly Dictionary<string, object> Names = new Dictionary<string, object>();
        public NameScope Outer;

        public object Find(string name)
        {
            for (var s = this; s != null; s = s.Outer)
            {
                if (s.Names.TryGetValue(name, out var found))
                    return found;
            }
            return null;
        }
    }

    // {x:Reference name}, found when it is first used.
    class XamlReference
    {
        readonly NameScope scope;
        readonly string name;

        public XamlReference(NameScope scope, string name)
        {
            this.scope = scope;
            this.name = name;
        }

        public object Resolve() => scope.Find(name);
    }

    public static class XamlLoader
    {
        const string FormsNs = "http://xamarin.com/schemas/2014/forms";
        const string ToolkitNs = "http://xamarin.com/schemas/2020/toolkit";
        const string XNs = "http://schemas.microsoft.com/winfx/2009/xaml";
        static readonly string[] IgnoredNs = { "http://xamarin.com/schemas/2014/forms/design", "http://schemas.openxmlformats.org/markup-compatibility/2006" };
        static readonly ConditionalWeakTable<object, NameScope> scopes = new ConditionalWeakTable<object, NameScope>();

        class Context
        {
            public string Path;
            public object Root;
            public NameScope Scope;
            public List<object> Ancestors = new List<object>();
        }

        public static void Load(object root, string xaml, string path)
        {
            var doc = XDocument.Parse(xaml, LoadOptions.SetLineInfo);
            var context = new Context { Path = path, Root = root, Scope = new NameScope() };
            scopes.AddOrUpdate(root, context.Scope);
            if (root is Element element)
                element.NameScope = context.Scope.Names;
            Build(doc.Root, context, root, out _);
        }

        public static object FindName(object root, string name)
        {
            return scopes.TryGetValue(root, out var scope) ? scope.Find(name) : null;
        }

        static Exception Error(Context context, XObject node, string message)
        {
            var line = (IXmlLineInfo)node;
            return new XamlParseException($"{context.Path}({line.LineNumber},{line.LinePosition}): {message}");
        }

        static Type ResolveType(Context context, XObject node, XNamespace ns, string name)
        {
            if (ns == XNs)
            {
                // Only these six x: types are known here, while Forms also accepts others such as
                // x:Int64, x:Decimal, x:Char and x:TimeSpan, which here fall through and throw as
                // an unknown namespace.
                switch (name)
                {
                    case "String": return typeof(string);
                    case "Int32": return typeof(int);
                    case "Double": return typeof(double);
                    case "Boolean": return typeof(bool);
                    case "Object": return typeof(object);
                    case "Array": return typeof(Array);
                }
            }
            string clr;
            if (ns == FormsNs)
                clr = "Xamarin.Forms";
            else if (ns == ToolkitNs)
                clr = "Xamarin.CommunityToolkit.UI.Views";
            else if (ns.NamespaceName.StartsWith("clr-namespace:"))
                clr = ns.NamespaceName.Substring("clr-namespace:".Length).Split(';')[0];
            else
                throw Error(context, node, $"Unknown XAML namespace '{ns}'");
            // Any assembly= part of a clr-namespace is dropped, and the type is sought in the
            // root's assembly, then this assembly, then every assembly already loaded, whereas
            // Forms loads the assembly the namespace names.
            var assemblies = new[] { context.Root.GetType().Assembly, typeof(XamlLoader).Assembly }.Concat(AppDomain.CurrentDomain.GetAssemblies());
            var type = assemblies.Select(a => a.GetType(clr + "." + name) ?? a.GetType(clr + "." + name + "`1")).FirstOrDefault(t => t != null);
            if (type == null)
                throw Error(context, node, $"Type {clr}.{name} not found");
            return type;
        }

        // A type named in an attribute: "Label", "x:String", "local:MainPage".
        static Type ResolveTypeName(Context context, XElement element, string text)
        {
            var colon = text.IndexOf(':');
            var ns = colon < 0 ? element.GetDefaultNamespace() : element.GetNamespaceOfPrefix(text.Substring(0, colon));
            return ResolveType(context, element, ns, text.Substring(colon + 1));
        }

        static object Build(XElement element, Context context, object instance, out string key)
        {
            var type = ResolveType(context, element, element.Name.Namespace, element.Name.LocalName);
            key = (string)element.Attribute(XName.Get("Key", XNs));
            if (type == typeof(string))
                return element.Value.Trim();
            if (type == typeof(Array))
            {
                var itemType = ResolveTypeName(context, element, ((string)element.Attribute("Type")).Trim('{', '}').Replace("x:Type ", ""));
                var items = element.Elements().Select(e => Build(e, context, null, out _)).ToList();
                var array = Array.CreateInstance(itemType, items.Count);
                for (var i = 0; i < items.Count; i++)
                    array.SetValue(items[i], i);
                return array;
            }
            if (typeof(ElementTemplate).IsAssignableFrom(type))
            {
                var template = (ElementTemplate)Activator.CreateInstance(type);
                var content = element.Elements().First();
                var captured = new Context { Path = context.Path, Root = context.Root, Scope = context.Scope, Ancestors = context.Ancestors.ToList() };
                template.LoadTemplate = () =>
                {
                    var inner = new Context { Path = captured.Path, Root = captured.Root, Scope = new NameScope { Outer = captured.Scope }, Ancestors = captured.Ancestors.ToList() };
                    var made = Build(content, inner, null, out _);
                    if (made is Element e)
                        e.NameScope = inner.Scope.Names;
                    return made;
                };
                return template;
            }
            if (!element.HasElements && !element.Attributes().Any(a => a.Name.Namespace != XNs && !a.IsNamespaceDeclaration) && element.Value.Trim().Length > 0)
                return XamlConvert.FromString(element.Value.Trim(), type);
            if (type.IsGenericTypeDefinition)
                type = type.MakeGenericType(ResolveTypeName(context, element, (string)element.Attribute(XName.Get("TypeArguments", XNs))));
            try
            {
                instance = instance ?? Activator.CreateInstance(type);
            }
            catch (MissingMethodException)
            {
                throw Error(context, element, $"{type.FullName} has no parameterless constructor");
            }
            var name = (string)element.Attribute(XName.Get("Name", XNs));
            if (name != null)
            {
                context.Scope.Names[name] = instance;
                var nameProperty = type.GetProperty("Name");
                if (nameProperty?.PropertyType == typeof(string) && nameProperty.CanWrite)
                    nameProperty.SetValue(instance, name);
            }
            context.Ancestors.Insert(0, instance);
            try
            {
                foreach (var attribute in element.Attributes())
                {
                    if (attribute.IsNamespaceDeclaration || attribute.Name.Namespace == XNs || IgnoredNs.Contains(attribute.Name.NamespaceName))
                        continue;
                    SetMember(context, element, instance, attribute.Name.LocalName, attribute.Value, attribute);
                }
                foreach (var child in element.Elements())
                {
                    var local = child.Name.LocalName;
                    var dot = local.IndexOf('.');
                    if (dot > 0)
                    {
                        var owner = ResolveType(context, child, child.Name.Namespace, local.Substring(0, dot));
                        var values = child.Elements().Select(e =>
                        {
                            var value = Build(e, context, null, out var childKey);
                            return new KeyValuePair<string, object>(childKey, value);
                        }).ToList();
                        AssignProperty(context, child, instance, owner, local.Substring(dot + 1), values);
                    }
                    else
                    {
                        var value = Build(child, context, null, out var childKey);
                        AddContent(context, child, instance, value, childKey);
                    }
                }
            }
            finally
            {
                context.Ancestors.RemoveAt(0);
            }
            if (instance is Setter setter)
            {
                if (setter.Property == null)
                    throw Error(context, element, "Setter without Property");
                setter.Value = XamlConvert.To(setter.Value, setter.Property.ReturnType);
            }
            return instance;
        }

        static void AddContent(Context context, XElement element, object instance, object value, string key)
        {
            if (instance is ResourceDictionary dictionary)
            {
                AddResource(dictionary, value, key);
                return;
            }
            var content = instance.GetType().GetCustomAttributes<ContentPropertyAttribute>(true).FirstOrDefault();
            if (content != null)
            {
                AssignProperty(context, element, instance, instance.GetType(), content.Name, new List<KeyValuePair<string, object>> { new KeyValuePair<string, object>(key, value) });
                return;
            }
            if (instance is IList list)
            {
                list.Add(value);
                return;
            }
            throw Error(context, element, $"{instance.GetType().Name} does not take content");
        }

        static void AddResource(ResourceDictionary dictionary, object value, string key)
        {
            // A nested dictionary's entries are copied into this one, a repeated key overwriting
            // the earlier value, while Forms keeps merged dictionaries as separate lookups that
            // are searched only after the dictionary's own keys.
            if (value is ResourceDictionary merged)
            {
                foreach (var pair in merged)
                    dictionary[pair.Key] = pair.Value;
                return;
            }
            if (key == null && value is Style style)
                key = style.Class != null ? "StyleClass." + style.Class : style.TargetType.FullName;
            dictionary[key] = value;
        }

        static void AssignProperty(Context context, XObject node, object instance, Type owner, string name, List<KeyValuePair<string, object>> values)
        {
            var bindable = BindableProperty.Find(owner, name);
            var property = owner.IsInstanceOfType(instance) ? instance.GetType().GetProperty(name) : null;
            var propertyType = bindable?.ReturnType ?? property?.PropertyType;
            if (propertyType == null)
                throw Error(context, node, $"No property '{name}' on {owner.Name}");
            object current = bindable != null && instance is BindableObject b ? b.GetValue(bindable) : property?.GetValue(instance);
            if (typeof(ResourceDictionary).IsAssignableFrom(propertyType))
            {
                var dictionary = (ResourceDictionary)current ?? new ResourceDictionary();
                foreach (var pair in values)
                    AddResource(dictionary, pair.Value, pair.Key);
                Set(instance, bindable, property, dictionary);
                return;
            }
            if (values.Count == 1 && (values[0].Value == null || propertyType.IsInstanceOfType(values[0].Value) || !(current is IList) || values[0].Value is IValueProvider))
            {
                Set(instance, bindable, property, values[0].Value);
                return;
            }
            if (current is IList list)
            {
                foreach (var pair in values)
                    list.Add(pair.Value);
                return;
            }
            throw Error(context, node, $"Cannot assign to '{name}' on {owner.Name}");
        }

        static void Set(object instance, BindableProperty bindable, PropertyInfo property, object value)
        {
            if (bindable != null && instance is BindableObject target)
            {
                if (value is BindingBase binding && !typeof(BindingBase).IsAssignableFrom(bindable.ReturnType))
                    target.SetBinding(bindable, binding);
                else
                    target.SetValue(bindable, value);
                return;
            }
            if (property.CanWrite)
                property.SetValue(instance, XamlConvert.To(value, property.PropertyType));
        }

        static void SetMember(Context context, XElement element, object instance, string name, string text, XObject node)
        {
            var type = instance.GetType();
            if (instance is Setter setter && name == "Property")
            {
                setter.Property = FindSetterProperty(context, element, text) ?? throw Error(context, node, $"No bindable property '{text}'");
                return;
            }
            var value = text.StartsWith("{") ? Markup(context, element, text) : text;
            var dot = name.IndexOf('.');
            if (dot > 0)
            {
                var owner = ResolveType(context, node, element.GetDefaultNamespace(), name.Substring(0, dot));
                var attached = BindableProperty.Find(owner, name.Substring(dot + 1)) ?? throw Error(context, node, $"No attached property '{name}'");
                Set(instance, attached, null, value);
                return;
            }
            var evt = type.GetEvent(name);
            if (evt != null)
            {
                var method = context.Root.GetType().GetMethod(text, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    ?? throw Error(context, node, $"No method '{text}' on {context.Root.GetType().Name} for event {name}");
                evt.AddEventHandler(instance, Delegate.CreateDelegate(evt.EventHandlerType, context.Root, method));
                return;
            }
            var bindable = BindableProperty.Find(type, name);
            var property = type.GetProperty(name);
            if (bindable == null && property == null)
                throw Error(context, node, $"No property, bindable property, or event found for '{name}' on {type.Name}");
            var propertyType = bindable?.ReturnType ?? property.PropertyType;
            if (value is string s && propertyType == typeof(Type))
                value = ResolveTypeName(context, element, s);
            Set(instance, bindable, property, value);
        }

        // "BackgroundColor" on the enclosing Style's or trigger's TargetType, or "Shell.BackgroundColor" / "Label.TextColor".
        static BindableProperty FindSetterProperty(Context context, XElement element, string text)
        {
            var dot = text.IndexOf('.');
            if (dot > 0)
                return BindableProperty.Find(ResolveTypeName(context, element, text.Substring(0, dot)), text.Substring(dot + 1));
            foreach (var ancestor in context.Ancestors)
            {
                var target = (ancestor as Style)?.TargetType ?? (ancestor as TriggerBase)?.TargetType;
                if (target != null)
                    return BindableProperty.Find(target, text);
            }
            return null;
        }

        static object FindResource(Context context, XObject node, string key)
        {
            foreach (var ancestor in context.Ancestors)
            {
                var dictionary = ancestor as ResourceDictionary ?? (ancestor as VisualElement)?.Resources ?? (ancestor as Application)?.Resources;
                if (dictionary != null && dictionary.TryGetValue(key, out var found))
                    return found;
            }
            object value = null;
            if (Application.Current?.Resources?.TryGetValue(key, out value) == true)
                return value;
            throw Error(context, node, $"StaticResource not found for key {key}");
        }

        static object Markup(Context context, XElement element, string text)
        {
            var (name, args) = ParseMarkup(text);
            object Arg(string key, bool positional = true)
            {
                var found = args.FirstOrDefault(a => a.Key == key).Value ?? (positional ? args.FirstOrDefault(a => a.Key == null).Value : null);
                if (found != null && found.StartsWith(Quoted, StringComparison.Ordinal))
                    return found.Substring(1);
                return found != null && found.StartsWith("{") ? Markup(context, element, found) : found;
            }
            switch (name)
            {
                // Only Path, Mode, StringFormat and Source are read, so other Binding arguments
                // that Forms honours, such as Converter or FallbackValue, are dropped here without
                // an error.
                case "Binding":
                    return new Binding((string)Arg("Path") ?? ".")
                    {
                        Mode = Arg("Mode", false) is string mode ? (BindingMode)Enum.Parse(typeof(BindingMode), mode) : BindingMode.Default,
                        StringFormat = (string)Arg("StringFormat", false),
                        Source = Arg("Source", false)
                    };
                case "StaticResource":
                    return FindResource(context, element, (string)Arg("Key"));
                case "x:Reference":
                    return new XamlReference(context.Scope, (string)Arg("Name"));
                case "x:Type":
                    return ResolveTypeName(context, element, (string)Arg("TypeName"));
                case "DataTemplate":
                    return new DataTemplate(ResolveTypeName(context, element, (string)Arg("TypeName")));
                // The Phone value is taken on every device, with Default as the fallback, while
                // Forms chooses by the idiom of the device it runs on.
                case "OnIdiom":
                    return Arg("Phone", false) ?? Arg("Default", false);
                // Any other extension, such as DynamicResource, x:Static, x:Null, OnPlatform or
                // TemplateBinding, throws here, though Forms supports these.
                default:
                    throw Error(context, element, $"Unknown markup extension {name}");
            }
        }

        static (string, List<KeyValuePair<string, string>>) ParseMarkup(string text)
        {
            var body = text.Trim().Substring(1, text.Trim().Length - 2).Trim();
            var space = body.IndexOf(' ');
            var name = space < 0 ? body : body.Substring(0, space);
            var rest = space < 0 ? "" : body.Substring(space + 1);
            var args = new List<KeyValuePair<string, string>>();
            var depth = 0;
            var quoted = false;
            var start = 0;
            for (var i = 0; i <= rest.Length; i++)
            {
                var c = i < rest.Length ? rest[i] : ',';
                if (c == '\'' && depth == 0)
                    quoted = !quoted;
                else if (!quoted && c == '{')
                    depth++;
                else if (!quoted && c == '}')
                    depth--;
                else if (!quoted && depth == 0 && c == ',')
                {
                    var part = rest.Substring(start, i - start).Trim();
                    start = i + 1;
                    if (part.Length == 0)
                        continue;
                    var eq = part.IndexOf('=');
                    var brace = part.IndexOf('{');
                    if (eq > 0 && (brace < 0 || eq < brace) && !part.StartsWith("'"))
                        args.Add(new KeyValuePair<string, string>(part.Substring(0, eq).Trim(), Unquote(part.Substring(eq + 1).Trim())));
                    else
                        args.Add(new KeyValuePair<string, string>(null, Unquote(part)));
                }
            }
            return (name, args);
        }

        const string Quoted = "\u0001";

        // A quoted value is taken as it stands, braces and all.
        static string Unquote(string text) => text.Length > 1 && text.StartsWith("'") && text.EndsWith("'") ? Quoted + text.Substring(1, text.Length - 2) : text;
    }

    // Conversions from XAML text and between bound values, as Forms' type converters do.
    static class XamlConvert
    {
        public static object To(object value, Type type)
        {
            if (value is IValueProvider provider)
                value = provider.ProvideValue();
            var underlying = Nullable.GetUnderlyingType(type);
            if (value == null)
                return type.IsValueType && underlying == null ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(value))
                return value;
            type = underlying ?? type;
            if (value is string s)
                return FromString(s, type);
            if (type == typeof(string))
                return value.ToString();
            var implicitOp = Implicit(type, value.GetType());
            if (implicitOp != null)
                return implicitOp.Invoke(null, new[] { value });
            if (value is IConvertible && (type.IsPrimitive || type == typeof(decimal)))
                return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            return value;
        }

        static MethodInfo Implicit(Type type, Type from)
        {
            return type.GetMethods(BindingFlags.Public | BindingFlags.Static)
                .FirstOrDefault(m => m.Name == "op_Implicit" && m.ReturnType == type && m.GetParameters()[0].ParameterType.IsAssignableFrom(from));
        }

        static double[] Numbers(string text) => text.Split(',').Select(p => double.Parse(p, CultureInfo.InvariantCulture)).ToArray();

        public static object FromString(string text, Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type == typeof(string) || type == typeof(object))
                return text;
            if (type == typeof(Color))
                return text.StartsWith("#") ? Color.FromHex(text)
                    : typeof(Color).GetField(text, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase)?.GetValue(null) ?? throw new FormatException("Unknown colour " + text);
            if (type == typeof(Thickness))
            {
                var n = Numbers(text);
                return n.Length == 1 ? new Thickness(n[0]) : n.Length == 2 ? new Thickness(n[0], n[1]) : new Thickness(n[0], n[1], n[2], n[3]);
            }
            if (type == typeof(LayoutOptions))
                return typeof(LayoutOptions).GetField(text).GetValue(null);
            if (type == typeof(GridLength))
                return GridLength.Parse(text);
            if (type == typeof(RowDefinitionCollection))
            {
                var rows = new RowDefinitionCollection();
                rows.AddRange(text.Split(',').Select(p => new RowDefinition { Height = GridLength.Parse(p) }));
                return rows;
            }
            if (type == typeof(ColumnDefinitionCollection))
            {
                var columns = new ColumnDefinitionCollection();
                columns.AddRange(text.Split(',').Select(p => new ColumnDefinition { Width = GridLength.Parse(p) }));
                return columns;
            }
            if (type == typeof(FlexBasis))
                return FlexBasis.Parse(text);
            if (type == typeof(Size))
            {
                var n = Numbers(text);
                return new Size(n[0], n[1]);
            }
            if (type == typeof(double) && char.IsLetter(text[0]) && Enum.TryParse<NamedSize>(text, out var named))
                return NamedSizes[named];
            if (type.IsEnum)
                return Enum.Parse(type, text, true);
            if (type.IsPrimitive || type == typeof(decimal))
                return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            if (type == typeof(DateTime))
                return DateTime.Parse(text, CultureInfo.InvariantCulture);
            if (type == typeof(TimeSpan))
                return TimeSpan.Parse(text, CultureInfo.InvariantCulture);
            if (type == typeof(IList<string>))
                return text.Split(',').Select(p => p.Trim()).ToList();
            var fromString = Implicit(type, typeof(string));
            if (fromString != null)
                return fromString.Invoke(null, new object[] { text });
            var fromDouble = Implicit(type, typeof(double));
            if (fromDouble != null)
                return fromDouble.Invoke(null, new object[] { double.Parse(text, CultureInfo.InvariantCulture) });
            throw new FormatException($"Cannot convert '{text}' to {type.Name}");
        }

        /// <summary>
        /// These fixed sizes replace Device.GetNamedSize, which in Forms asks the platform and can
        /// differ by device and by element type.
        /// </summary>
        static readonly Dictionary<NamedSize, double> NamedSizes = new Dictionary<NamedSize, double>
        {
            { NamedSize.Default, 14 }, { NamedSize.Micro, 10 }, { NamedSize.Small, 12 }, { NamedSize.Medium, 16 }, { NamedSize.Large, 20 },
            { NamedSize.Body, 14 }, { NamedSize.Header, 19 }, { NamedSize.Title, 24 }, { NamedSize.Subtitle, 16 }, { NamedSize.Caption, 12 }
        };
    }
}
