/*
 * Holds saved-game metadata for Google Play Games as a plain value object: the constructor stores
 * all six values, and each property only returns its stored value, with no checks or conversions.
 */
using System;

public class CloudSaveMeta : GooglePlayGames.BasicApi.SavedGame.ISavedGameMetadata
{
	private bool isOpen;
	private string filename;
	private string description;
	private string coverImageURL;
	private TimeSpan totalTimePlayed;
	private DateTime lastModifiedTimestamp;
	/// <summary>
	/// Values are fixed at construction; nothing in the class changes them afterwards.
	/// </summary>
	public CloudSaveMeta (bool isOpen, string filename, string description, string coverImageURL, TimeSpan totalTimePlayed, DateTime lastModifiedTimestamp)
	{
			this.isOpen = isOpen;
			this.filename = filename;
			this.description = description;
			this.coverImageURL = coverImageURL;
			this.totalTimePlayed = totalTimePlayed;
			this.lastModifiedTimestamp = lastModifiedTimestamp;
	}
	public bool IsOpen { get { return isOpen; } }
	public string Filename { get { return filename; } }
	public string Description { get { return description; } }
	public string CoverImageURL  { get { return coverImageURL; } }
	public TimeSpan TotalTimePlayed { get { return totalTimePlayed; } }
	public DateTime LastModifiedTimestamp { get { return lastModifiedTimestamp; } }
	}
