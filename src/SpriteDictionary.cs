/*
 * Maps sprite names to their index in an inspector-assigned array, so getImage finds sprites by
 * name.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpriteDictionary : MonoBehaviour {
	public static SpriteDictionary instance;
	public Sprite[] SpriteImage;
	private Dictionary<string, int> ImageIndex = new Dictionary<string, int> ();

	void Awake(){
		instance = this;
	}

	// Use this for initialization
	void Start () {
		// Null slots are skipped, and for a duplicate name the first index wins.
		for (int i = 0; i < SpriteImage.Length; i++) {
			if(SpriteImage[i] == null){
				continue;
			}

			if(ImageIndex.ContainsKey(SpriteImage[i].name)){
				continue;
			}
	
			ImageIndex.Add (SpriteImage[i].name, i);
		}
	}

	/// <summary>
	/// Unknown names return null, and so does every name before Start has filled the map.
	/// </summary>
	public Sprite getImage(string name){
		if (ImageIndex.ContainsKey (name)) {
			return SpriteImage [ImageIndex [name]];
		}
		return null;
	} 
}
