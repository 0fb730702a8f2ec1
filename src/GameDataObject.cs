using SimpleJSON;

/// <summary>
/// A configuration record that DataCenter's generic loaders create and fill from JSON.
/// </summary>
public interface GameDataObject
{
    int Id { get; }
    void SetData(JSONNode data);
}
