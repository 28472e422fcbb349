/*
 * Keeps a saved vibration flag, read as on only when 1 is stored or nothing has been saved.
 * playVibrator passes '30' to NativeConnect.vibrate only while the flag is on.
 */
using SolmeRix;
using UnityEngine;

public class VibratorManager : SingleClass<VibratorManager>
{
    private string PP_VIBRATOR__STATE = "ppVibratorState";
    /// <summary>
    /// 震动状态
    /// </summary>
    public bool vibratorState
    {
        get { return PlayerPrefs.GetInt(PP_VIBRATOR__STATE, 1).Equals(1); }
        set
        {
            var saveValue = (value) ? 1 : 0;
            PlayerPrefs.SetInt(PP_VIBRATOR__STATE, saveValue);
        }
    }

    public void playVibrator()
    {
        if(vibratorState)
            NativeConnect.Connect.vibrate("30");
    }
}
