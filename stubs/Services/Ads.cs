// Stand-in for the ad network SDK: ads are always ready; a rewarded ad is watched to its end and an interstitial
// closes, each on a later frame (Host.LateUpdate).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AdNetwork
{
    public static class Ads
    {
        // Closings waiting for a later frame, with the frame they were shown in.
        static List<KeyValuePair<int, Action>> pending = new List<KeyValuePair<int, Action>>();
        static bool hooked;

        public static bool IsRewardedReady()
        {
            return true;
        }

        public static void ShowRewarded(Action<bool> onClosed)
        {
            Debug.Log("Ad network: rewarded ad shown");
            Later(() =>
            {
                Debug.Log("Ad network: rewarded ad watched to its end and closed");
                onClosed(true);
            });
        }

        public static void ShowInterstitial(Action onClosed)
        {
            Debug.Log("Ad network: interstitial ad shown");
            Later(() =>
            {
                Debug.Log("Ad network: interstitial ad closed");
                onClosed?.Invoke();
            });
        }

        static void Later(Action action)
        {
            if (!hooked)
            {
                hooked = true;
                Host.LateUpdate += Tick;
            }
            pending.Add(new KeyValuePair<int, Action>(Time.frameCount, action));
        }

        static void Tick()
        {
            int now = Time.frameCount;
            List<KeyValuePair<int, Action>> due = pending.FindAll(p => p.Key < now);
            pending.RemoveAll(p => p.Key < now);
            foreach (KeyValuePair<int, Action> p in due)
            {
                p.Value();
            }
        }
    }
}
