/*
 * Stores a string dictionary in one PlayerPrefs entry as 'key#value' pairs joined by commas, and
 * reads it back into a new dictionary that is handed to a callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using SolmeRix;
using UnityEngine;

public class PlayerPrefsExtend:BaseManage<PlayerPrefsExtend> {
    private const string PlayerConfig = "playerData";

    public void GetValue(Action<Dictionary<string, string>> callBack) {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        string playerJson = PlayerPrefs.GetString(PlayerConfig, string.Empty);
        if(!string.IsNullOrEmpty(playerJson)) {
            var values = playerJson.Split(',');
            for(int i = 0; i < values.Length; i++) {
                if(!string.IsNullOrEmpty(values[i])) {
                    var temp = values[i].Split('#');
                    // Each nonempty entry must contain '#', and a key stored twice makes Add
                    // throw, so keys and values must not contain ',' or '#'.
                    dic.Add(temp[0], temp[1]);
                }
            }
        }

        if(callBack != null) {
            callBack(dic);
        }
    }

    public void Save(Dictionary<string, string> dic) {
        StringBuilder stringBuilder = new StringBuilder();
        foreach(var item in dic) {
            // The 's' format has no effect on strings. {lv:3, score:120} builds ',lv#3,score#120',
            // and the leading comma is removed before saving.
            stringBuilder.Append(string.Format(",{0:s}#{1:s}", item.Key, item.Value));
        }
        // An empty dictionary saves nothing, so the previously stored entry stays.
        if(!string.IsNullOrEmpty(stringBuilder.ToString())) {
            stringBuilder.Remove(0, 1);
            PlayerPrefs.SetString(PlayerConfig, stringBuilder.ToString());
        }
    }

    IEnumerator Request_WWW(string getUrl, WWWForm wwForm, Action<string> callBack = null) {
        WWW www = new WWW(getUrl, wwForm);
        yield return www;
        if(string.IsNullOrEmpty(www.error) && callBack != null) {
            callBack(www.text);
        }
    }
}
