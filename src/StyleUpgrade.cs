/*
 * Holds a style upgrade's id, name, description, icon name, numeric condition and type string. All
 * of them are read once from a JSON object in the constructor. No setter or SetData writes them
 * afterward.
 */
using UnityEngine;
using SimpleJSON;

public class StyleUpgrade
{
    private int id;
    private string name;
    private string description;
    private string iconName;
    private int condition;
    private string type;

    /// <summary>
    /// Unlike the store types, this class does not derive from GameDataObject, so parsing happens
    /// only here.
    /// </summary>
    public StyleUpgrade(JSONNode data)
    {
        id = data["id"].AsInt;
        name = data["name"];
        description = data["description"];
        iconName = data["iconName"];
        condition = data["condition"].AsInt;
        type = data["type"];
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

    public string Description
    {
        get
        {
            return description;
        }
    }

    public string IconName
    {
        get
        {
            return iconName;
        }
    }

    public int Condition
    {
        get
        {
            return condition;
        }
    }

    public string Type
    {
        get
        {
            return type;
        }
    }

    #endregion
}
