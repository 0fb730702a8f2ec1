/*
 * Adds a positive/negative flag and a second probability, both read from JSON after the base
 * fields. GetProbability returns that second value when isAdv is true and the base probability
 * otherwise.
 */
using UnityEngine;
using SimpleJSON;

public class EventCardEffect : BasicEffect {
  bool isPositive;
  public bool IsPositive { get { return isPositive; } }
  float advProbability;

  public EventCardEffect() { }

  public EventCardEffect(JSONNode data) {
    SetData(data);
  }

  public override float GetProbability(bool isAdv) {
    if (isAdv)
      return advProbability;
    else
      return base.GetProbability(isAdv);
  }

  public override void SetData(JSONNode data)
  {
    base.SetData(data);
    isPositive = data["isPositive"].AsBool;
    advProbability = data["advProbability"].AsFloat;
  }
}
