/*
 * Thin static bridge from game code to methods on the Android activity: each call, outside the
 * editor, looks up UnityPlayer's currentActivity and invokes a named Java method with one string.
 * Two static flags track the reward video. CheckIfVideoAvailable asks only while isVideoAvailable
 * is false, and IzAS_statusRewardVideo sets it. ShowRewardVideo clears both flags before showing,
 * and IzAS_OdgledaoVideo or IzAS_PrekinutVideo then record whether the video was watched to the
 * end. The instance methods ignore their string argument.
 */
using UnityEngine;

public class AdManager : MonoBehaviour
{
    /// <summary>
    /// Only IzAS_statusRewardVideo sets this and only ShowRewardVideo clears it, so after one video
    /// is shown, availability must be asked for again.
    /// </summary>
    public static bool isVideoAvailable;
    /// <summary>
    /// Read after ShowRewardVideo: it stays false until IzAS_OdgledaoVideo runs, and
    /// IzAS_PrekinutVideo puts it back to false.
    /// </summary>
    public static bool didFinishWatchingVideo;

    public static void ShowBanner()
    {
        // In the editor no Java call is made, so this method and the other calls below do nothing
        // there. The using blocks dispose both Java references after every call.
        if (!Application.isEditor)
        {
            using (var cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    obj_Activity.Call("ShowBanner", string.Empty);
                }
            }
        }
    }

    public static void HideBanner()
    {
        if (!Application.isEditor)
        {
            using (var cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    obj_Activity.Call("HideBanner", string.Empty);
                }
            }
        }
    }

    public static void CheckIfVideoAvailable()
    {
        if (!Application.isEditor && !isVideoAvailable)
        {
            using (var cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    obj_Activity.Call("ImaLiVideoReward", string.Empty);
                }
            }
        }
    }

    public void IzAS_statusRewardVideo(string s)
    {
        isVideoAvailable = true;
    }

    public static void ShowRewardVideo()
    {
        // Both flags are reset first, in the editor too, so a completion reported for an earlier
        // video cannot count for this one.
        isVideoAvailable = false;
        didFinishWatchingVideo = false;
        if (!Application.isEditor)
        {
            using (var cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    obj_Activity.Call("ShowRewardVide0", string.Empty);
                }
            }
        }
    }

    public static void ShowInterstitial()
    {
        if (!Application.isEditor)
        {
            using (var cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (var obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    obj_Activity.Call("Eclipse_Reklame", string.Empty);
                }
            }
        }
    }

    public static void FlurrySingle(string _event)
    {
        if (!Application.isEditor)
        {
            using (var cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (var obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    obj_Activity.Call("callFlurry_single", _event);
                }
            }
        }
        // Logged on every platform, including the editor, where no Java call is made.
        Debug.Log(_event);
    }

    public static void FlurryStackedEvent(string _eventName, string _event)
    {
        if (!Application.isEditor)
        {
            using (var cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (var obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    // Both parts travel as one string joined by "***", so ("Level", "Start")
                    // becomes "Level***Start".
                    obj_Activity.Call("callFlurry", _eventName + "***" + _event);
                }
            }
        }
    }

    public void IzAS_OdgledaoVideo(string s)
    {
        // Set before the Java call so the flag changes in the editor too.
        didFinishWatchingVideo = true;
        if (!Application.isEditor)
        {
            using (var cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (var obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    obj_Activity.Call("callFlurry_single", "Odgledan Reward Video");
                }
            }
        }
        Debug.Log("           Odgledan video do kraja!!!!!!!");
    }
    public void IzAS_PrekinutVideo(string s)
    {
        didFinishWatchingVideo = false;
        Debug.Log("             Prekinut video    !!!!!!!");
    }
}
