/*
 * Extends the store item with the id of the item that locks it and a bundle identifier, both read
 * after the base fields in the overridden SetData.
 */
using UnityEngine;
using SimpleJSON;

public class SuperCharge : StoreItem
{
    private int lockedByID;
    private string bundleID;

    public SuperCharge() : base()
    {
    }

    public SuperCharge(JSONNode data) : base()
    {
        SetData(data);
    }

    #region Properties

    public int LockedByID
    {
        get
        {
            return lockedByID;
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
        this.lockedByID = data["lockedByID"].AsInt;
        this.bundleID = data["bundleID"];
    }
}
