/*
 * Holds a task's id, description and quest progress text, read from JSON either through the data
 * constructor or by calling SetData later on an empty instance.
 */
using UnityEngine;
using SimpleJSON;

public class Task : GameDataObject {
    private int id;
    private string description;
    private string questProgress;
    public Task() : base()
    {
    }

    public Task(JSONNode data) : base()
    {
        SetData(data);
    }

    public int Id
    {
        get
        {
            return id;
        }
    }

    public string Description
    {
        get
        {
            return description;
        }
    }

    public string QuestProgress
    {
        get
        {
            return questProgress;
        }
    }

    /// <summary>
    /// Each call overwrites all three fields, so it can refresh an existing task.
    /// </summary>
    public void SetData(JSONNode data)
    {
        this.id = data["id"].AsInt;
        this.description = data["description"];
        this.questProgress = data["questProgress"];
    }
}
