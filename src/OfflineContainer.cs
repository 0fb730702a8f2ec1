/*
 * Holds an offline container's id, name, icon, cost and modifier, read from a JSON node by SetData
 * and exposed read-only. An instance made with the parameterless constructor keeps defaults until
 * SetData runs.
 */
using UnityEngine;
using SimpleJSON;

public class OfflineContainer : GameDataObject
{

  int id;
  string name;
  string iconName;
  double cost;
  double modifier;

  public OfflineContainer()
  {

  }

  public OfflineContainer(JSONNode data)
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

  public string IconName
  {
    get
    {
      return iconName;
    }
  }

  public double Cost
  {
    get
    {
      return cost;
    }
  }

  public double Modifier
  {
    get
    {
      return modifier;
    }
  }

  /// <summary>
  /// Each call overwrites all five fields.
  /// </summary>
  public void SetData(JSONNode data)
  {
    id = data["id"].AsInt;
    name = data["name"];
    iconName = data["iconName"];
    cost = data["cost"].AsDouble;
    modifier = data["modifier"].AsDouble;
  }
}
