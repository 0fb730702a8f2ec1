/*
 * Holds an investment's data from JSON and prices each further purchase with geometric growth.
 */
using UnityEngine;
using System;
using SimpleJSON;

public class Investment : GameDataObject {

  int id;
  string name;
  string iconName;
  double baseCps;
  double cost;
  double priceModifier;

  public Investment() {

  }

  public Investment(JSONNode data) {
    SetData(data);
  }

  public int Id {
    get {
      return id;
    }
  }

  public string Name {
    get {
      return name;
    }
  }

  public string IconName {
    get {
      return iconName;
    }
  }

  public double BaseCps {
    get {
      return baseCps;
    }
  }

  public void SetData(JSONNode data) {
    id = data["id"].AsInt;
    name = data["name"];
    iconName = data["iconName"];
    baseCps = data["baseCps"].AsDouble;
    cost = data["cost"].AsDouble;
    priceModifier = data["priceModifier"].AsDouble;
  }

  /// <summary>
  /// Returns cost × priceModifier^ownedAmount. For example, cost 100, modifier 1.15 and 2 owned
  /// give 100 × 1.3225 = 132.25, and 0 owned gives the base cost.
  /// </summary>
  public double GetCost(int ownedAmount) {
    return Math.Pow(priceModifier, ownedAmount) * cost;
  }
}
