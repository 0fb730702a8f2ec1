/*
 * Holds a player's id, name, score and self flag, which are set once by the constructor and
 * exposed only through read-only getters.
 */
using UnityEngine;

/// <summary>
/// Player
/// 
/// </summary>
public struct Player 
{
	// ==================================== public ====================================
	public string Id
	{
		get
		{
			return id;
		}
	}

	public string Name
	{
		get
		{
			return name;
		}
	}

	public int Score
	{
		get
		{
			return score;
		}
	}
	
	public bool IsSelf
	{
		get
		{
			return isSelf;
		}
	}
	
	
	
	
	// ==================================== private ====================================
	private string id;
	private string name;
	private int score;
	private bool isSelf;

	/// <summary>
	/// isSelf defaults to false, so callers must pass true to mark the player as self.
	/// </summary>
	public Player(string id, string name, int score, bool isSelf = false)
	{
		this.id = id;
		this.name = name;
		this.score = score;
		this.isSelf = isSelf;
	}
}	
