using System.Collections.Generic;

namespace Scripts.Core.Message
{
    /// <summary>
    /// A listener receives the notified arguments as they were passed, each in its own boxed type.
    /// </summary>
    public delegate void MessageCallback(params object[] objs);

    /// <summary>
    /// Synchronous message bus. Listeners are kept per message name only; the type arguments of
    /// addListener/removeListener/notify only document the payload. A callback is registered once
    /// per message however often it is added.
    /// </summary>
    public class MessageHandler
    {
        private static MessageHandler _instance;

        private Dictionary<string, List<MessageCallback>> _listeners = new Dictionary<string, List<MessageCallback>>();

        public static MessageHandler Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new MessageHandler();
                }
                return _instance;
            }
        }

        public void addListener(string msg, MessageCallback cb)
        {
            List<MessageCallback> list;
            if (!_listeners.TryGetValue(msg, out list))
            {
                list = new List<MessageCallback>();
                _listeners[msg] = list;
            }
            if (!list.Contains(cb))
            {
                list.Add(cb);
            }
        }

        public void addListener<T>(string msg, MessageCallback cb)
        {
            addListener(msg, cb);
        }

        public void addListener<T, U>(string msg, MessageCallback cb)
        {
            addListener(msg, cb);
        }

        public void addListener<T, U, V>(string msg, MessageCallback cb)
        {
            addListener(msg, cb);
        }

        public void removeListener(string msg, MessageCallback cb)
        {
            List<MessageCallback> list;
            if (_listeners.TryGetValue(msg, out list))
            {
                list.Remove(cb);
            }
        }

        public void removeListener<T>(string msg, MessageCallback cb)
        {
            removeListener(msg, cb);
        }

        public void removeListener<T, U>(string msg, MessageCallback cb)
        {
            removeListener(msg, cb);
        }

        public void removeListener<T, U, V>(string msg, MessageCallback cb)
        {
            removeListener(msg, cb);
        }

        /// <summary>
        /// Calls the listeners registered when the notify starts, in the order they were added;
        /// listeners may add or remove listeners meanwhile.
        /// </summary>
        public void notify(string msg, params object[] args)
        {
            List<MessageCallback> list;
            if (!_listeners.TryGetValue(msg, out list) || list.Count == 0)
            {
                return;
            }
            MessageCallback[] callbacks = list.ToArray();
            for (int i = 0; i < callbacks.Length; i++)
            {
                callbacks[i](args);
            }
        }

        public void notify<T>(string msg, T a)
        {
            notify(msg, new object[] { a });
        }

        public void notify<T, U>(string msg, T a, U b)
        {
            notify(msg, new object[] { a, b });
        }

        public void notify<T, U, V>(string msg, T a, U b, V c)
        {
            notify(msg, new object[] { a, b, c });
        }
    }
}
