/*
 * Observer base: registered callbacks run synchronously, in registration order, whenever Notify is
 * called.
 */
using System;
using System.Collections.Generic;

namespace dordaNix.Models
{
    public class Model
    {
        private readonly List<Action> Observers = new List<Action>();

        public void Observe(Action action)
        {
            // Duplicate delegates are ignored, so repeated Observe calls don't double-notify.
            if (!Observers.Contains(action))
            {
                Observers.Add(action);
            }
        }

        public void Notify()
        {
            foreach (var action in Observers)
            {
                action();
            }
        }
    }
}
