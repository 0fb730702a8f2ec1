/*
 * Moves the object back and forth in an endless loop: out from its first local position by a fixed
 * offset along one curve, then back along another. Play starts a coroutine that steps once per
 * update period, Stop ends it, and Reset also forgets the remembered start.
 */
using UnityEngine;
using System.Collections;

public class MoveAnimation : MonoBehaviour {

	[SerializeField] private AnimationCurve down;
	[SerializeField] private float downTime = 0.2f;
	[SerializeField] private AnimationCurve up;
	[SerializeField] private float upTime = 0.2f;
	[SerializeField] private float updatePeriod = 0.02f;

	[SerializeField] private Vector3 distance;
	[SerializeField] private bool playOnEnable;

	private Vector3 original;
	private Vector3 target;
	private bool isInit;

	private IEnumerator thread;
	private bool isPlaying;

	void OnEnable() {
		if(playOnEnable) {
			Play();
		}
	}

	void OnDisable() {
		Stop();
	}

	public void Play() {
		if(isPlaying) {
			return;
		}

		// The base is captured only on the first Play, so replaying after a mid-move stop returns
		// to the same spot instead of drifting.
		if(!isInit) {
			original = transform.localPosition;
			target = original + distance;
			isInit = true;
		}

		isPlaying = true;

		transform.localPosition = original;

		// Times become whole step counts and the cast truncates: 0.2 / 0.03 gives 6 steps of 1/6
		// progress, covering about 0.18 seconds.
		int downStep = (int)(downTime / updatePeriod);
		int upStep = (int)(upTime / updatePeriod);
		thread = Playing(downStep, upStep);
		StartCoroutine(thread);
	}

	IEnumerator Playing(int downStep, int upStep) {
		float downIncrease = 1f / downStep;
		float upIncrease = 1f / upStep;
		while(true) {
			//down
			float progress = 0;
			for(int i = 0; i < downStep; ++i) {
				yield return new WaitForSeconds(updatePeriod);
				progress += downIncrease;
				transform.localPosition = Vector3.Lerp(original, target, down.Evaluate(progress));
			}

			// Snaps to the exact end, since the summed increments may fall short of 1.
			transform.localPosition = target;
			progress = 0;

			//up
			for (int i = 0; i < upStep; ++i) {
				yield return new WaitForSeconds(updatePeriod);
				progress += upIncrease;
				transform.localPosition = Vector3.Lerp(target, original, up.Evaluate(progress));
			}

			transform.localPosition = original;
		}
	}

	public void Stop() {
		if(isPlaying) {
			StopCoroutine(thread);
		}
		isPlaying = false;
	}

	public void Reset() {
		Stop();
		// The next Play re-reads the current position as its new base.
		isInit = false;
	}
}
