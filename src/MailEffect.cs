/*
 * Adds a condition string, read from the JSON "condition" key after the base effect fields.
 */
using UnityEngine;
using SimpleJSON;

public class MailEffect : BasicEffect
{
  string condition;
  public string Condition { get { return condition; } }

  public MailEffect() { }

  public MailEffect(JSONNode data)
  {
    SetData(data);
  }

  public override void SetData(JSONNode data)
  {
    base.SetData(data);
    condition = data["condition"];
  }
}
