// Stand-in for Muneris messaging (namespaces Muneris.Messaging and Muneris.Virtualitem): the
// message that delivers bought items and its acknowledgment. Written from src/PluginWrapper.cs.
// The stand-in sends such a message only after a paid purchase (see VirtualGoods.cs); when the
// game acknowledges it, the acknowledgment callbacks are answered (no exception) on a later frame.
using System;
using System.Collections.Generic;
using Muneris.Virtualitem;
using UnityEngine;

namespace Muneris.Messaging
{
    public interface ISourceAddress
    {
    }

    /// <summary>A message sent by the system itself; purchases come from system id "iap".</summary>
    public class SystemSource : ISourceAddress
    {
        private string systemId;

        public SystemSource(string systemId)
        {
            this.systemId = systemId;
        }

        public string getSystemId()
        {
            return systemId;
        }
    }

    public class IReceiveVirtualItemBundleMessageCallbackDelegates : ICallback
    {
        internal Action<VirtualItemBundleMessage> handler;

        public IReceiveVirtualItemBundleMessageCallbackDelegates(Action<VirtualItemBundleMessage> handler)
        {
            this.handler = handler;
        }
    }

    public class ISendVirtualItemBundleAcknowledgmentCallbackDelegates : ICallback
    {
        internal Action<VirtualItemBundleAcknowledgment, VirtualItemBundleAcknowledgment, CallbackContext, MunerisException> handler;

        public ISendVirtualItemBundleAcknowledgmentCallbackDelegates(Action<VirtualItemBundleAcknowledgment, VirtualItemBundleAcknowledgment, CallbackContext, MunerisException> handler)
        {
            this.handler = handler;
        }
    }

    public class VirtualItemBundleMessage
    {
        private VirtualItemBundle bundle;
        private ISourceAddress source;
        private string text;

        public VirtualItemBundleMessage(VirtualItemBundle bundle, ISourceAddress source, string text)
        {
            this.bundle = bundle;
            this.source = source;
            this.text = text;
        }

        public VirtualItemBundle getVirtualItemBundle()
        {
            return bundle;
        }

        public ISourceAddress getSource()
        {
            return source;
        }

        public string getText()
        {
            return text;
        }

        public SendAcknowledgmentCommand sendAcknowledgment()
        {
            return new SendAcknowledgmentCommand(this);
        }
    }

    public class VirtualItemBundleAcknowledgment
    {
        private VirtualItemBundleMessage message;

        public VirtualItemBundleAcknowledgment(VirtualItemBundleMessage message)
        {
            this.message = message;
        }

        public VirtualItemBundleMessage getMessage()
        {
            return message;
        }
    }

    public class SendAcknowledgmentCommand
    {
        private VirtualItemBundleMessage message;

        internal SendAcknowledgmentCommand(VirtualItemBundleMessage message)
        {
            this.message = message;
        }

        public void execute()
        {
            Debug.Log("[Muneris stand-in] acknowledged " + message.getVirtualItemBundle());
            VirtualItemBundleAcknowledgment ack = new VirtualItemBundleAcknowledgment(message);
            SdkCallbackQueue.Post(() =>
            {
                foreach (ISendVirtualItemBundleAcknowledgmentCallbackDelegates c in Callbacks.Of<ISendVirtualItemBundleAcknowledgmentCallbackDelegates>())
                    c.handler(ack, ack, new CallbackContext(), null);
            });
        }
    }
}

namespace Muneris.Virtualitem
{
    public class VirtualItem
    {
        private string id;

        public VirtualItem(string id)
        {
            this.id = id;
        }

        public string getVirtualItemId()
        {
            return id;
        }

        public string getName()
        {
            return id;
        }
    }

    public class VirtualItemAndQuantity
    {
        private VirtualItem item;
        private int quantity;

        public VirtualItemAndQuantity(VirtualItem item, int quantity)
        {
            this.item = item;
            this.quantity = quantity;
        }

        public VirtualItem getVirtualItem()
        {
            return item;
        }

        public int getQuantity()
        {
            return quantity;
        }
    }

    public class VirtualItemBundle
    {
        private List<VirtualItemAndQuantity> items;

        public VirtualItemBundle(params VirtualItemAndQuantity[] items)
        {
            this.items = new List<VirtualItemAndQuantity>(items);
        }

        public List<VirtualItemAndQuantity> getVirtualItemAndQuantities()
        {
            return items;
        }

        /// <summary>Example: "VirtualItemBundle[Gems x100]".</summary>
        public override string ToString()
        {
            string s = "VirtualItemBundle[";
            for (int i = 0; i < items.Count; i++)
                s += (i > 0 ? ", " : "") + items[i].getVirtualItem().getVirtualItemId() + " x" + items[i].getQuantity();
            return s + "]";
        }
    }
}
