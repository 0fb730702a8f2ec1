// Stand-in for Muneris app events, takeovers and push notifications (namespaces Muneris.Appevent,
// Muneris.Takeover, Muneris.Pushnotification). Written from src/PluginWrapper.cs and
// src/MunerisTakeoverCallbacks.cs.
// - AppEvents.report(name)[.setParameters(p)].execute() records the event in AppEvents.Reported
//   and logs it. Every app event may carry a takeover (an offer page); the stand-in has none to
//   show, so each registered ITakeoverCallback gets onStartTakeoverRequest then
//   onEndTakeoverRequest (on a later frame) and never onLoadTakeover.
// - PushNotifications.registerDevice().execute() answers the registered push callbacks with the
//   stand-in registration id "local-push-registration" (no exception) on a later frame.
using System;
using System.Collections.Generic;
using UnityEngine;
using Muneris.Takeover;

namespace Muneris.Appevent
{
    public class AppEventCommand
    {
        private string name;
        private Dictionary<string, string> parameters;

        internal AppEventCommand(string name)
        {
            this.name = name;
        }

        public AppEventCommand setParameters(Dictionary<string, string> parameters)
        {
            this.parameters = parameters;
            return this;
        }

        public void execute()
        {
            string text = name;
            if (parameters != null)
            {
                List<string> pairs = new List<string>();
                foreach (KeyValuePair<string, string> pair in parameters)
                    pairs.Add(pair.Key + "=" + pair.Value);
                text += " {" + string.Join(", ", pairs.ToArray()) + "}";
            }
            AppEvents.Reported.Add(text);
            Debug.Log("[Muneris stand-in] app event: " + text);

            TakeoverEvent takeoverEvent = new TakeoverEvent(name);
            SdkCallbackQueue.Post(() =>
            {
                foreach (ITakeoverCallback c in Callbacks.Of<ITakeoverCallback>())
                {
                    c.onStartTakeoverRequest(takeoverEvent);
                    c.onEndTakeoverRequest(takeoverEvent);
                }
            });
        }
    }

    public static class AppEvents
    {
        /// <summary>Every app event reported, oldest first: the name, then " {key=value, ...}" when it has parameters.</summary>
        public static readonly List<string> Reported = new List<string>();

        public static AppEventCommand report(string name)
        {
            return new AppEventCommand(name);
        }
    }
}

namespace Muneris.Takeover
{
    public interface ITakeoverCallback
    {
        void onStartTakeoverRequest(TakeoverEvent takeoverEvent);
        void onLoadTakeover(TakeoverEvent takeoverEvent, TakeoverResponse takeoverResponse);
        void onDismissTakeover(TakeoverEvent takeoverEvent);
        void onFailTakeover(TakeoverEvent takeoverEvent, MunerisException exception);
        void onEndTakeoverRequest(TakeoverEvent takeoverEvent);
    }

    public class TakeoverEvent
    {
        private string name;

        public TakeoverEvent(string name)
        {
            this.name = name;
        }

        public override string ToString()
        {
            return name;
        }
    }

    /// <summary>A loaded takeover; the stand-in never loads one.</summary>
    public class TakeoverResponse
    {
        public void showBuiltInView()
        {
        }
    }
}

namespace Muneris.Pushnotification
{
    public enum PushNotificationServiceProvider
    {
        Local
    }

    public class IRegisterPushNotificationCallbackDelegates : ICallback
    {
        internal Action<string, PushNotificationServiceProvider, MunerisException> handler;

        public IRegisterPushNotificationCallbackDelegates(Action<string, PushNotificationServiceProvider, MunerisException> handler)
        {
            this.handler = handler;
        }
    }

    public class RegisterDeviceCommand
    {
        public void execute()
        {
            SdkCallbackQueue.Post(() =>
            {
                foreach (IRegisterPushNotificationCallbackDelegates c in Callbacks.Of<IRegisterPushNotificationCallbackDelegates>())
                    c.handler("local-push-registration", PushNotificationServiceProvider.Local, null);
            });
        }
    }

    public static class PushNotifications
    {
        public static RegisterDeviceCommand registerDevice()
        {
            return new RegisterDeviceCommand();
        }
    }
}
