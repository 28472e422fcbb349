// Stand-in for the ad/analytics SDK (MiliSdkUtil, GameExtension): there is no SDK here, so each
// event and ad request is logged, and an ad request answers that no ad was shown.
using System;
using UnityEngine;

public class MiliSdkUtil
{
    static MiliSdkUtil instance;

    public static MiliSdkUtil GetInstance() => instance ?? (instance = new MiliSdkUtil());

    public void LogEvent(string category, string label) => Debug.Log($"SDK event: {category} {label}");

    public void CreateAd(string name, Action<bool> callback)
    {
        Debug.Log($"SDK ad: {name}, no ad shown");
        callback?.Invoke(false);
    }
}

/// <summary>The SDK's settings for the revive button: its text and its video icon's file name.</summary>
public static class GameExtension
{
    public static string SettlementContinueBtnText(this MiliSdkUtil sdk) => "Continue";
    public static string SettlementContinueImg(this MiliSdkUtil sdk) => "video_icon.png";
}
