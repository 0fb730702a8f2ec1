/*
 * Adds a second probability read from the "advProbability" key. GetProbability returns it when
 * isAdv is true and the base probability otherwise.
 */
using UnityEngine;
using SimpleJSON;

public class SpinEffect : BasicEffect {
  float advProbability;

  public SpinEffect() { }

  public SpinEffect(JSONNode data) {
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
    advProbability = data["advProbability"].AsFloat;
  }
}
