/// <summary>
/// The application's bundle version (Unity's build writes it from the player settings).
/// </summary>
public static class CurrentBundleVersion
{
    public static readonly string version = "1.2.1";
}
