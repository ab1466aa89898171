// Stand-in for the phone: Unity's Java bridge (AndroidJavaClass, AndroidJavaObject) and the game's
// Android activity behind "com.unity3d.player.UnityPlayer".currentActivity, with the banner,
// interstitial, reward video, native ads, analytics, vibration and rating that the scripts call.
// No device, ad network or analytics service is reached: each call does its part here, what a
// person would notice is reported to the host, and answers go back as the device sends them, by
// object and method name (Engine.UnitySendMessage).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

namespace UnityEngine
{
    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }

    public class AndroidJavaObject : IDisposable
    {
        readonly object target;

        internal AndroidJavaObject(object target) { this.target = target; }

        public void Call(string methodName, params object[] args) { Run(methodName, args); }

        public ReturnType Call<ReturnType>(string methodName, params object[] args) { return (ReturnType)Run(methodName, args); }

        object Run(string methodName, object[] args)
        {
            var method = target == null ? null : Engine.FindMethod(target.GetType(), methodName, args.Length);
            if (method == null || !method.IsPublic) throw new AndroidJavaException("java.lang.NoSuchMethodError: " + methodName);
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                throw new AndroidJavaException(e.InnerException.Message);
            }
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        readonly string className;

        public AndroidJavaClass(string className) : base(null) { this.className = className; }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            if (className != "com.unity3d.player.UnityPlayer" || fieldName != "currentActivity")
                throw new AndroidJavaException("java.lang.NoSuchFieldError: " + className + "." + fieldName);
            return (FieldType)(object)new AndroidJavaObject(Device.GameActivity.Current);
        }
    }
}

namespace Device
{
    /// <summary>The activity's methods, by the names the scripts call.</summary>
    public class GameActivity
    {
        public static GameActivity Current;

        // A blank 1 x 1 PNG: the test ad's image.
        static readonly byte[] blankPng = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

        string nativeAdsPath;
        bool nativeAdLoaded;

        public bool bannerShown { get; private set; }

        public readonly List<string> analyticsEvents = new List<string>();

        public void ShowBanner(string unused) { bannerShown = true; }

        public void HideBanner(string unused) { bannerShown = false; }

        public void Eclipse_Reklame(string unused) { Engine.Report("interstitial ad shown"); }

        public void ImaLiVideoReward(string unused) { Engine.UnitySendMessage("AdManager", "IzAS_statusRewardVideo", "true"); }

        /// <summary>The video plays to its end.</summary>
        public void ShowRewardVide0(string unused)
        {
            Engine.Report("reward video played");
            Engine.UnitySendMessage("AdManager", "IzAS_OdgledaoVideo", "");
        }

        public void callFlurry_single(string analyticsEvent) { Record(analyticsEvent); }

        public void callFlurry(string nameAndValue) { Record(nameAndValue); }

        void Record(string analyticsEvent)
        {
            analyticsEvents.Add(analyticsEvent);
            Engine.Report("analytics: " + analyticsEvent);
        }

        public void Vibrate(string unused) { Engine.Report("vibrate"); }

        public void Rate(string unused) { Engine.Report("store page opened for rating"); }

        public void SetNativeAdsPath(string path) { nativeAdsPath = path; }

        /// <summary>Loads the test native ad: its image into the ads folder, its texts to the game.</summary>
        public void refresh_Native_AdMob()
        {
            File.WriteAllBytes(Path.Combine(nativeAdsPath, "mainImageNativeAd.png"), blankPng);
            nativeAdLoaded = true;
            Engine.UnitySendMessage("NativeADControl", "GetNativeAdContent", "Test ad*Install");
        }

        public bool IsNativeAdLoaded() { return nativeAdLoaded; }

        public void prikaziNativeP() { Engine.Report("native ad opened"); }

        public void DeleteNativeAdsContent()
        {
            File.Delete(Path.Combine(nativeAdsPath, "mainImageNativeAd.png"));
            nativeAdLoaded = false;
        }
    }
}
