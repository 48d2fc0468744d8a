// Stands in for System.Windows.Interactivity (Blend SDK): behaviours that attach to an element
// through Interaction.Behaviors and are detached when removed from it.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media.Animation;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/expression/2010/interactivity", "System.Windows.Interactivity")]

namespace System.Windows.Interactivity
{
    public interface IAttachedObject
    {
        DependencyObject AssociatedObject { get; }

        void Attach(DependencyObject dependencyObject);

        void Detach();
    }

    /// <summary>
    /// A Freezable, so that inside an element's Behaviors it takes that element's DataContext for
    /// its bindings.
    /// </summary>
    public abstract class Behavior : Animatable, IAttachedObject
    {
        private readonly Type associatedType;
        private DependencyObject associatedObject;

        internal Behavior(Type associatedType)
        {
            this.associatedType = associatedType;
        }

        protected Type AssociatedType
        {
            get { return this.associatedType; }
        }

        protected DependencyObject AssociatedObject
        {
            get
            {
                this.ReadPreamble();
                return this.associatedObject;
            }
        }

        DependencyObject IAttachedObject.AssociatedObject
        {
            get { return this.AssociatedObject; }
        }

        public void Attach(DependencyObject dependencyObject)
        {
            if (dependencyObject == this.associatedObject)
            {
                return;
            }

            if (this.associatedObject != null)
            {
                throw new InvalidOperationException("The behavior is already attached to another element.");
            }

            if (dependencyObject != null && !this.associatedType.IsInstanceOfType(dependencyObject))
            {
                throw new InvalidOperationException(string.Format("{0} can only be attached to {1}.", this.GetType().Name, this.associatedType.Name));
            }

            this.WritePreamble();
            this.associatedObject = dependencyObject;
            this.WritePostscript();
            this.OnAttached();
        }

        public void Detach()
        {
            if (this.associatedObject == null)
            {
                return;
            }

            this.OnDetaching();
            this.WritePreamble();
            this.associatedObject = null;
            this.WritePostscript();
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(this.GetType());
        }
    }

    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        protected Behavior()
            : base(typeof(T))
        {
        }

        protected new T AssociatedObject
        {
            get { return (T)base.AssociatedObject; }
        }
    }

    /// <summary>
    /// Attaches each behaviour added to it to the collection's element, and detaches each one removed.
    /// </summary>
    public sealed class BehaviorCollection : FreezableCollection<Behavior>, IAttachedObject
    {
        private DependencyObject associatedObject;
        private List<Behavior> attached = new List<Behavior>();

        internal BehaviorCollection()
        {
            ((INotifyCollectionChanged)this).CollectionChanged += this.OnCollectionChanged;
        }

        public DependencyObject AssociatedObject
        {
            get { return this.associatedObject; }
        }

        public void Attach(DependencyObject dependencyObject)
        {
            if (dependencyObject == this.associatedObject)
            {
                return;
            }

            if (this.associatedObject != null)
            {
                throw new InvalidOperationException("The behaviors are already attached to another element.");
            }

            this.associatedObject = dependencyObject;
            this.Sync();
        }

        public void Detach()
        {
            foreach (var behavior in this.attached)
            {
                behavior.Detach();
            }

            this.attached.Clear();
            this.associatedObject = null;
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (this.associatedObject != null)
            {
                this.Sync();
            }
        }

        private void Sync()
        {
            var current = this.ToList();
            // A behaviour added twice raises no error here: the set differences attach it once,
            // and it stays attached until its last copy is removed. The library's collection
            // throws when the same instance is added twice.
            foreach (var behavior in this.attached.Except(current))
            {
                behavior.Detach();
            }

            foreach (var behavior in current.Except(this.attached))
            {
                behavior.Attach(this.associatedObject);
            }

            this.attached = current;
        }

        protected override Freezable CreateInstanceCore()
        {
            return new BehaviorCollection();
        }
    }

    /// <summary>
    /// Only Behaviors is offered here; the library's Interaction also has an attached Triggers
    /// collection.
    /// </summary>
    public static class Interaction
    {
        private static readonly DependencyProperty BehaviorsProperty = DependencyProperty.RegisterAttached(
            "ShadowBehaviors", typeof(BehaviorCollection), typeof(Interaction), new FrameworkPropertyMetadata(null, OnBehaviorsChanged));

        /// <summary>
        /// Creates the element's collection on first use; XAML adds to it through this getter.
        /// </summary>
        public static BehaviorCollection GetBehaviors(DependencyObject obj)
        {
            var behaviors = (BehaviorCollection)obj.GetValue(BehaviorsProperty);
            if (behaviors == null)
            {
                behaviors = new BehaviorCollection();
                obj.SetValue(BehaviorsProperty, behaviors);
            }

            return behaviors;
        }

        private static void OnBehaviorsChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var oldBehaviors = (BehaviorCollection)e.OldValue;
            var newBehaviors = (BehaviorCollection)e.NewValue;
            if (oldBehaviors != null)
            {
                oldBehaviors.Detach();
            }

            if (newBehaviors != null)
            {
                newBehaviors.Attach(obj);
            }
        }
    }
}
