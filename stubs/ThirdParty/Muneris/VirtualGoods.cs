// Stand-in for Muneris billing (namespace Muneris.Virtualgood): finding the store's goods with
// prices, purchasing and restoring. Written from src/PluginWrapper.cs.
//
// - VirtualGoods.find() answers the SKUs asked with prices from the local Catalogue below (an
//   unknown SKU gets DefaultPrice). getPriceAndCurrency() is the plain price ("0.99", "USD") and
//   getAppStoreLocalizedData() the store's display price ("$0.99").
// - purchase().execute() answers UNPAID: the purchase callbacks get a MunerisException ("Payment
//   declined"), so the game tells the player the purchase failed. Only when a test's own code has
//   set VirtualGoods.PayForTests = true does a purchase pay: the purchase callbacks get no
//   exception, then the bought items arrive as a VirtualItemBundleMessage from SystemSource "iap"
//   (the game acknowledges it and the acknowledgment callbacks credit the items).
//   A non-consumable good (the supercharges) paid for this way is owned from then on (in memory):
//   buying it again answers VirtualGoodAlreadyOwnedException, and restore answers with it.
// - restore().execute() answers with the goods owned: none, unless paid for as above.
// All answers come on a later frame.
using System;
using System.Collections.Generic;
using Muneris.Messaging;
using Muneris.Virtualitem;
using UnityEngine;

namespace Muneris.Virtualgood
{
    public class IFindVirtualGoodsCallbackDelegates : ICallback
    {
        internal Action<List<VirtualGood>, CallbackContext, MunerisException> handler;

        public IFindVirtualGoodsCallbackDelegates(Action<List<VirtualGood>, CallbackContext, MunerisException> handler)
        {
            this.handler = handler;
        }
    }

    public class IPurchaseVirtualGoodCallbackDelegates : ICallback
    {
        internal Action<VirtualGood, CallbackContext, MunerisException> handler;

        public IPurchaseVirtualGoodCallbackDelegates(Action<VirtualGood, CallbackContext, MunerisException> handler)
        {
            this.handler = handler;
        }
    }

    public class IRestoreVirtualGoodsCallbackDelegates : ICallback
    {
        internal Action<List<VirtualGood>, CallbackContext, MunerisException> handler;

        public IRestoreVirtualGoodsCallbackDelegates(Action<List<VirtualGood>, CallbackContext, MunerisException> handler)
        {
            this.handler = handler;
        }
    }

    public class VirtualGoodAlreadyOwnedException : MunerisException
    {
        public VirtualGoodAlreadyOwnedException(string message) : base(message)
        {
        }
    }

    public class PurchaseCancelledException : MunerisException
    {
        public PurchaseCancelledException(string message) : base(message)
        {
        }
    }

    public class PriceAndCurrency
    {
        private string price;
        private string currency;

        internal PriceAndCurrency(string price, string currency)
        {
            this.price = price;
            this.currency = currency;
        }

        public string getPrice()
        {
            return price;
        }

        public string getCurrency()
        {
            return currency;
        }

        public override string ToString()
        {
            return price + " " + currency;
        }
    }

    public class AppStoreLocalizedData
    {
        private PriceAndCurrency priceAndCurrency;

        internal AppStoreLocalizedData(PriceAndCurrency priceAndCurrency)
        {
            this.priceAndCurrency = priceAndCurrency;
        }

        public PriceAndCurrency getPriceAndCurrency()
        {
            return priceAndCurrency;
        }
    }

    public class VirtualGood
    {
        private VirtualGoods.Product product;

        internal VirtualGood(VirtualGoods.Product product)
        {
            this.product = product;
        }

        internal VirtualGoods.Product Product { get { return product; } }

        public string getSku()
        {
            return product.Sku;
        }

        public string getName()
        {
            return product.Sku;
        }

        public PriceAndCurrency getPriceAndCurrency()
        {
            return new PriceAndCurrency(product.Price, VirtualGoods.Currency);
        }

        public AppStoreLocalizedData getAppStoreLocalizedData()
        {
            return new AppStoreLocalizedData(new PriceAndCurrency("$" + product.Price, VirtualGoods.Currency));
        }

        public PurchaseCommand purchase()
        {
            return new PurchaseCommand(this);
        }
    }

    public class FindCommand
    {
        private List<string> skus = new List<string>();
        private IFindVirtualGoodsCallbackDelegates callback;

        public FindCommand setSkus(List<string> skus)
        {
            this.skus = new List<string>(skus);
            return this;
        }

        public FindCommand setCallback(IFindVirtualGoodsCallbackDelegates callback)
        {
            this.callback = callback;
            return this;
        }

