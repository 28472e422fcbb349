/*
 * The game's ad manager: logs which placement asks for an ad and hands the request to NativeConnect,
 * banner to showBanner, interstitial to showBlock and reward video to showVideo. The callbacks
 * receive the native side's answer, "True" or "False".
 */
using System;
using UnityEngine;

public class AdMgr
{
    private static AdMgr _instance;
    public static AdMgr Instance
    {
        get
        {
            if (_instance == null) {
                _instance = new AdMgr();
            }
            return _instance;
        }
    }

    /// <summary>
    /// 横幅广告
    /// </summary>
    public void ShowBannerAd(string path)
    {
        Debug.Log("Banner ad:" + path);
        NativeConnect.Connect.showBanner();
    }

    /// <summary>
    /// 插屏广告
    /// </summary>
    public void ShowInterAd(string path, Action<string> callBack = null)
    {
        Debug.Log("Interstitial ad:" + path);
        NativeConnect.Connect.showBlock(callBack);
    }

    /// <summary>
    /// 激励视频广告
    /// </summary>
    public void ShowRewardVideoAd(string path, Action<string> callBack)
    {
        Debug.Log("Reward video ad:" + path);
        NativeConnect.Connect.showVideo(callBack);
    }
}
