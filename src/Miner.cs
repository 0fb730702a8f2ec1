/*
 * Holds a miner's id, name, icon, cost, modifier and building level, read from a JSON node by
 * SetData and exposed read-only. An instance made with the parameterless constructor keeps every
 * field at its default until SetData is called.
 */
using UnityEngine;
using SimpleJSON;

public class Miner : GameDataObject
{

  int id;
  string name;
  string iconName;
  double cost;
  double modifier;
  int buildingLevel;

  public Miner()
  {

  }

  public Miner(JSONNode data)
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

  public int BuildingLevel
  {
    get
    {
      return buildingLevel;
    }
  }

  /// <summary>
  /// Each call overwrites all six fields.
  /// </summary>
  public void SetData(JSONNode data)
  {
    id = data["id"].AsInt;
    name = data["name"];
    iconName = data["iconName"];
    cost = data["cost"].AsDouble;
    modifier = data["modifier"].AsDouble;
    buildingLevel = data["buildingLevel"].AsInt;
  }

}
