/*
 * Holds one achievement's definition read from a JSON node. SetData copies the id, name,
 * description, condition amount, progression flag and icon name into private fields, and the
 * read-only properties expose them. The parameterless constructor leaves every field at its
 * default until SetData is called.
 */
using UnityEngine;
using SimpleJSON;

public class Achievement : GameDataObject
{

  private int id;
  private string name;
  private string description;
  private int conditionAmount;
  private bool showProgression;
  private string iconName;

  public Achievement()
  {

  }

  public Achievement(JSONNode data)
  {
    SetData(data);
  }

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

  public int ConditionAmount
  {
    get
    {
      return conditionAmount;
    }
  }

  public bool ShowProgression
  {
    get
    {
      return showProgression;
    }
  }

  public string IconName
  {
    get
    {
      return iconName;
    }
  }

  /// <summary>
  /// Each call overwrites all six fields, so one instance can be reloaded from a new node.
  /// </summary>
  public void SetData(JSONNode data)
  {
    id = data["id"].AsInt;
    name = data["name"];
    description = data["description"];
    conditionAmount = data["conditionAmount"].AsInt;
    showProgression = data["showProgression"].AsBool;
    iconName = data["iconName"];
  }
}
