/*
 * Routes platform calls through a single persistent component and delivers their results as string
 * callbacks keyed by event name. Each call method stores its callback under a fixed key with
 * addListener, then passes a 'key|payload' string to InvokeEvent. InvokeEvent splits that string
 * and runs the matching callback at once, on the same call stack. The flag properties return fixed
 * values, and postEvent checks its three strings before logging them and handing them on to
 * LogEvent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NativeConnect:MonoBehaviour {
    #region 单例
    private NativeConnect() { }
    private static NativeConnect _connect;

    public static NativeConnect Connect {
        get { 
            // The first read builds a named GameObject that survives scene loads, so every later
            // read returns the same component.
            if(_connect == null) {
                var go = new GameObject();
                go.name = "NativeConnect";
                _connect = go.AddComponent<NativeConnect>();
                DontDestroyOnLoad(go);
            }
            return _connect; 
        }
    }

    #endregion

    private Dictionary<string, Action<string>> eventCallBackDic = new Dictionary<string, Action<string>>();

    /// <summary>
    /// Only one callback per key is kept; registering again replaces the earlier one.
    /// </summary>
    public void addListener(string key, Action<string> callBack) {
        if(eventCallBackDic.ContainsKey(key)) {
            eventCallBackDic[key] = callBack;
        } else {
            eventCallBackDic.Add(key, callBack);
        }
    }

    public void InvokeEvent(string info) {
        // Splits on '|': 'Video|False' calls the Video listener with 'False', while 'Login' calls
        // the Login listener with an empty string. Pieces after the second are ignored, and keys
        // with no listener do nothing.
        var array = info.Split('|');
        if(eventCallBackDic.ContainsKey(array[0])) {
            eventCallBackDic[array[0]](array.Length >= 2 ? array[1] : string.Empty);
        }
    }

    #region Android API

    private const string AndroidConnectClassName = "com.AlsaVex.SDK.UnityConnect";
    private const string AndroidAdsClassName = "com.AlsaVex.SDK.AdsManager";
    private const string AndroidConfigClassName = "com.AlsaVex.FireBall.BuildConfig";
    /// <summary>
    /// 是否可以调用监听账号改变接口
    /// </summary>
    public bool UserAdjust {
        get {
            return false;
        }
    }
    /// <summary>
    /// 当前SDK是否带有接口调用
    /// </summary>
    public bool SDKChangeAccount {
        get {
            return false;
        }
    }
    /// <summary>
    /// 弹出信息
    /// </summary>
    /// <param name="str"></param>
    public void showToast(string str) {
    }
    /// <summary>
    /// 震吧
    /// </summary>
    /// <param name="str"></param>
    public void vibrate(string str) {
    }
    /// <summary>
    /// 关闭震动
    /// </summary>
    public void closeVibrate() {
    }
    /// <summary>
    /// 调用登陆
    /// </summary>
    /// <param name="info"></param>
    /// <param name="callbackLogin">登陆账户回调</param>
    /// <param name="callbackChangeAccount">切换账户回调</param>
    public void callLogin(string info, Action<string> callbackLogin, Action<string> callbackChangeAccount) {
        // A null callback leaves any listener already stored under the key in place.
        if (callbackLogin != null) {
            addListener("Login", callbackLogin);
        }
        if (callbackChangeAccount != null) {
            addListener("ChangeAccount", callbackChangeAccount);
        }
        // Fires Login with an empty payload before callLogin returns, so the callback runs
        // synchronously.
        InvokeEvent("Login");
    }
    /// <summary>
    /// 调用退出
    /// </summary>
    /// <param name="info"></param>
    /// <param name="callBackExit">退出回调</param>
    public void callExit(string info, Action<string> callBackExit) {
        if (callBackExit != null) {
            addListener("Exit", callBackExit);
        }
        InvokeEvent("Exit");
    }

    /// <summary>
    /// 调用切换账号
    /// </summary>
    /// <param name="info"></param>
    public void callChangeAccount(string info) {
        // Runs whatever listener callLogin last stored under ChangeAccount, with an empty payload.
        InvokeEvent("ChangeAccount");
    }

    /// <summary>
    /// 上传角色信息
    /// </summary>
    /// <param name="info">角色信息</param>
    public void callReportRoleInfo(string info) {
    }
    /// <summary>
    /// 调用支付
    /// </summary>
    /// <param name="payinfo">支付信息</param>
    public void callPay(string payinfo) {
    }
    /// <summary>
    /// 发布事件
    /// </summary>
    /// <param name="category">界面类型</param>
    /// <param name="action">点击类型</param>
    /// <param name="label">界面详细信息</param>
    public void postEvent(string category, string action, string label) {
        // Any null or empty argument is logged as an error and nothing is sent.
        if (string.IsNullOrEmpty(category) || string.IsNullOrEmpty(action) || string.IsNullOrEmpty(label)) {
            Debug.LogError("PostEvent parameter have null");
        } else {
            Debug.Log("New GA Event:" + category + "-" + action);
            // Action and label travel as one string: category 'Hall', action 'Click' and label
            // 'Start' send 'Hall' and 'Click:Start'.
            MiliSdkUtil.GetInstance().LogEvent(category, action + ":" + label);
        }
    }
    /// <summary>
    /// 打开横幅Banner
    /// </summary>
    public void showBanner() {
    }
    /// <summary>
    /// 关闭横幅Banner
    /// </summary>
    public void hideBanner() {
    }
    /// <summary>
    /// 打开全屏广告，显示失败返回黑屏Block
    /// </summary>
    /// <param name="callBackBlock">Block广告回调</param>
    public void showBlock(Action<string> callBackBlock) {
        if (callBackBlock != null) {
            addListener("Block", callBackBlock);
        }
        InvokeEvent("Block");
    }
    /// <summary>
    /// 视频广告是否加载完成
    /// </summary>
    public bool VideoState {
        get {
            return true;
        }
    }
    /// <summary>
    /// 打开视频广告
    /// </summary>
    /// <param name="callBackVideo">视频广告回调</param>
    public void showVideo(Action<string> callBackVideo) {
        if (callBackVideo != null) {
            addListener("Video", callBackVideo);
        }
        // The video listener always receives 'False' here, while VideoState reports true.
        InvokeEvent("Video|False");
    }
    #endregion
}
