using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A set of sprites (a prefab under Resources/TableViewImages) looked up by sprite name.
/// </summary>
public class SpriteReference : MonoBehaviour
{
    [SerializeField]
    private Sprite[] sprites;

    private Dictionary<string, Sprite> spriteDictionary;

    /// <summary>
    /// Null slots are skipped; for a repeated name the first sprite is kept.
    /// </summary>
    public void GenerateSpriteDictionary()
    {
        spriteDictionary = new Dictionary<string, Sprite>();
        for (int i = 0; i < sprites.Length; i++)
        {
            if (sprites[i] != null && !spriteDictionary.ContainsKey(sprites[i].name))
                spriteDictionary.Add(sprites[i].name, sprites[i]);
        }
    }

    /// <summary>
    /// Null for an unknown name.
    /// </summary>
    public Sprite GetSpriteByName(string name)
    {
        Sprite sprite;
        if (spriteDictionary != null && spriteDictionary.TryGetValue(name, out sprite))
            return sprite;
        return null;
    }
}
