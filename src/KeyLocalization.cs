/*
 * Maps one key to two localization keys read from JSON: slot 0 comes from "theoreticalKey" and is
 * exposed as PlanetKey, and slot 1 comes from "generalKey" and is exposed as CharacterKey.
 */
using SimpleJSON;

public class KeyLocalization {
  string key;
  public string Key { get { return key; } }
  string[] localizationKeys;
  public string PlanetKey { get { return localizationKeys[0]; } }
  public string CharacterKey { get { return localizationKeys[1]; } }

  public KeyLocalization(JSONNode data) {
    key = data["key"];
    localizationKeys = new string[2] {
      data["theoreticalKey"],
      data["generalKey"]
    };
  }
}
