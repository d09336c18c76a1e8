/*
 * Attaches a handler that runs on one firing only. The wrapper first removes itself through the
 * caller's unsubscribe delegate and then calls the real handler. One overload serves routed events
 * and the other serves dependency-property-changed events.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Pritatro.CommonCPS.RadioManagement.CommonControls
{
    public static class EventHelper
    {
        public static void SubscribeOneShot(Action<RoutedEventHandler> subscribe, Action<RoutedEventHandler> unsubscribe, RoutedEventHandler handler)
        {
            RoutedEventHandler actualHandler = null;
            // Declared as null first so the lambda can capture its own delegate and pass it to
            // unsubscribe. The same instance goes to subscribe, so both calls see the same
            // delegate.
            actualHandler = (sender, e) =>
            {
                unsubscribe(actualHandler);
                handler(sender, e);
            };
            subscribe(actualHandler);
        }

        public static void SubscribeOneShot(Action<DependencyPropertyChangedEventHandler> subscribe, Action<DependencyPropertyChangedEventHandler> unsubscribe, DependencyPropertyChangedEventHandler handler)
        {
            DependencyPropertyChangedEventHandler actualHandler = null;
            actualHandler = (sender, e) =>
            {
                unsubscribe(actualHandler);
                handler(sender, e);
            };
            subscribe(actualHandler);
        }
    }
}
