// Stand-in for Xamarin.Forms.Core: bindable properties, bindings and commands, headless.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using Xamarin.Forms.Xaml;

namespace Xamarin.Forms
{
    public enum BindingMode
    {
        Default,
        TwoWay,
        OneWay,
        OneWayToSource,
        OneTime
    }

    public delegate void BindingPropertyChangedDelegate(BindableObject bindable, object oldValue, object newValue);

    public sealed class BindableProperty
    {
        public string PropertyName { get; private set; }
        public Type ReturnType { get; private set; }
        public Type DeclaringType { get; private set; }
        public object DefaultValue { get; private set; }
        public BindingMode DefaultBindingMode { get; private set; }
        internal BindingPropertyChangedDelegate Changed;

        /// <summary>
        /// There are no validateValue, propertyChanging, coerceValue or defaultValueCreator
        /// parameters, so values are never validated or coerced as Forms can do.
        /// </summary>
        public static BindableProperty Create(string propertyName, Type returnType, Type declaringType, object defaultValue = null,
            BindingMode defaultBindingMode = BindingMode.OneWay, BindingPropertyChangedDelegate propertyChanged = null)
        {
            if (defaultValue == null && returnType.IsValueType && Nullable.GetUnderlyingType(returnType) == null)
                defaultValue = Activator.CreateInstance(returnType);
            return new BindableProperty
            {
                PropertyName = propertyName,
                ReturnType = returnType,
                DeclaringType = declaringType,
                DefaultValue = defaultValue,
                DefaultBindingMode = defaultBindingMode,
                Changed = propertyChanged
            };
        }

        public static BindableProperty CreateAttached(string propertyName, Type returnType, Type declaringType, object defaultValue = null,
            BindingMode defaultBindingMode = BindingMode.OneWay, BindingPropertyChangedDelegate propertyChanged = null)
        {
            return Create(propertyName, returnType, declaringType, defaultValue, defaultBindingMode, propertyChanged);
        }

        internal static BindableProperty Find(Type type, string name)
        {
            return type.GetField(name + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy)?.GetValue(null) as BindableProperty;
        }
    }

    // Precedence as in Forms: trigger > local (code, XAML, binding) > style > default.
    class ValueSlot
    {
        public bool HasLocal, HasStyle;
        public object Local, Style;
        public List<KeyValuePair<object, object>> Triggers = new List<KeyValuePair<object, object>>();
    }

    public abstract class BindableObject : INotifyPropertyChanged
    {
        readonly Dictionary<BindableProperty, ValueSlot> slots = new Dictionary<BindableProperty, ValueSlot>();
        readonly Dictionary<BindableProperty, BindingExpression> bindings = new Dictionary<BindableProperty, BindingExpression>();
        object bindingContext;
        internal bool HasOwnContext;

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler BindingContextChanged;

        public object BindingContext
        {
            get { return bindingContext; }
            set
            {
                HasOwnContext = value != null;
                SetInheritedContext(value, true);
            }
        }

        internal void SetInheritedContext(object value, bool own = false)
        {
            if (!own && HasOwnContext)
                return;
            if (ReferenceEquals(bindingContext, value))
                return;
            bindingContext = value;
            foreach (var b in bindings.Values.ToList())
                b.Apply();
            OnBindingContextChanged();
            BindingContextChanged?.Invoke(this, EventArgs.Empty);
            OnPropertyChanged(nameof(BindingContext));
        }

        protected virtual void OnBindingContextChanged()
        {
        }

        public object GetValue(BindableProperty property)
        {
            if (!slots.TryGetValue(property, out var slot))
                return property.DefaultValue;
            if (slot.Triggers.Count > 0)
                return slot.Triggers[slot.Triggers.Count - 1].Value;
            if (slot.HasLocal)
                return slot.Local;
            return slot.HasStyle ? slot.Style : property.DefaultValue;
        }

        public void SetValue(BindableProperty property, object value)
        {
            if (bindings.TryGetValue(property, out var b) && (b.Mode == BindingMode.OneWay || b.Mode == BindingMode.OneTime))
                RemoveBinding(property);
            SetLocal(property, value, false);
        }

        internal void SetLocal(BindableProperty property, object value, bool fromBinding)
        {
            Change(property, s => { s.HasLocal = true; s.Local = XamlConvert.To(value, property.ReturnType); });
            if (!fromBinding && bindings.TryGetValue(property, out var b))
                b.WriteBack(GetValue(property));
        }

