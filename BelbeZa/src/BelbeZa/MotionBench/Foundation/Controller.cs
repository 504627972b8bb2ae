using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace BelbeZa.MotionBench.Foundation
{
    /// <summary>
    /// Base of the module controllers. Its event listeners are weak: the source holds only a weak
    /// reference to the handler, which the controller itself keeps alive, so a long-lived service
    /// does not keep the controller alive.
    /// </summary>
    public abstract class Controller
    {
        private readonly List<Delegate> handlers = new List<Delegate>();

        protected void AddWeakEventListener(INotifyPropertyChanged source, PropertyChangedEventHandler handler)
        {
            handlers.Add(handler);
            var weakHandler = new WeakReference(handler);
            PropertyChangedEventHandler relay = null;
            relay = (sender, e) =>
            {
                var target = (PropertyChangedEventHandler)weakHandler.Target;
                if (target != null)
                {
                    target(sender, e);
                }
                else
                {
                    // The controller is gone: the relay takes itself off the source.
                    source.PropertyChanged -= relay;
                }
            };
            source.PropertyChanged += relay;
        }

        protected void AddWeakEventListener(INotifyCollectionChanged source, NotifyCollectionChangedEventHandler handler)
        {
            handlers.Add(handler);
            var weakHandler = new WeakReference(handler);
            NotifyCollectionChangedEventHandler relay = null;
            relay = (sender, e) =>
            {
                var target = (NotifyCollectionChangedEventHandler)weakHandler.Target;
                if (target != null)
                {
                    target(sender, e);
                }
                else
                {
                    source.CollectionChanged -= relay;
                }
            };
            source.CollectionChanged += relay;
        }
    }
}
