using System;
using System.Windows;

namespace Basler.Pylon.Controls.WPF.Common
{
    /// <summary>
    /// Class to manage the weak event <see cref="IParameter.ParameterChanged"/>.
    /// </summary>
    internal class ParameterChangedEventManager : System.Windows.WeakEventManager
    {
        private ParameterChangedEventManager()
        {
        }

        /// <summary>
        /// One manager per type is shared through the WeakEventManager table; it is created on
        /// first use and registered so later calls reuse it.
        /// </summary>
        private static ParameterChangedEventManager CurrentManager
        {
            get
            {
                Type managerType = typeof(ParameterChangedEventManager);
                var manager = (ParameterChangedEventManager)GetCurrentManager(managerType);

                if (manager == null)
                {
                    manager = new ParameterChangedEventManager();
                    SetCurrentManager(managerType, manager);
                }

                return manager;
            }
        }

        /// <summary>
        /// Add a listener for a weak event on a
        /// <see cref="IParameter.ParameterChanged"/> event.
        /// </summary>
        /// <param name="source">
        /// The object with the event that's being listened for.
        /// </param>
        /// <param name="listener">
        /// Object to be notified of the event.
        /// </param>
        public static void AddListener(IParameter source, IWeakEventListener listener)
        {
            if (source == null)
                throw new ArgumentNullException("source");
            if (listener == null)
                throw new ArgumentNullException("listener");

            CurrentManager.ProtectedAddListener(source, listener);
        }

        /// <summary>
        /// Remove a listener that was listening for a weak event
        /// on the <see cref="IParameter.ParameterChanged"/> event.
        /// </summary>
        /// <param name="source">
        /// The object that was being listened to for the event.
        /// </param>
        /// <param name="listener">
        /// Object that was being notified of the event.
        /// </param>
        public static void RemoveListener(IParameter source, IWeakEventListener listener)
        {
            if (listener == null)
                throw new ArgumentNullException("listener");

            CurrentManager.ProtectedRemoveListener(source, listener);
        }

        /// <summary>
        /// Called by the base class when the first listener for a source is added. The manager
        /// holds the only strong subscription, so listeners can still be collected. Sources must
        /// implement IParameter or the cast throws.
        /// </summary>
        protected override void StartListening(object source)
        {
            var parameter = (IParameter)source;
            parameter.ParameterChanged += OnParameterChanged;
        }

        /// <summary>
        /// Called when the last listener for the source goes away; removing the same handler
        /// detaches the manager from the parameter.
        /// </summary>
        protected override void StopListening(object source)
        {
            var parameter = (IParameter)source;
            parameter.ParameterChanged -= OnParameterChanged;
        }

        private void OnParameterChanged(object sender, EventArgs args)
        {
            DeliverEvent(sender, args);
        }
    }
}
