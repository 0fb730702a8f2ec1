// Stand-in for the Muneris SDK core (namespace Muneris): callback registration, exceptions, device
// identifiers. Written from src/PluginWrapper.cs and src/MunerisTakeoverCallbacks.cs.
// Callbacks.set keeps one callback object of each type (a second set of the same type replaces
// it); Callbacks.add keeps every object added. The stand-in's commands answer the registered
// callbacks of the kind they concern on a later frame (see SdkCallbackQueue).
using System;
using System.Collections.Generic;

namespace Muneris
{
    /// <summary>Marks a callback object that Callbacks can hold.</summary>
    public interface ICallback
    {
    }

    public class MunerisException : Exception
    {
        public MunerisException(string message) : base(message)
        {
        }
    }

    public class CallbackContext
    {
    }

    /// <summary>The envars cargo; the stand-in has no remote envars, so no change is ever reported.</summary>
    public class JsonObject
    {
    }

    public static class Callbacks
    {
        private static List<ICallback> registered = new List<ICallback>();

        public static void set(ICallback callback)
        {
            for (int i = registered.Count - 1; i >= 0; i--)
            {
                if (registered[i].GetType() == callback.GetType())
                    registered.RemoveAt(i);
            }
            registered.Add(callback);
        }

        public static void add(ICallback callback)
        {
            registered.Add(callback);
        }

        /// <summary>The registered callbacks of one kind, in the order they were registered.</summary>
        internal static List<T> Of<T>()
        {
            List<T> found = new List<T>();
            for (int i = 0; i < registered.Count; i++)
            {
                if (registered[i] is T)
                    found.Add((T)registered[i]);
            }
            return found;
        }
    }

    /// <summary>Never called by the stand-in (no remote envars).</summary>
    public class IDetectEnvarsCargoChangeCallbackDelegates : ICallback
    {
        private Action<JsonObject> handler;

        public IDetectEnvarsCargoChangeCallbackDelegates(Action<JsonObject> handler)
        {
            this.handler = handler;
        }
    }

    public class InstallationId
    {
        private string id;

        internal InstallationId(string id)
        {
            this.id = id;
        }

        public string getId()
        {
            return id;
        }
    }

    public static class DeviceIdentifiers
    {
        public static InstallationId getInstallationId()
        {
            return new InstallationId("local-installation");
        }
    }
}

namespace Muneris.Member
{
    /// <summary>
    /// PluginWrapper imports Muneris.Member but calls nothing in it; this empty holder only makes
    /// the namespace exist. The stand-in has no member accounts.
    /// </summary>
    public static class Members
    {
    }
}