        internal void SetStyleValue(BindableProperty property, object value, bool set)
        {
            Change(property, s => { s.HasStyle = set; s.Style = set ? XamlConvert.To(value, property.ReturnType) : null; });
        }

        internal void SetTriggerValue(BindableProperty property, object owner, object value, bool set)
        {
            Change(property, s =>
            {
                s.Triggers.RemoveAll(t => t.Key == owner);
                if (set)
                    s.Triggers.Add(new KeyValuePair<object, object>(owner, XamlConvert.To(value, property.ReturnType)));
            });
        }

        public void ClearValue(BindableProperty property)
        {
            Change(property, s => { s.HasLocal = false; s.Local = null; });
        }

        void Change(BindableProperty property, Action<ValueSlot> change)
        {
            var old = GetValue(property);
            if (!slots.TryGetValue(property, out var slot))
                slots[property] = slot = new ValueSlot();
            change(slot);
            var now = GetValue(property);
            if (Equals(old, now))
                return;
            property.Changed?.Invoke(this, old, now);
            // Only PropertyChanged is raised; there is no PropertyChanging event as on the Forms
            // BindableObject.
            OnPropertyChanged(property.PropertyName);
        }

        public void SetBinding(BindableProperty targetProperty, BindingBase binding)
        {
            RemoveBinding(targetProperty);
            var mode = binding.Mode == BindingMode.Default ? targetProperty.DefaultBindingMode : binding.Mode;
            // The cast throws InvalidCastException for any BindingBase other than Binding, such as
            // MultiBinding or TemplateBinding, which Forms accepts.
            var expression = new BindingExpression((Binding)binding, this, mode, v => SetLocal(targetProperty, v, true),
                targetProperty.PropertyName + " of " + GetType().Name, targetProperty.ReturnType);
            bindings[targetProperty] = expression;
            expression.Apply();
        }

        public void RemoveBinding(BindableProperty property)
        {
            if (bindings.TryGetValue(property, out var b))
            {
                b.Detach();
                bindings.Remove(property);
            }
        }

