// Stand-in for the Muneris SDK (namespaces Muneris, .Virtualgood, .Virtualitem, .Messaging, .Appevent,
// .Takeover, .Pushnotification, .Member) as PluginWrapper and MunerisTakeoverCallbacks use it. Answers come
// on a later frame to the callbacks registered with Callbacks.set (one per type) / Callbacks.add.
// Billing: find() prices the SKUs from the Catalogue below; purchase() answers UNPAID (a MunerisException)
// unless a test has set VirtualGoods.PayForTests = true: then it pays and the items arrive as a
// VirtualItemBundleMessage from SystemSource "iap"; a paid non-consumable is owned (in memory) from then on.
// restore() answers the goods owned. App events are logged, each with a takeover request that has nothing
// to show (start, end). registerDevice() answers "local-push-registration".
using System;
using System.Collections.Generic;
using UnityEngine;
using Muneris.Messaging;
using Muneris.Takeover;
using Muneris.Virtualitem;

namespace Muneris
{
    public interface ICallback { }

    public class MunerisException : Exception
    {
        public MunerisException(string message) : base(message) { }
    }

    public class CallbackContext { }

    public class JsonObject { }

    public static class Callbacks
    {
        private static List<ICallback> registered = new List<ICallback>();

        public static void set(ICallback callback)
        {
            registered.RemoveAll(c => c.GetType() == callback.GetType());
            registered.Add(callback);
        }

        public static void add(ICallback callback)
        {
            registered.Add(callback);
        }

        internal static List<T> Of<T>()
        {
            List<T> found = new List<T>();
            foreach (ICallback c in registered)
                if (c is T)
                    found.Add((T)c);
            return found;
        }
    }

    /// <summary>Never called: the stand-in has no remote envars.</summary>
    public class IDetectEnvarsCargoChangeCallbackDelegates : ICallback
    {
        public IDetectEnvarsCargoChangeCallbackDelegates(Action<JsonObject> handler) { }
    }

    public class InstallationId
    {
        public string getId() { return "local-installation"; }
    }

    public static class DeviceIdentifiers
    {
        public static InstallationId getInstallationId() { return new InstallationId(); }
    }
}

namespace Muneris.Member
{
    /// <summary>Only makes the namespace PluginWrapper imports exist; nothing in it is called.</summary>
    public static class Members { }
}

namespace Muneris.Virtualitem
{
    public class VirtualItem
    {
        private string id;
        public VirtualItem(string id) { this.id = id; }
        public string getVirtualItemId() { return id; }
        public string getName() { return id; }
    }

    public class VirtualItemAndQuantity
    {
        private VirtualItem item;
        private int quantity;
        public VirtualItemAndQuantity(VirtualItem item, int quantity) { this.item = item; this.quantity = quantity; }
        public VirtualItem getVirtualItem() { return item; }
        public int getQuantity() { return quantity; }
    }

    public class VirtualItemBundle
    {
        private VirtualItemAndQuantity item;
        public VirtualItemBundle(VirtualItemAndQuantity item) { this.item = item; }
        public List<VirtualItemAndQuantity> getVirtualItemAndQuantities() { return new List<VirtualItemAndQuantity>() { item }; }
        public override string ToString() { return item.getVirtualItem().getVirtualItemId() + " x" + item.getQuantity(); }
    }
}

namespace Muneris.Messaging
{
    public interface ISourceAddress { }

    public class SystemSource : ISourceAddress
    {
        private string systemId;
        public SystemSource(string systemId) { this.systemId = systemId; }
        public string getSystemId() { return systemId; }
    }

    public class IReceiveVirtualItemBundleMessageCallbackDelegates : ICallback
    {
        internal Action<VirtualItemBundleMessage> handler;
        public IReceiveVirtualItemBundleMessageCallbackDelegates(Action<VirtualItemBundleMessage> handler) { this.handler = handler; }
    }

    public class ISendVirtualItemBundleAcknowledgmentCallbackDelegates : ICallback
    {
        internal Action<VirtualItemBundleAcknowledgment, VirtualItemBundleAcknowledgment, CallbackContext, MunerisException> handler;
        public ISendVirtualItemBundleAcknowledgmentCallbackDelegates(Action<VirtualItemBundleAcknowledgment, VirtualItemBundleAcknowledgment, CallbackContext, MunerisException> handler) { this.handler = handler; }
    }

    public class VirtualItemBundleMessage
    {
        private VirtualItemBundle bundle;
        public VirtualItemBundleMessage(VirtualItemBundle bundle) { this.bundle = bundle; }
        public VirtualItemBundle getVirtualItemBundle() { return bundle; }
        public ISourceAddress getSource() { return new SystemSource("iap"); }
        public string getText() { return ""; }
        public Command sendAcknowledgment() { return new Command(() => Acknowledge(this)); }

