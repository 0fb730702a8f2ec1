/*
 * Scales a popup's target open or closed over a set time, with progress shaped by an animation
 * curve. Open and Close only record the start and end scales, duration and curve. Update then
 * drives the scale each frame and fires the stored callback once the duration has passed. Enabling
 * the component resets the target to the closed scale.
 */
using UnityEngine;
using System.Collections;

public class GeneralPopupAnimation : MonoBehaviour {

	[SerializeField] private float openDuration = 0.2f;
	[SerializeField] private float closeDuration = 0.2f;
	[SerializeField] private float updatePeriod = 0.02f;

	[SerializeField] private Transform target;

	[SerializeField] private AnimationCurve inAnimationCurve;
	[SerializeField] private AnimationCurve outAnimationCurve;

	/// <summary>
	/// Closed means zero height; x and z stay at 1, so the popup collapses vertically.
	/// </summary>
	private Vector3 closeScale = new Vector3(1f, 0f, 1f);

	[SerializeField] private bool executeCallbackIfStopDuringAnimation;

	private IEnumerator animationThread;
	private bool isPlaying;
	private CalviNor.MethodVoid mCallback;
	private float mProgress;
	private Vector3 mCurrentScale;
	private Vector3 mTargetScale;
	private float mDuration;
	private AnimationCurve mCurve;

	void OnEnable() {
		target.localScale = closeScale;
	}

	public void Open() {
		Open(null);
	}

	public void Open(CalviNor.MethodVoid callback) {
		// A new animation replaces the pending callback; with this flag on, the interrupted
		// animation's callback runs first instead of being lost.
		if(isPlaying && executeCallbackIfStopDuringAnimation && mCallback != null) {
			mCallback();
		}

		// Starting from the current scale lets an Open that interrupts a Close continue from
		// partway.
		mCurrentScale = target.localScale;
		mTargetScale = Vector3.one;
		mCallback = callback;
		mDuration = openDuration;
		mCurve = inAnimationCurve;
		mProgress = 0;
		isPlaying = true;
	}

	public void Close() {
		Close(null);
	}

	public void Close(CalviNor.MethodVoid callback) {
		if(isPlaying && executeCallbackIfStopDuringAnimation && mCallback != null) {
			mCallback();
		}

		mCallback = callback;
		mCurrentScale = target.localScale;
		mTargetScale = closeScale;
		mCallback = callback;
		mDuration = closeDuration;
		mCurve = outAnimationCurve;
		mProgress = 0;
		isPlaying = true;
	}

	void Update() {
		if(isPlaying) {
			if(mProgress < mDuration) {
				mProgress += Time.deltaTime;
				target.localScale = Vector3.Lerp(mCurrentScale, mTargetScale, mCurve.Evaluate(mProgress / mDuration));
			} else {
				// Progress may overshoot the duration on the last frame; evaluating at 1 lands
				// exactly on the curve's end.
				target.localScale = Vector3.Lerp(mCurrentScale, mTargetScale, mCurve.Evaluate(1f));
				if(mCallback != null) {
					mCallback();
					// Cleared so a later interruption cannot run it a second time.
					mCallback = null;
				}
				isPlaying = false;
			}
		}
	}
}
