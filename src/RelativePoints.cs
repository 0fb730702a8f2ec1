/*
 * Caches two camera-derived points in Awake and exposes them to other scripts through a static
 * Instance.
 */
using UnityEngine;

/// <summary>
/// Main ეკრანის მნიშვნელოვანი წერტილები, რომელთა დამახსოვრებას აზრი აქვს, აქ ხდება
/// </summary>
public class RelativePoints : MonoBehaviour {

	[SerializeField]
	private Camera mainCamera;
	[SerializeField]
	private Transform center;

	private Vector3 centerPosition;
	public Vector3 CenterPosition 
	{ 
		get 
		{ 
			return centerPosition; 
		} 
	}
	private Vector3 screenZoreToWorld;
	public Vector3 ScreenZoreToWorld
	{
		get 
		{ 
			return screenZoreToWorld; 
		}
	}

	public static RelativePoints Instance;

	/// <summary>
	/// Both values are computed only here, so they go stale if the camera or center moves later,
	/// and readers must run after this Awake.
	/// </summary>
	private void Awake()
	{
		Instance = this;
		centerPosition = mainCamera.WorldToScreenPoint(center.position);
		screenZoreToWorld = mainCamera.ScreenToWorldPoint(Vector3.zero);
	}
}
