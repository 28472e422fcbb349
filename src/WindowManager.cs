/*
 * Creates each window once per WindowID and brings it to the front on every request. The first
 * request loads 'Windows/OS_W' plus the enum name; for example, Shop gives 'Windows/OS_WShop'. It
 * clones the prefab inactive, adds T, runs init and parents it under the scene's GameWindow
 * transform. Later requests hand back the cached window cast to T.
 */
using System.Collections.Generic;
using SolmeRix;
using UnityEngine;

public class WindowManager : SingleClass<WindowManager>{
    private Transform _gameWindow;
    private Transform gameWindow {
        get {
            if(_gameWindow == null) {
                _gameWindow = GameObject.Find("OSGame/GameCanvas/GameWindow").transform;
            }
            return _gameWindow;
        }
    }   

    //窗口列表
    private Dictionary<WindowID, GameWindow> _windowDic;
    private Dictionary<WindowID, GameWindow> windowDic
    {
        get {
            if (_windowDic == null) {
                _windowDic = new Dictionary<WindowID, GameWindow>();
            }
            return _windowDic;
        }
    }

    public void createWindow<T>(WindowID gwid, System.Action<T> callBack) where T : GameWindow{
        if (windowDic.ContainsKey(gwid)) {
            // A cached window of a different type becomes null after the 'as' cast.
            callBack(windowDic[gwid] as T);
        } else {
            windowDic.Add(gwid, null);
            var assetName = string.Format("OS_W{0:s}",gwid.ToString());
            var newWindow = ResourcesManage.Manage.loadAsset<GameObject>("Windows/", assetName);
            newWindow = GameObject.Instantiate<GameObject>(newWindow);
            newWindow.SetActive(false);

            var gw = newWindow.AddComponent<T>();
            gw.init();
            windowDic[gwid] = gw;
            windowDic[gwid].transform.SetParent(gameWindow, false);
            callBack(windowDic[gwid] as T);
        }
        // Moving the window to the last sibling draws it above the others under GameWindow.
        windowDic[gwid].transform.SetSiblingIndex(gameWindow.childCount);
    }
}
