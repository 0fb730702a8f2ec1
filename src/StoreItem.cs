/*
 * Defines a purchasable store entry whose fields are all read from one JSON object by SetData,
 * which subclasses extend by calling the base version first. The currency type is derived from the
 * real-money price instead of being stored.
 */
using UnityEngine;
using SimpleJSON;

/// <summary>
/// Tells whether an item is paid with in-game premium currency or with real money.
/// </summary>
public enum StoreCurrency
{
    PremiumCurrency,
    RealCurrency
}

public class StoreItem : GameDataObject {

    private int id;
    private string name;
    private float price;
    private int premiumPrice;
    private int quantity;
    private string iconName;
    private bool consumable;
    private bool isPromoted;
    private string tagColor;
    private string promotionIcon;
    private string promotionDescription;
    private bool showIfAvailable;

    public StoreItem() : base()
    {
    }

    public StoreItem(JSONNode data): base()
    {
        SetData(data);
    }

    #region Properties

    public int Id
    {
        get 
        {
            return id;
        }
    }

    public string Name
    {
        get
        {
            return name;
        }
    }

    public float Price
    {
        get
        {
            return price;
        }
    }

    public int PremiumPrice
    {
        get
        {
            return premiumPrice;
        }
    }

    public int Quantity
    {
        get
        {
            return quantity;
        }
    }

    public string IconName
    {
        get
        {
            return iconName;
        }
    }

    public bool Consumable
    {
        get
        {
            return consumable;
        }
    }

    public bool IsPromoted
    {
        get
        {
            return isPromoted;
        }
    }

    public string TagColor
    {
        get
        {
            return tagColor;
        }
    }

    public string PromotionIcon
    {
        get
        {
            return promotionIcon;
        }
    }

    public string PromotionDescription
    {
        get
        {
            return promotionDescription;
        }
    }

    public bool ShowIfAvailable
    {
        get
        {
            return showIfAvailable;
        }
    }

    /// <summary>
    /// A price above zero means real money; zero or a negative price means premium currency. For
    /// example, 0.99 gives RealCurrency and 0 gives PremiumCurrency, whatever premiumPrice holds.
    /// </summary>
    public StoreCurrency CurrencyType
    {
        get
        {
            if (Price > 0)
            {
                return StoreCurrency.RealCurrency;
            }
            else
            {
                return StoreCurrency.PremiumCurrency;
            }
        }
    }
    #endregion


    /// <summary>
    /// Numeric and boolean fields use SimpleJSON's As conversions, and string fields use the node's
    /// implicit string conversion; subclass overrides call this first and then read their own keys.
    /// </summary>
    public virtual void SetData(JSONNode data)
    {
        this.id = data["id"].AsInt;
        this.name = data["name"];
        this.price = data["price"].AsFloat;
        this.premiumPrice = data["premiumPrice"].AsInt;
        this.quantity = data["quantity"].AsInt;
        this.iconName = data["iconName"];
        this.consumable = data["consumable"].AsBool;
        this.isPromoted = data["isPromoted"].AsBool;
        this.tagColor = data["tagColor"];
        this.promotionIcon = data["promotionIcon"];
        this.promotionDescription = data["promotionDescription"];
        this.showIfAvailable = data["showIfAvailable"].AsBool;
    }
}
