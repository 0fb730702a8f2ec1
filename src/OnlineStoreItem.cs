/*
 * Extends the store item with a description and a bundle identifier, both read from JSON after the
 * base fields in the overridden SetData.
 */
using SimpleJSON;
public class OnlineStoreItem : StoreItem
{
    private string desciption;
    private string bundleID;
    public OnlineStoreItem() : base()
    {
    }

    /// <summary>
    /// Runs the overridden SetData, so base and extra fields are filled together.
    /// </summary>
    public OnlineStoreItem(JSONNode data) : base()
    {
        SetData(data);
    }

    #region Properties
    public string Desciption
    {
        get
        {
            return desciption;
        }
    }

    public string BundleID
    {
        get
        {
            return bundleID;
        }
    }

    #endregion
    public override void SetData(JSONNode data)
    {
        base.SetData(data);
        this.desciption = data["desciption"];
        this.bundleID = data["bundleID"];
    }
}
