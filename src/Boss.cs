/*
 * Holds a boss entry. SetData reads the id, name, icon name, health and stage from JSON. Stage and
 * health can also be changed later through their setters, as can weakness, pattern weakness and
 * reward. Those last three are never read from JSON, so they keep their default values until they
 * are assigned.
 */
using UnityEngine;
using SimpleJSON;

public class Boss : GameDataObject
{

  int id;
  string name;
  string iconName;
  int stage;
  double health;
  string weakness;
  Pattern patternWeakness;
  int reward;

  public Boss()
  {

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

  public int Stage
  {
    get
    {
      return stage;
    }
    set
    {
      this.stage = value;
    }
  }

  public double Health
  {
    get
    {
      return health;
    }
    set
    {
      this.health = value;
    }
  }

  public string Weakness
  {
    get
    {
      return weakness;
    }
    set
    {
      this.weakness = value;
    }
  }

  public Pattern PatternWeakness
  {
    get
    {
      return patternWeakness;
    }
    set
    {
      this.patternWeakness = value;
    }
  }

  public int Reward
  {
    get
    {
      return reward;
    }
    set
    {
      this.reward = value;
    }
  }

  /// <summary>
  /// No constructor takes a node, so a boss is built with the parameterless constructor and then
  /// given its data through this method.
  /// </summary>
  public void SetData(JSONNode data)
  {
    id = data["id"].AsInt;
    name = data["name"];
    iconName = data["iconName"];
    health = data["health"].AsDouble;
    stage = data["stage"].AsInt;
  }
}
