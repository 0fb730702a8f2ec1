/*
 * Handles Muneris takeover callbacks, logging each stage and showing a loaded takeover in its
 * built-in view. A static flag goes true when a request starts and false when it ends, so other
 * code can check whether one is loading.
 */
using UnityEngine;
using Muneris;
using Muneris.Takeover;


class MunerisTakeoverCallbacks : ICallback, ITakeoverCallback
{
	/// <summary>
	/// Static, so every instance shares it; only the start and end callbacks below change it.
	/// </summary>
	public static bool isLoadingTakeover = false;
	
    public void onStartTakeoverRequest(TakeoverEvent takeoverEvent)
    {
        Debug.Log("onStartTakeoverRequest");
		isLoadingTakeover = true;
    }
	
	
    //
    // Notifies when a Takeover has been successfully downloaded and ready for view
    // @param takeover <handle> to the takeover object
    //
    public void onLoadTakeover(TakeoverEvent takeoverEvent, TakeoverResponse takeoverResponse)
    {
        Debug.Log("onLoadTakeover");
        takeoverResponse.showBuiltInView();
    }


    public void onDismissTakeover(TakeoverEvent takeoverEvent)
    {
        Debug.Log("onDismissTakeover");
    }

    public void onFailTakeover(TakeoverEvent takeoverEvent, MunerisException exception)
    {
        Debug.Log("onFailTakeover");
    }

    public void onEndTakeoverRequest(TakeoverEvent takeoverEvent)
    {
        Debug.Log("onEndTakeoverRequest");
		isLoadingTakeover = false;
    }


}
