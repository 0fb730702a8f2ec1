/*
 * Holds an order and an id read as integers from a JSON node, exposed read-only.
 */
using UnityEngine;
using SimpleJSON;
using UnityEngine.Events;

public class PresetTask
{
    private int order;
    private int id;

    public PresetTask(JSONNode data)
    {
        order = data["order"].AsInt;
        id = data["id"].AsInt;
    }

    public int Order
    {
        get { return order; }
    }

    public int Id
    {
        get { return id; }
    }
}
