/*
 * Raises event handlers only when something is subscribed. One wraps a value in EventArgs<T>; the
 * other also reports whether any handler ran.
 */
using System;

namespace FlightsTracker
{
    public static class EventExtensions
    {
        public static void Invoke<T>(
            this EventHandler<EventArgs<T>> handler, object sender, T value)
        {
            // The local copy keeps the null check and the call on the same delegate instance.
            var inner = handler;
            if (inner != null) inner(sender, new EventArgs<T>(value));
        }

        public static bool TryInvoke<T>(
            this EventHandler<T> handler,
            object sender,
            T args)
            where T : EventArgs
        {
            var inner = handler;
            if (inner != null) {
                inner(sender, args);
                return true;
            }
            return false;
        }
    }
}
