/*
 * Keeps a process-wide registry that calls handlers by notification name. Handlers that take a
 * payload and parameterless handlers are kept in separate lists. Typed handlers are stored as
 * Action<object> wrappers that cast the payload back to T. Each wrapper is also indexed by name
 * and original delegate, so Unsubscribe can find it.
 */
using System;
using System.Collections.Generic;

namespace DravoVel.Framework.Notify
{
    public class EventAggregator
    {
        private Dictionary<string, List<Action<object>>> _subscribers;
        private Dictionary<string, List<Action>> _subscribersNoParam;
        private Dictionary<(string, Delegate), Action<object>> _wrappers;
        /// <summary>
        /// Lazy&lt;T&gt; creates the single instance on first access to Instance, and is
        /// thread-safe by default.
        /// </summary>
        private static readonly Lazy<EventAggregator> lazy = new Lazy<EventAggregator>(() => new EventAggregator());
        public static EventAggregator Instance => lazy.Value;
        private EventAggregator()
        {
            _subscribers = new Dictionary<string, List<Action<object>>>();
            _subscribersNoParam = new Dictionary<string, List<Action>>();
            _wrappers = new Dictionary<(string, Delegate), Action<object>>();
        }
        public void Publish<T>(string notifyName,T message)
        {
            if (_subscribers.ContainsKey(notifyName))
            {
                foreach (var action in _subscribers[notifyName])
                {
                    // Every handler registered under the name runs, whatever its T. On a type
                    // mismatch, such as Subscribe<int> followed by Publish(name, "a"), the wrapper
                    // throws InvalidCastException and later handlers do not run.
                    action(message);
                }
            }
        }

        public void Subscribe<T>(string notifyName,Action<T> action)
        {
            if (!_subscribers.ContainsKey(notifyName))
            {
                _subscribers[notifyName] = new List<Action<object>>();
            }
            Action<object> wrapper = obj => action((T)(object)obj);
            _subscribers[notifyName].Add(wrapper);
            // The key is (name, delegate), so subscribing the same handler twice under one name
            // adds two wrappers but records only the latest. One Unsubscribe then removes only one
            // of them.
            _wrappers[(notifyName, action)] = wrapper;
        }


        public void Publish(string notifyName)
        {
            if (_subscribersNoParam.ContainsKey(notifyName))
            {
                // A handler that subscribes under the same name while Publish runs changes the
                // list being enumerated, and List<T> then throws InvalidOperationException.
                foreach (var action in _subscribersNoParam[notifyName])
                {
                    action();
                }
            }
        }

        public void Subscribe(string notifyName, Action action)
        {
            if (!_subscribersNoParam.ContainsKey(notifyName))
            {
                _subscribersNoParam[notifyName] = new List<Action>();
            }
            _subscribersNoParam[notifyName].Add(action);
        }

        public void Unsubscribe<T>(string notifyName, Action<T> action)
        {
            if (_subscribers.ContainsKey(notifyName) && _wrappers.TryGetValue((notifyName, action), out var wrapper))
            {
                _subscribers[notifyName].Remove(wrapper);
                _wrappers.Remove((notifyName, action));
            }
        }
    }
}
