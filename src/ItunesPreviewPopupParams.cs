using UnityEngine;
using CalviNor;

/// <summary>
/// The store song the preview popup shows and streams.
/// </summary>
public class ItunesPreviewPopupParams : PopupParams {
	public PGMusic.Song song;

	public ItunesPreviewPopupParams(GameObject prefab) : base(prefab) {
	}
}
