using System.Collections.Generic;

namespace CalviNor
{
    /// <summary>
    /// The device's back key: a stack of handlers. Back() takes the handler on top off the stack and
    /// runs it; an owner that goes away before the key is pressed takes its handler out with Remove.
    /// </summary>
    public static class BackController
    {
        private class BackHandler
        {
            public int hash;
            public MethodVoid action;
        }

        private static List<BackHandler> handlers = new List<BackHandler>();
        private static int lastHash;

        /// <summary>
        /// Puts the handler on top and returns the number that Remove takes (never -1).
        /// </summary>
        public static int AddWithHash(MethodVoid action)
        {
            BackHandler handler = new BackHandler();
            handler.hash = ++lastHash;
            handler.action = action;
            handlers.Add(handler);
            return handler.hash;
        }

        /// <summary>
        /// Removes the handler added under this number, wherever it is in the stack; an unknown
        /// number (such as -1) does nothing.
        /// </summary>
        public static void Remove(int hash)
        {
            for (int i = handlers.Count - 1; i >= 0; i--)
            {
                if (handlers[i].hash == hash)
                {
                    handlers.RemoveAt(i);
                    return;
                }
            }
        }

        /// <summary>
        /// The back key: runs the top handler, which is taken off first; nothing when empty.
        /// </summary>
        public static void Back()
        {
            if (handlers.Count == 0)
            {
                UnityEngine.Debug.Log("BackController: nothing to go back to");
                return;
            }
            BackHandler top = handlers[handlers.Count - 1];
            handlers.RemoveAt(handlers.Count - 1);
            top.action();
        }
    }
}