        public void execute()
        {
            List<VirtualGood> goods = new List<VirtualGood>();
            for (int i = 0; i < skus.Count; i++)
                goods.Add(new VirtualGood(VirtualGoods.Find(skus[i])));
            IFindVirtualGoodsCallbackDelegates cb = callback;
            SdkCallbackQueue.Post(() =>
            {
                if (cb != null)
                    cb.handler(goods, new CallbackContext(), null);
                else
                    foreach (IFindVirtualGoodsCallbackDelegates c in Callbacks.Of<IFindVirtualGoodsCallbackDelegates>())
                        c.handler(goods, new CallbackContext(), null);
            });
        }
    }

    public class PurchaseCommand
    {
        private VirtualGood good;

        internal PurchaseCommand(VirtualGood good)
        {
            this.good = good;
        }

        public void execute()
        {
            VirtualGoods.Product product = good.Product;
            MunerisException exception = null;
            if (!VirtualGoods.PayForTests)
                exception = new MunerisException("Payment declined: billing stand-in (unpaid) for " + product.Sku);
            else if (VirtualGoods.owned.Contains(product.Sku))
                exception = new VirtualGoodAlreadyOwnedException("Item Already Owned: " + product.Sku);
            else if (!product.Consumable)
                VirtualGoods.owned.Add(product.Sku);
            Debug.Log("[Muneris stand-in] purchase " + product.Sku + ": " + (exception == null ? "paid" : exception.Message));

            SdkCallbackQueue.Post(() =>
            {
                foreach (IPurchaseVirtualGoodCallbackDelegates c in Callbacks.Of<IPurchaseVirtualGoodCallbackDelegates>())
                    c.handler(good, new CallbackContext(), exception);
                if (exception == null)
                {
                    VirtualItemBundle bundle = new VirtualItemBundle(new VirtualItemAndQuantity(new VirtualItem(product.ItemId), product.Quantity));
                    VirtualItemBundleMessage message = new VirtualItemBundleMessage(bundle, new SystemSource("iap"), "");
                    foreach (IReceiveVirtualItemBundleMessageCallbackDelegates c in Callbacks.Of<IReceiveVirtualItemBundleMessageCallbackDelegates>())
                        c.handler(message);
                }
            });
        }
    }

    public class RestoreCommand
    {
        public void execute()
        {
            List<VirtualGood> goods = new List<VirtualGood>();
            for (int i = 0; i < VirtualGoods.owned.Count; i++)
                goods.Add(new VirtualGood(VirtualGoods.Find(VirtualGoods.owned[i])));
            Debug.Log("[Muneris stand-in] restore: " + goods.Count + " good(s) owned");
            SdkCallbackQueue.Post(() =>
            {
                foreach (IRestoreVirtualGoodsCallbackDelegates c in Callbacks.Of<IRestoreVirtualGoodsCallbackDelegates>())
                    c.handler(goods, new CallbackContext(), null);
            });
        }
    }

    public static class VirtualGoods
    {
        /// <summary>
        /// Test-only switch: false (the default) makes every purchase answer unpaid. A test sets it
        /// to true in its own code to have purchases paid; it stays so until set back.
        /// </summary>
        public static bool PayForTests = false;

        public const string Currency = "USD";
        public const string DefaultPrice = "0.99";

        internal class Product
        {
            public string Sku;
            public string Price;
            public string ItemId;
            public int Quantity;
            public bool Consumable;

            public Product(string sku, string price, string itemId, int quantity, bool consumable)
            {
                Sku = sku;
                Price = price;
                ItemId = itemId;
                Quantity = quantity;
                Consumable = consumable;
            }
        }

        /// <summary>The local catalogue: SKU -> price (USD), the virtual item it delivers and how many.</summary>
        private static readonly Dictionary<string, Product> Catalogue = new Dictionary<string, Product>()
        {
            { "package01", new Product("package01", "0.99", "Gems", 100, true) },
            { "package02", new Product("package02", "4.99", "Gems", 550, true) },
            { "package03", new Product("package03", "9.99", "Gems", 1200, true) },
            { "package04", new Product("package04", "19.99", "Gems", 2500, true) },
            { "package05", new Product("package05", "49.99", "Gems", 6500, true) },
            { "supercharge04", new Product("supercharge04", "2.99", "DoubleGemsForever", 1, false) },
            { "supercharge05", new Product("supercharge05", "2.99", "DoubleNotesForever", 1, false) },
            { "premiumspin", new Product("premiumspin", "0.99", "Spin", 1, true) },
        };

        internal static List<string> owned = new List<string>();

        /// <summary>An unknown SKU is a consumable of DefaultPrice delivering one item named after it.</summary>
        internal static Product Find(string sku)
        {
            Product product;
            if (Catalogue.TryGetValue(sku, out product))
                return product;
            return new Product(sku, DefaultPrice, sku, 1, true);
        }

        public static FindCommand find()
        {
            return new FindCommand();
        }

        public static RestoreCommand restore()
        {
            return new RestoreCommand();
        }
    }
}