        private static void Acknowledge(VirtualItemBundleMessage message)
        {
            Debug.Log("[Muneris stand-in] acknowledged " + message.bundle);
            VirtualItemBundleAcknowledgment ack = new VirtualItemBundleAcknowledgment(message);
            SdkCallbackQueue.Post(() =>
            {
                foreach (ISendVirtualItemBundleAcknowledgmentCallbackDelegates c in Callbacks.Of<ISendVirtualItemBundleAcknowledgmentCallbackDelegates>())
                    c.handler(ack, ack, new CallbackContext(), null);
            });
        }
    }

    public class VirtualItemBundleAcknowledgment
    {
        private VirtualItemBundleMessage message;
        public VirtualItemBundleAcknowledgment(VirtualItemBundleMessage message) { this.message = message; }
        public VirtualItemBundleMessage getMessage() { return message; }
    }
}

namespace Muneris
{
    /// <summary>A request that runs when executed.</summary>
    public class Command
    {
        private Action run;
        internal Command(Action run) { this.run = run; }
        public void execute() { run(); }
    }
}

namespace Muneris.Virtualgood
{
    public class IFindVirtualGoodsCallbackDelegates : ICallback
    {
        internal Action<List<VirtualGood>, CallbackContext, MunerisException> handler;
        public IFindVirtualGoodsCallbackDelegates(Action<List<VirtualGood>, CallbackContext, MunerisException> handler) { this.handler = handler; }
    }

    public class IPurchaseVirtualGoodCallbackDelegates : ICallback
    {
        internal Action<VirtualGood, CallbackContext, MunerisException> handler;
        public IPurchaseVirtualGoodCallbackDelegates(Action<VirtualGood, CallbackContext, MunerisException> handler) { this.handler = handler; }
    }

    public class IRestoreVirtualGoodsCallbackDelegates : ICallback
    {
        internal Action<List<VirtualGood>, CallbackContext, MunerisException> handler;
        public IRestoreVirtualGoodsCallbackDelegates(Action<List<VirtualGood>, CallbackContext, MunerisException> handler) { this.handler = handler; }
    }

    public class VirtualGoodAlreadyOwnedException : MunerisException
    {
        public VirtualGoodAlreadyOwnedException(string message) : base(message) { }
    }

    public class PurchaseCancelledException : MunerisException
    {
        public PurchaseCancelledException(string message) : base(message) { }
    }

    public class PriceAndCurrency
    {
        private string price;
        internal PriceAndCurrency(string price) { this.price = price; }
        public string getPrice() { return price; }
        public string getCurrency() { return "USD"; }
        public override string ToString() { return price + " USD"; }
    }

    /// <summary>The store's display price, e.g. "$0.99".</summary>
    public class AppStoreLocalizedData
    {
        private string price;
        internal AppStoreLocalizedData(string price) { this.price = price; }
        public PriceAndCurrency getPriceAndCurrency() { return new PriceAndCurrency("$" + price); }
    }

    public class VirtualGood
    {
        internal string sku;
        internal VirtualGood(string sku) { this.sku = sku; }
        public string getSku() { return sku; }
        public string getName() { return sku; }
        public PriceAndCurrency getPriceAndCurrency() { return new PriceAndCurrency(VirtualGoods.Product(sku)[0]); }
        public AppStoreLocalizedData getAppStoreLocalizedData() { return new AppStoreLocalizedData(VirtualGoods.Product(sku)[0]); }
        public Command purchase() { return new Command(() => VirtualGoods.Purchase(this)); }
    }

    public class FindCommand
    {
        private List<string> skus = new List<string>();
        private IFindVirtualGoodsCallbackDelegates callback;

        public FindCommand setSkus(List<string> skus) { this.skus = new List<string>(skus); return this; }
        public FindCommand setCallback(IFindVirtualGoodsCallbackDelegates callback) { this.callback = callback; return this; }

        public void execute()
        {
            List<VirtualGood> goods = new List<VirtualGood>();
            foreach (string sku in skus)
                goods.Add(new VirtualGood(sku));
            SdkCallbackQueue.Post(() => callback.handler(goods, new CallbackContext(), null));
        }
    }

    public static class VirtualGoods
    {
        /// <summary>Test-only switch: while true (a test's own code sets it), purchases are paid.</summary>
        public static bool PayForTests = false;

