/*
 * Keeps dependent values in sync on an object that raises PropertyChanged. For each source
 * property, callers register either a plain action or a function whose result is written to a
 * target property by reflection. The hub holds the source only through a WeakReference and
 * subscribes through PropertyChangedEventManager, with one weak listener per source property name.
 * ReceiveWeakEvent runs the registrations for the changed name. Target-writing handlers pass
 * through PropertyChangedInternalHandler, which tracks busy properties so dependent properties
 * cannot loop back. Dispose removes the listeners added during registration.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reactive.Disposables;
using System.Windows;
using ElveDex.Common.Extensions;

namespace ElveDex.Common.Reflection
{
    public class CalcHub<TPropertySource> : IWeakEventListener, IDisposable where TPropertySource : INotifyPropertyChanged
    {
        /// <summary>
        /// Only a weak reference to the source is kept; once the source has been collected, later
        /// registrations do nothing.
        /// </summary>
        public CalcHub(TPropertySource propertySource)
        {
            if (propertySource == null)
            {
                throw new ArgumentNullException("propertySource");
            }
            this.propertySourceRef = new WeakReference(propertySource);
            this.handlerRegistrations = new List<HandlerRegistration>();
            this.registeredSourceProperties = new HashSet<string>();
        }

        /// <summary>
        /// Registers a handler action to execute, each time a notification for a given source property is raised.
        /// </summary>
        public CalcHub<TPropertySource> RegisterHandler(
            Expression<Func<TPropertySource, object>> sourcePropertyExpression,
            Action handler)
        {
            if (sourcePropertyExpression == null)
            {
                throw new ArgumentNullException("sourcePropertyExpression");
            }

            // An empty name is rejected, so every registration is keyed by a real source property.
            string pName = Type<TPropertySource>.GetPropertyName(sourcePropertyExpression);
            if (string.IsNullOrEmpty(pName))
            {
                throw new ArgumentException("Source property expression did not provide a property name.");
            }

            // If the source is already collected nothing is registered, and the hub is still
            // returned for chaining.
            var propertySource = this.GetPropertySource();
            if (propertySource != null)
            {
                // A null target marks a plain action; it replaces an earlier plain action on the
                // same source property.
                SetOrAddHandlerRegistration(propertySource, pName, null,
                    handler, null);
            }

            return this;
        }

        /// <summary>
        /// Registers a handler function, each time a notification for a given source property is raised.
        /// Represents a dependency hub with explicit target property name.
        /// </summary>
        public CalcHub<TPropertySource> RegisterHandler<TDestProperty>(
            Expression<Func<TPropertySource, object>> sourcePropertyExpression,
            Expression<Func<TPropertySource, object>> targetPropertyExpression,
            Func<TDestProperty> handler,
            Func<bool> actCondition=null)
        {
            if (sourcePropertyExpression == null)
            {
                throw new ArgumentNullException("sourcePropertyExpression");
            }

            string sourcePropertyName = Type<TPropertySource>.GetPropertyName(sourcePropertyExpression);
            if (string.IsNullOrEmpty(sourcePropertyName))
            {
                throw new ArgumentException("Source property expression did not provide a property name.");
            }

            string targetPropertyName = Type<TPropertySource>.GetPropertyName(targetPropertyExpression);
            if (string.IsNullOrEmpty(targetPropertyName))
            {
                throw new ArgumentException("Destination property expression did not provide a property name.");
            }

            if (handler == null)
            {
                throw new ArgumentNullException("handler");
            }

            var propertySource = this.GetPropertySource();
            if (propertySource != null)
            {
                // The wrapper captures the resolved source and both names, so each notification
                // writes handler()'s result to the target through PropertyChangedInternalHandler.
                var handlerInternal = new Action(() => 
                    this.PropertyChangedInternalHandler(propertySource, sourcePropertyName,
                    targetPropertyName, handler)
                );

                // actCondition is stored with the registration and checked on each notification
                // for this property name; a null condition always acts.
                SetOrAddHandlerRegistration(propertySource, sourcePropertyName, targetPropertyName,
                    handlerInternal, actCondition);
            }
            return this;
        }

        public CalcHub<TPropertySource> UnregisterHandler(
            Expression<Func<TPropertySource, object>> sourcePropertyExpression, 
            Expression<Func<TPropertySource, object>> targetPropertyExpression)
        {
            // Both names must resolve, so the pair identifies one target-writing registration.
            string sourcePropertyName = Type<TPropertySource>.GetPropertyName(sourcePropertyExpression);
            if (string.IsNullOrEmpty(sourcePropertyName))
            {
                throw new ArgumentException("Source property expression did not provide a property name.");
            }

            string targetPropertyName = Type<TPropertySource>.GetPropertyName(targetPropertyExpression);
            if (string.IsNullOrEmpty(targetPropertyName))
            {
                throw new ArgumentException("Destination property expression did not provide a property name.");
            }
            return this.UnregisterHandlerInternal(sourcePropertyName, targetPropertyName);
        }

        private CalcHub<TPropertySource> UnregisterHandlerInternal(string sourcePropertyName, string targetPropertyName)
       {
           lock(this.handlerRegistrations)
           {
               var propertySource = this.GetPropertySource();
               if (propertySource == null)
                   return this;
               // SetOrAddHandlerRegistration leaves at most one registration per source and target
               // pair, so this finds that one or returns a default struct.
               HandlerRegistration registration
                   = this.handlerRegistrations.SingleOrDefault(
                   x => x.SourceProperty.Equals(sourcePropertyName) && string.Equals(x.TargetProperty, targetPropertyName));
               // A default HandlerRegistration has a null Handler, which stands for not found; in
               // that case nothing changes.
               if (registration.Handler != null)
               {
                   this.handlerRegistrations.Remove(registration);
                   // check remaining handlers for the given source prop, detach as necessary
                   if (!this.handlerRegistrations.Any(x => x.SourceProperty.Equals(sourcePropertyName)))
                   {
                       PropertyChangedEventManager.RemoveListener(
                           propertySource, this, sourcePropertyName
                           );
                       // Dropping the name lets a later registration on this property attach a
                       // listener again.
                       this.registeredSourceProperties.Remove(sourcePropertyName);
                   }
               }
               return this;
           }
       }

        private void PropertyChangedInternalHandler<TDestProperty>(TPropertySource propertySource, 
            string srcPropertyName, string destPropertyName, Func<TDestProperty> handler)
        {
            // avoid recursion;
            // if destination property is busy, do not update it's value
            var srcProp = new Tuple<TPropertySource, string>(propertySource, srcPropertyName);
            lock (this.busyProperties)
            {
                var destProp = new Tuple<TPropertySource, string>(propertySource, destPropertyName);
                // Example: A's handler sets B and B's handler sets A. When A changes, A is marked
                // busy and B is written. B's notification runs B's handler, whose target A is
                // busy, so it returns and the cycle stops. A change to a source whose handler is
                // still running is skipped as well.
                if (this.busyProperties.Contains(destProp) || this.busyProperties.Contains(srcProp))
                    return;
                this.busyProperties.Add(srcProp);
            }
            try
            {
                var result = handler();
                // The runtime type must expose a public property with this name and a setter;
                // otherwise GetProperty returns null and the call throws. The result is assigned
                // as object, so it must fit the property's type.
                propertySource.GetType().GetProperty(destPropertyName).SetValue(propertySource, result, null);

            }
            finally
            {
                // The finally clears the busy mark even if the handler or setter throws, so later
                // notifications still run.
                lock(this.busyProperties)
                {
                    this.busyProperties.Remove(srcProp);
                }
            }
        }

        private void SetOrAddHandlerRegistration(TPropertySource propertySource, 
            string sourcePropertyName, string targetPropertyName, Action handler,
            Func<bool> actCondition)
        {
            lock (this.handlerRegistrations)
            {

                HandlerRegistration registration;
                // Any registration on the same source with no target or with the same target is
                // removed first. Registering a target-writing handler therefore also drops a plain
                // action on that source, and repeating a registration replaces it rather than
                // duplicating it.
                this.handlerRegistrations.RemoveAll(
                    x => x.SourceProperty.Equals(sourcePropertyName) &&
                         (x.TargetProperty == null || x.TargetProperty.Equals(targetPropertyName)));

                // There is one weak listener per source property name; the disposable added with
                // it removes that listener on Dispose.
                if (!this.registeredSourceProperties.Contains(sourcePropertyName))
                {
                    PropertyChangedEventManager.AddListener(propertySource, this, sourcePropertyName);
                    this.registeredSourceProperties.Add(sourcePropertyName);
                    this.disposables.Add(Disposable.Create(
                        () => PropertyChangedEventManager.RemoveListener(
                            propertySource, this, sourcePropertyName
                            )
                        ));
                }
                registration = new HandlerRegistration(
                    sourcePropertyName, targetPropertyName, handler, actCondition);
                this.handlerRegistrations.Add(registration);
            }
        }

        /// <summary>
        /// Resolves strongly refenced property source object from the weak reference this object holds.
        /// </summary>
        private TPropertySource GetPropertySource()
        {
            try
            {
                // Target is null once the source is collected, and any exception from the cast
                // also yields default; callers test the result against null.
                return (TPropertySource)this.propertySourceRef.Target;
            }
            catch
            {
                return default(TPropertySource);
            }
        }

        #region IWeakEventListener members

        bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // Returning false tells the weak event manager the event was not handled here.
            if (managerType != typeof(PropertyChangedEventManager))
            {
                return false;
            }
            lock(this.handlerRegistrations)
            {
                var sourcePropertyName = ((PropertyChangedEventArgs) e).PropertyName;
                // A null or empty name means all properties changed, so every handler runs,
                // whatever its source property or ActCondition.
                if (string.IsNullOrEmpty(sourcePropertyName))
                {
                    foreach (var registration in this.handlerRegistrations)
                    {
                        registration.Handler();
                    }
                    return true;
                }
                // invoke handlers
                foreach (var registration in this.handlerRegistrations.Where(x => x.SourceProperty.Equals(sourcePropertyName)).Where(x=>x.ActCondition==null || x.ActCondition()))
                {
                    // Only registrations for this name whose ActCondition is null or returns true
                    // run; conditions are evaluated while the registration lock is held.
                    registration.Handler();
                }
            }
            return true;
        }
        #endregion

        #region IDisposable members
        public void Dispose()
        {
            // Removes each listener added during registration; the registrations themselves stay
            // in the list.
            this.disposables.Dispose();
        }
        #endregion

        #region Nested types
        /// <summary>
        /// An immutable record of one registration. TargetProperty is null for plain actions, and
        /// ActCondition may be null.
        /// </summary>
        public struct HandlerRegistration
        {

            public HandlerRegistration(string sourceProperty, string targetProperty, Action handler, Func<bool> actCondition=null)
                : this()
            {
                this.SourceProperty = sourceProperty;
                this.TargetProperty = targetProperty;
                this.Handler = handler;
                this.ActCondition = actCondition;
            }

            public string SourceProperty { get; private set; }

            public string TargetProperty { get; private set; }

            public Action Handler { get; private set; }

            public Func<bool> ActCondition { get; private set; }

            
        }
        #endregion

        /// <summary>
        /// Guarded by locking the list itself; ReceiveWeakEvent and unregistering take the same
        /// lock.
        /// </summary>
        private readonly List<HandlerRegistration> handlerRegistrations;
        /// <summary>
        /// Source property names that currently have a weak listener attached.
        /// </summary>
        private readonly HashSet<string> registeredSourceProperties;
        private readonly WeakReference propertySourceRef;
        /// <summary>
        /// Pairs of source and property name whose handler is running right now; see
        /// PropertyChangedInternalHandler.
        /// </summary>
        private readonly HashSet<Tuple<TPropertySource, string>> busyProperties = new HashSet<Tuple<TPropertySource, string>>();
        /// <summary>
        /// Holds one listener-removal action for each source property that was subscribed.
        /// </summary>
        private readonly CompositeDisposable disposables = new CompositeDisposable();

    }
}
