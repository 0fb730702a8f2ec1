/*
 * Describes a game effect that is filled either from a JSON node or from explicit arguments. Both
 * SetData overloads set the same nine fields, and the properties expose them read-only. Subclasses
 * override the virtual JSON SetData, call the base first and then read extra keys. They also
 * override GetProbability to return a different probability.
 */
using UnityEngine;
using SimpleJSON;

public class BasicEffect : GameDataObject {
  int id;
  public int Id { get { return id; } }
  string name;
  public string Name { get { return name; } }
  string description;
  public string Description { get { return description; } }
  string iconName;
  public string IconName { get { return iconName; } }

  int effectType;
  public int EffectType { get { return effectType; } }

  float probability;
  /// <summary>
  /// The isAdv flag is ignored here and this version always returns the probability field, so only
  /// overriding classes give the flag a meaning.
  /// </summary>
  public virtual float GetProbability(bool isAdv = false) { return probability; }

  float effectValue;
  public float EffectValue { get { return effectValue; } }

  int effectPeriod;
  public int EffectPeriod { get { return effectPeriod; } }

  int effectSource;
  public int EffectSource { get { return effectSource; } }

  public BasicEffect() { }

  public BasicEffect(JSONNode data) {
    SetData(data);
  }

  public virtual void SetData(JSONNode data)
  {
    id = data["id"].AsInt;
    name = data["name"];
    description = data["description"];
    iconName = data["iconName"];
    effectType = data["effectType"].AsInt;
    probability = data["probability"].AsFloat;
    effectValue = data["effectValue"].AsFloat;
    effectPeriod = data["effectPeriod"].AsInt;
    effectSource = data["effectSource"].AsInt;
  }

  /// <summary>
  /// Needs no JSON node: "desc" goes to description and "pro" goes to probability, and every other
  /// argument goes to the field of the same name.
  /// </summary>
  public virtual void SetData(int id, string name, string desc, string iconName, int effectType, float pro, float effectValue, int effectPeriod, int effectSource) {
    this.id = id;
    this.name = name;
    this.description = desc;
    this.iconName = iconName;
    this.effectType = effectType;
    this.probability = pro;
    this.effectValue = effectValue;
    this.effectPeriod = effectPeriod;
    this.effectSource = effectSource;
  }
}