        /// <summary>SKU -> price (USD), virtual item delivered, quantity, "c" if consumable; others: 0.99, one item named after the SKU.</summary>
        private static readonly Dictionary<string, string[]> Catalogue = new Dictionary<string, string[]>()
        {
            { "package01", new[] { "0.99", "Gems", "20", "c" } },
            { "package02", new[] { "4.99", "Gems", "110", "c" } },
            { "package03", new[] { "9.99", "Gems", "240", "c" } },
            { "package04", new[] { "19.99", "Gems", "500", "c" } },
            { "package05", new[] { "49.99", "Gems", "1400", "c" } },
            { "supercharge04", new[] { "2.99", "DoubleGemsForever", "1", "" } },
            { "supercharge05", new[] { "4.99", "DoubleNotesForever", "1", "" } },
            { "premiumspin", new[] { "0.99", "Spin", "1", "c" } },
        };

        private static List<string> owned = new List<string>();

        internal static string[] Product(string sku)
        {
            string[] product;
            return Catalogue.TryGetValue(sku, out product) ? product : new[] { "0.99", sku, "1", "c" };
        }

        public static FindCommand find() { return new FindCommand(); }

        public static Command restore()
        {
            return new Command(() =>
            {
                List<VirtualGood> goods = new List<VirtualGood>();
                foreach (string sku in owned)
                    goods.Add(new VirtualGood(sku));
                Debug.Log("[Muneris stand-in] restore: " + goods.Count + " good(s) owned");
                SdkCallbackQueue.Post(() =>
                {
                    foreach (IRestoreVirtualGoodsCallbackDelegates c in Callbacks.Of<IRestoreVirtualGoodsCallbackDelegates>())
                        c.handler(goods, new CallbackContext(), null);
                });
            });
        }

        internal static void Purchase(VirtualGood good)
        {
            string[] product = Product(good.sku);
            MunerisException exception = null;
            if (!PayForTests)
                exception = new MunerisException("Payment declined (billing stand-in: unpaid) for " + good.sku);
            else if (owned.Contains(good.sku))
                exception = new VirtualGoodAlreadyOwnedException("Item Already Owned: " + good.sku);
            else if (product[3] != "c")
                owned.Add(good.sku);
            Debug.Log("[Muneris stand-in] purchase " + good.sku + ": " + (exception == null ? "paid" : exception.Message));
            SdkCallbackQueue.Post(() =>
            {
                foreach (IPurchaseVirtualGoodCallbackDelegates c in Callbacks.Of<IPurchaseVirtualGoodCallbackDelegates>())
                    c.handler(good, new CallbackContext(), exception);
                if (exception != null)
                    return;
                VirtualItemBundleMessage message = new VirtualItemBundleMessage(new VirtualItemBundle(new VirtualItemAndQuantity(new VirtualItem(product[1]), int.Parse(product[2]))));
                foreach (IReceiveVirtualItemBundleMessageCallbackDelegates c in Callbacks.Of<IReceiveVirtualItemBundleMessageCallbackDelegates>())
                    c.handler(message);
            });
        }
    }
}

namespace Muneris.Appevent
{
    public class AppEventCommand
    {
        private string name;
        private Dictionary<string, string> parameters;

        internal AppEventCommand(string name) { this.name = name; }

        public AppEventCommand setParameters(Dictionary<string, string> parameters) { this.parameters = parameters; return this; }

        public void execute()
        {
            string text = name;
            if (parameters != null)
                foreach (KeyValuePair<string, string> pair in parameters)
                    text += " " + pair.Key + "=" + pair.Value;
            Debug.Log("[Muneris stand-in] app event: " + text);
            TakeoverEvent takeoverEvent = new TakeoverEvent();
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
        public static AppEventCommand report(string name) { return new AppEventCommand(name); }
    }
}

namespace Muneris.Takeover
{
    public interface ITakeoverCallback
    {
        void onStartTakeoverRequest(TakeoverEvent takeoverEvent);
        void onEndTakeoverRequest(TakeoverEvent takeoverEvent);
    }

    public class TakeoverEvent { }

    /// <summary>A loaded takeover; the stand-in never loads one.</summary>
    public class TakeoverResponse
    {
        public void showBuiltInView() { }
    }
}

namespace Muneris.Pushnotification
{
    public enum PushNotificationServiceProvider { Local }

    public class IRegisterPushNotificationCallbackDelegates : ICallback
    {
        internal Action<string, PushNotificationServiceProvider, MunerisException> handler;
        public IRegisterPushNotificationCallbackDelegates(Action<string, PushNotificationServiceProvider, MunerisException> handler) { this.handler = handler; }
    }

    public static class PushNotifications
    {
        public static Command registerDevice()
        {
            return new Command(() => SdkCallbackQueue.Post(() =>
            {
                foreach (IRegisterPushNotificationCallbackDelegates c in Callbacks.Of<IRegisterPushNotificationCallbackDelegates>())
                    c.handler("local-push-registration", PushNotificationServiceProvider.Local, null);
            }));
        }
    }
}
