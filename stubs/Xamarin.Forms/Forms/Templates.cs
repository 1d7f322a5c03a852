// Stand-in for Xamarin.Forms.Core: resources, styles, triggers, visual states and templates.
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms.Xaml;

namespace Xamarin.Forms
{
    public class ResourceDictionary : Dictionary<string, object>
    {
        /// <summary>
        /// Lookups here search only this dictionary's own entries, while Forms' ResourceDictionary
        /// also searches its merged dictionaries once its own keys miss.
        /// </summary>
        public new bool TryGetValue(string key, out object value) => base.TryGetValue(key, out value);
    }

    [ContentProperty("Value")]
    public sealed class Setter
    {
        public BindableProperty Property { get; set; }
        public object Value { get; set; }
        public string TargetName { get; set; }

        internal BindableObject Target(BindableObject element)
        {
            return TargetName == null ? element : (element as Element)?.FindByName(TargetName) as BindableObject;
        }
    }

    [ContentProperty("Setters")]
    public sealed class Style
    {
        public Type TargetType { get; set; }
        public Style BasedOn { get; set; }
        public string Class { get; set; }
        public bool ApplyToDerivedTypes { get; set; }
        public IList<Setter> Setters { get; } = new List<Setter>();

        IEnumerable<Setter> All() => (BasedOn?.All() ?? Enumerable.Empty<Setter>()).Concat(Setters);

        /// <summary>
        /// Only setters are applied here, whereas a Forms Style also attaches its Triggers and
        /// Behaviors.
        /// </summary>
        internal void Apply(BindableObject element)
        {
            foreach (var s in All())
                s.Target(element)?.SetStyleValue(s.Property, s.Value, true);
        }

        internal void Unapply(BindableObject element)
        {
            foreach (var s in All())
                s.Target(element)?.SetStyleValue(s.Property, null, false);
        }
    }

    public abstract class TriggerBase : BindableObject
    {
        public Type TargetType { get; set; }
        public IList<Setter> Setters { get; } = new List<Setter>();

        internal abstract void Attach(VisualElement element);
    }

    // Applies its setters while its binding equals Value, and takes them back when not.
    [ContentProperty("Setters")]
    public sealed class DataTrigger : TriggerBase
    {
        public DataTrigger()
        {
        }

        public DataTrigger(Type targetType)
        {
            TargetType = targetType;
        }

        public BindingBase Binding { get; set; }
        public object Value { get; set; }

        internal override void Attach(VisualElement element)
        {
            var expression = new BindingExpression((Binding)Binding, element, BindingMode.OneWay, value =>
            {
                var active = Equals(value?.ToString(), Value?.ToString());
                foreach (var s in Setters)
                    element.SetTriggerValue(s.Property, this, s.Value, active);
            }, "DataTrigger of " + element.GetType().Name, typeof(object));
            element.BindingContextChanged += (s, e) => expression.Apply();
            Dispatcher.Post(expression.Apply);
        }
    }

    public static class VisualStateManager
    {
        public static readonly BindableProperty VisualStateGroupsProperty = BindableProperty.CreateAttached("VisualStateGroups", typeof(VisualStateGroupList), typeof(VisualStateManager),
            propertyChanged: (b, o, n) => GoToState((VisualElement)b, "Normal"));

        public static bool GoToState(VisualElement element, string name)
        {
            var groups = element.GetValue(VisualStateGroupsProperty) as VisualStateGroupList;
            var state = groups?.SelectMany(g => g.States).FirstOrDefault(s => s.Name == name);
            if (state == null)
                return false;
            // Setters of every state in every group are cleared before the named state's setters
            // go on, whereas Forms changes only the group that holds that state.
            foreach (var other in groups.SelectMany(g => g.States).SelectMany(s => s.Setters))
                other.Target(element)?.SetStyleValue(other.Property, null, false);
            foreach (var s in state.Setters)
                s.Target(element)?.SetStyleValue(s.Property, s.Value, true);
            return true;
        }
    }

    public class VisualStateGroupList : List<VisualStateGroup>
    {
    }

    [ContentProperty("States")]
    public sealed class VisualStateGroup
    {
        public string Name { get; set; }
        public IList<VisualState> States { get; } = new List<VisualState>();
    }

    [ContentProperty("Setters")]
    public sealed class VisualState
    {
        public string Name { get; set; }
        public IList<Setter> Setters { get; } = new List<Setter>();
    }

    public class ElementTemplate
    {
        internal Func<object> LoadTemplate;

        /// <summary>
        /// With no loader set, this returns null, while Forms throws InvalidOperationException.
        /// </summary>
        public object CreateContent() => LoadTemplate?.Invoke();
    }

    public class DataTemplate : ElementTemplate
    {
        public DataTemplate()
        {
        }

        public DataTemplate(Type type)
        {
            LoadTemplate = () => Activator.CreateInstance(type);
        }
    }

    public class ControlTemplate : ElementTemplate
    {
    }
}