        protected virtual void OnPropertyChanged(string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public static class BindableObjectExtensions
    {
        public static void SetBinding(this BindableObject self, BindableProperty targetProperty, string path)
        {
            self.SetBinding(targetProperty, new Binding(path));
        }
    }

    public abstract class BindingBase
    {
        public BindingMode Mode { get; set; }
        /// <summary>
        /// Unlike Forms there is no FallbackValue or TargetNullValue here, so nothing stands in for
        /// a missing or null source value.
        /// </summary>
        public string StringFormat { get; set; }
    }

    public sealed class Binding : BindingBase
    {
        public Binding()
        {
        }

        public Binding(string path, BindingMode mode = BindingMode.Default, object converter = null, object converterParameter = null,
            string stringFormat = null, object source = null)
        {
            // converter and converterParameter are dropped, so no IValueConverter ever runs on a
            // value, unlike Forms.
            Path = path;
            Mode = mode;
            StringFormat = stringFormat;
            Source = source;
        }

        public string Path { get; set; } = ".";
        public object Source { get; set; }
    }

    // A live binding: follows each step of the path through INotifyPropertyChanged and sets the target.
    class BindingExpression
    {
        static readonly HashSet<string> reported = new HashSet<string>();
        readonly Binding binding;
        readonly BindableObject target;
        readonly Action<object> setTarget;
        readonly string targetName;
        readonly Type targetType;
        readonly List<KeyValuePair<INotifyPropertyChanged, PropertyChangedEventHandler>> subscriptions = new List<KeyValuePair<INotifyPropertyChanged, PropertyChangedEventHandler>>();
        object lastOwner;
        string lastStep;
        bool updating;
        public BindingMode Mode;

        public BindingExpression(Binding binding, BindableObject target, BindingMode mode, Action<object> setTarget, string targetName, Type targetType)
        {
            this.binding = binding;
            this.target = target;
            this.setTarget = setTarget;
            this.targetName = targetName;
            this.targetType = targetType;
            Mode = mode;
        }

        public void Detach()
        {
            foreach (var s in subscriptions)
                s.Key.PropertyChanged -= s.Value;
            subscriptions.Clear();
        }

        public void Apply()
        {
            Detach();
            var source = binding.Source is XamlReference r ? r.Resolve() : binding.Source ?? target.BindingContext;
            if (source == null)
                return;
            var steps = Steps(binding.Path);
            object current = source;
            lastOwner = null;
            for (var i = 0; i < steps.Count; i++)
            {
                if (current == null)
                    return;
                if (current is INotifyPropertyChanged npc && Mode != BindingMode.OneTime)
                {
                    var step = steps[i];
                    PropertyChangedEventHandler handler = (s, e) =>
                    {
                        if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == step || step.StartsWith(e.PropertyName + "["))
                            Dispatcher.Run(Apply);
                    };
                    npc.PropertyChanged += handler;
                    subscriptions.Add(new KeyValuePair<INotifyPropertyChanged, PropertyChangedEventHandler>(npc, handler));
                }
                lastOwner = current;
                lastStep = steps[i];
                if (!TryStep(current, steps[i], out current))
                {
                    if (reported.Add(lastOwner.GetType().FullName + binding.Path + targetName))
                        Console.Error.WriteLine($"Binding: '{steps[i]}' property not found on '{lastOwner.GetType().FullName}', target property: '{targetName}'");
                    return;
                }
            }
            if (Mode == BindingMode.OneWayToSource || (current == null && targetType.IsValueType && Nullable.GetUnderlyingType(targetType) == null))
                return;
            var value = current;
            if (binding.StringFormat != null && (targetType == typeof(string) || targetType == typeof(object)))
                value = string.Format(binding.StringFormat, value);
            updating = true;
            try
            {
                setTarget(value);
            }
            finally
            {
                updating = false;
            }
        }

        public void WriteBack(object value)
        {
            if (updating || (Mode != BindingMode.TwoWay && Mode != BindingMode.OneWayToSource) || lastOwner == null || lastStep.Contains("["))
                return;
            var property = lastOwner.GetType().GetProperty(lastStep);
            if (property == null || !property.CanWrite)
                return;
            property.SetValue(lastOwner, XamlConvert.To(value, property.PropertyType));
        }

        static List<string> Steps(string path)
        {
            var steps = new List<string>();
            foreach (var part in (path ?? ".").Trim().Split('.'))
            {
                if (part.Length == 0)
                    continue;
                var bracket = part.IndexOf('[');
                if (bracket > 0)
                {
                    steps.Add(part.Substring(0, bracket));
                    steps.Add(part.Substring(bracket));
                }
                else
                {
                    steps.Add(part);
                }
            }
            return steps;
        }

        internal static bool TryStep(object owner, string step, out object value)
        {
            value = null;
            if (step.StartsWith("["))
            {
                var index = step.Trim('[', ']');
                if (owner is IList list && int.TryParse(index, out var i))
                {
                    value = i < list.Count ? list[i] : null;
                    return true;
                }
                if (owner is IDictionary dictionary)
                {
                    value = dictionary.Contains(index) ? dictionary[index] : null;
                    return true;
                }
                return false;
            }
            var property = owner.GetType().GetProperty(step, BindingFlags.Public | BindingFlags.Instance);
            if (property == null)
            {
                var all = owner.GetType().GetProperties().Where(p => p.Name == step).ToList();
                if (all.Count == 0)
                    return false;
                property = all[0];
            }
            value = property.GetValue(owner);
            return true;
        }

        // One-shot evaluation of a binding against an object (Picker.ItemDisplayBinding, DataGrid cells).
        internal static object Evaluate(BindingBase binding, object source)
        {
            object current = source;
            foreach (var step in Steps(((Binding)binding).Path))
            {
                if (current == null || !TryStep(current, step, out current))
                    return null;
            }
            return binding.StringFormat != null ? string.Format(binding.StringFormat, current) : current;
        }
    }

    public class Command : ICommand
    {
        readonly Action<object> execute;

        public Command(Action execute)
        {
            this.execute = o => execute();
        }

        public Command(Action<object> execute)
        {
            this.execute = execute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            // Always true, and CanExecuteChanged is never raised; the Forms Command also takes a
            // canExecute delegate and has ChangeCanExecute for this.
            return true;
        }

        public void Execute(object parameter)
        {
            execute(parameter);
        }
    }
}
