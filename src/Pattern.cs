/*
 * Holds a note pattern's id, difficulty and list of note lengths, filled from a JSON object by
 * SetData and mapped to a localisation key for display.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class Pattern : GameDataObject {

    private int id;
    private int difficulty;
    private List<int> noteList = new List<int>();

    #region Properties

    public int Id
    {
        get
        {
            return id;
        }
    }

    public List<int> NoteList
    {
        get
        {
            return noteList;
        }
    }

    public int Difficulty
    {
        get
        {
            return difficulty;
        }
    }

    public string DifficultyString
    {
        get
        {
            // Difficulty 1 maps to medium and 2 to hard; any other value, including 0, maps to
            // easy.
            switch (difficulty)
            {
                case 1:
                    return "txt_medium";

                case 2:
                    return "txt_hard";
                    
                default:
                    return "txt_easy";
            }
        }
    }

    #endregion

    public void SetData(JSONNode data)
    {
        id = data["id"].AsInt;
        difficulty = data["difficulty"].AsInt;

        // Lengths are appended to the list, which is not cleared first, so a second call adds to
        // the entries from the first.
        for (int i = 0; i < data["notes"].Count; i++)
        {
            noteList.Add(data["notes"][i]["length"].AsInt);
        }
    }
}
