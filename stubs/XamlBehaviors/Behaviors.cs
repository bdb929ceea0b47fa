// Stand-in for the Microsoft.Xaml.Behaviors package (not served here): only what DravoVel.WinUI uses.
// Behavior<T> attached through Interaction.Behaviors, and EventTrigger + InvokeCommandAction through
// Interaction.Triggers. Both are Freezables held in a FreezableCollection set on the element, so
// their bindings see the element's DataContext and names.
using System;
using System.Collections.Specialized;
using System.Reflection;
using System.Windows;
using System.Windows.Input;

namespace Microsoft.Xaml.Behaviors
{
    public abstract class AttachedObject : Freezable
    {
        public DependencyObject AssociatedObject { get; private set; }

        internal void Attach(DependencyObject obj)
        {
            AssociatedObject = obj;
            OnAttached();
        }

        internal void Detach()
        {
            OnDetaching();
            AssociatedObject = null;
        }

        protected virtual void OnAttached() { }
        protected virtual void OnDetaching() { }
        protected override Freezable CreateInstanceCore() => (Freezable)Activator.CreateInstance(GetType());
    }

    public abstract class Behavior : AttachedObject { }

    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        public new T AssociatedObject => (T)base.AssociatedObject;
    }

    public abstract class TriggerAction : AttachedObject
    {
        protected internal abstract void Invoke(object parameter);
    }

    public class TriggerActionCollection : FreezableCollection<TriggerAction> { }

    public abstract class TriggerBase : AttachedObject
    {
        private static readonly DependencyProperty ActionsProperty =
            DependencyProperty.Register("Actions", typeof(TriggerActionCollection), typeof(TriggerBase));

        protected TriggerBase()
        {
            SetValue(ActionsProperty, new TriggerActionCollection());
        }

        public TriggerActionCollection Actions => (TriggerActionCollection)GetValue(ActionsProperty);

        protected void InvokeActions(object parameter)
        {
            foreach (var action in Actions) action.Invoke(parameter);
        }
    }

    /// <summary>
    /// Runs its actions when the associated element raises the event EventName. The handler is bound
    /// to the event's own delegate type (RoutedEventHandler, MouseEventHandler, ...): every such
    /// delegate takes (object, some EventArgs), which OnEvent accepts.
    /// </summary>
    [System.Windows.Markup.ContentProperty(nameof(Actions))]
    public class EventTrigger : TriggerBase
    {
        /// <summary>
        /// There is no default here, so OnAttached fails when EventName is unset, unlike the
        /// package's EventTrigger, which defaults to Loaded.
        /// </summary>
        public string EventName { get; set; }

        protected override void OnAttached()
        {
            var evt = AssociatedObject.GetType().GetEvent(EventName) ?? throw new ArgumentException("No event " + EventName);
            var onEvent = typeof(EventTrigger).GetMethod(nameof(OnEvent), BindingFlags.NonPublic | BindingFlags.Instance);
            evt.AddEventHandler(AssociatedObject, Delegate.CreateDelegate(evt.EventHandlerType, this, onEvent));
        }

        private void OnEvent(object sender, EventArgs e) => InvokeActions(e);
    }

    public class InvokeCommandAction : TriggerAction
    {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register(nameof(Command), typeof(ICommand), typeof(InvokeCommandAction));
        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.Register(nameof(CommandParameter), typeof(object), typeof(InvokeCommandAction));

        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }

        /// <summary>
        /// The event args passed in are ignored and CommandParameter is always sent, unlike the
        /// package's action, which can pass the event args to the command through
        /// PassEventArgsToCommand, a property this stub lacks.
        /// </summary>
        protected internal override void Invoke(object parameter)
        {
            if (Command != null && Command.CanExecute(CommandParameter)) Command.Execute(CommandParameter);
        }
    }

    /// <summary>Attaches each item to the element that owns the collection when it is added.</summary>
    public class AttachedCollection<T> : FreezableCollection<T> where T : AttachedObject
    {
        internal DependencyObject Owner;

        public AttachedCollection()
        {
            ((INotifyCollectionChanged)this).CollectionChanged += (s, e) =>
            {
                if (e.OldItems != null) foreach (T item in e.OldItems) item.Detach();
                if (e.NewItems != null && Owner != null) foreach (T item in e.NewItems) item.Attach(Owner);
            };
        }
    }

    public class BehaviorCollection : AttachedCollection<Behavior> { }

    public class TriggerCollection : AttachedCollection<TriggerBase> { }

    public static class Interaction
    {
        private static readonly DependencyProperty BehaviorsProperty =
            DependencyProperty.RegisterAttached("ShadowBehaviors", typeof(BehaviorCollection), typeof(Interaction));
        private static readonly DependencyProperty TriggersProperty =
            DependencyProperty.RegisterAttached("ShadowTriggers", typeof(TriggerCollection), typeof(Interaction));

        public static BehaviorCollection GetBehaviors(DependencyObject obj) => Get<BehaviorCollection, Behavior>(obj, BehaviorsProperty);

        public static TriggerCollection GetTriggers(DependencyObject obj) => Get<TriggerCollection, TriggerBase>(obj, TriggersProperty);

        private static C Get<C, T>(DependencyObject obj, DependencyProperty property) where C : AttachedCollection<T>, new() where T : AttachedObject
        {
            if (obj.GetValue(property) is C collection) return collection;
            collection = new C { Owner = obj };
            obj.SetValue(property, collection);
            return collection;
        }
    }
}
