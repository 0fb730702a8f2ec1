/*
 * Requests one Android runtime permission through a Java requester class and exposes the outcome
 * as flags for callers to poll. GetPermission marks a check as running, clears the granted flag,
 * then builds the Java requester on the Android UI thread, passing the current activity, a
 * listener proxy and the permission string. When the Java side calls onComplete on the proxy, it
 * forwards to OnRequestComplete, which sets the granted flag, logs by reason code and ends the
 * check.
 */
using UnityEngine;

public class AndroidPermissionsGetter
{
    private string permission;

    private PermissionListnerProxy listenerProxy;
    /// <summary>
    /// Static, so it is shared by every instance and reads true while any request started by
    /// GetPermission is still waiting for its callback.
    /// </summary>
    private static bool _isCheckingPermission = false;
    private bool _isPermissionGranted = false;

    private AndroidJavaClass unityPlayer;
    private AndroidJavaObject currentActivity;
    private AndroidJavaObject permissionRequester;

    private static string debugLogPrefix = "[PermissionGetter]";

    public static bool isCheckingPermission
    {
        get
        {
            return _isCheckingPermission;
        }
    }

    public bool isPermissionGranted
    {
        get
        {
            return _isPermissionGranted;
        }
    }

    public AndroidPermissionsGetter(string permissionNeeded)
    {
        permission = permissionNeeded;
        listenerProxy = new PermissionListnerProxy(this);
    }

    public void GetPermission()
    {
        _isCheckingPermission = true;
        _isPermissionGranted = false;

        if (listenerProxy != null)
        {
            unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");   // java
            currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"); //获得currentActivity对象

            // The requester is created inside runOnUiThread, so permissionRequester is assigned
            // later on the Android UI thread, not before GetPermission returns.
            currentActivity.Call("runOnUiThread", new AndroidJavaRunnable(() => {   //Unity UI Thread
                permissionRequester = new AndroidJavaObject("CalviNor.PermissionHelper.PermissionRequester", currentActivity, listenerProxy, permission);

            }));
        }
    }

    private sealed class PermissionListnerProxy : AndroidJavaProxy
    {
        private readonly AndroidPermissionsGetter mOwner;
        /// <summary>
        /// The string names the Java listener interface this proxy implements; Java finds
        /// onComplete by name, so its name and parameters must stay as they are.
        /// </summary>
        public PermissionListnerProxy(AndroidPermissionsGetter owner) : base("CalviNor.PermissionHelper.PermissionRequester$Listener")
        {
            mOwner = owner;
        }

        public void onComplete(bool res, int reason)     // 对 应 java需 要 写 的 方 法
        {
            mOwner.OnRequestComplete(res, reason);
        }
    }

    private void OnRequestComplete(bool result, int reason)
    {
        // Reason codes that match no branch log nothing, but the granted flag and the end of the
        // check are still set.
        if (result)
        {
            _isPermissionGranted = true;

            // 0 user denied the permission
            // 1 permission has been granted, no user interaction required
            // 2 user granted the permission after one dialog is shown.
            // -1 requestcode invalid, requestcode must be 1000;
            if (reason == 2)
            {
                Debug.Log(debugLogPrefix + "Get " + permission + " request completed: permission has been granted");
            }
            else if (reason == 1)
            {
                Debug.Log(debugLogPrefix + "Get " + permission + " request completed: permission is granted");
            }
        }
        else
        {
            if (reason == 0)
            {
                Debug.Log(debugLogPrefix + "Get " + permission + " request completed: permission is denied by user");
            }
            else if (reason == -1)
            {
                Debug.Log(debugLogPrefix + "Get " + permission + " request completed: permission is denied because requestcode is not 1000");
            }
        }

        // Cleared last, so a caller that sees the check end can already read the final granted
        // value.
        _isCheckingPermission = false;
    }
}
