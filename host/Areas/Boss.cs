using UnityEngine;

/// <summary>
/// The boss fight's objects in the InGame scene and its prefabs, plainest form (blank art).
/// </summary>
public static class BossArea
{
    public static void BuildInGame()
    {
    }

    public static void RegisterPrefabs()
    {
    }
}
