/*
 * Registers a bubbling routed event named FullScreen and provides static helpers that attach or
 * detach its handlers on a UIElement. Any other DependencyObject passed in is ignored.
 */
using System.Windows;

namespace ElveDex.Behaviors
{
    public class FullScreenEventClass
    {
        /// <summary>
        /// Bubble routing lets a handler on an ancestor element receive the event raised by a
        /// nested element.
        /// </summary>
        public static readonly RoutedEvent FullScreenEvent = EventManager.RegisterRoutedEvent("FullScreen", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(FullScreenEventClass));

        public static void AddFullScreenEventHandler(DependencyObject d, RoutedEventHandler handler)
        {
            var uie = d as UIElement;

            if (uie != null)
            {
                uie.AddHandler(FullScreenEvent, handler);
            }
        }

        public static void RemoveFullScreenEventHandler(DependencyObject d, RoutedEventHandler handler)
        {
            var uie = d as UIElement;

            if (uie != null)
            {
                uie.RemoveHandler(FullScreenEvent, handler);
            }
        }
    }
}
