/*
 * The game's analytics calls: each posts one event, category, action and label, through
 * NativeConnect.postEvent.
 */
public class GA_Ctrl
{
    /// <summary>
    /// 关卡结果
    /// </summary>
    public static void Level(int level, bool isPass)
    {
        NativeConnect.Connect.postEvent("Level", isPass ? "Pass" : "Fail", level.ToString());
    }

    public static void click_Start()
    {
        NativeConnect.Connect.postEvent("Hall", "Click", "Start");
    }

    public static void click_Set()
    {
        NativeConnect.Connect.postEvent("Hall", "Click", "Setting");
    }

    public static void click_Vibrate()
    {
        NativeConnect.Connect.postEvent("Hall", "Click", "Vibrate");
    }

    public static void click_Sound()
    {
        NativeConnect.Connect.postEvent("Hall", "Click", "Sound");
    }

    /// <summary>
    /// 复活界面跳过
    /// </summary>
    public static void Fuhuo_ContinueClick()
    {
        NativeConnect.Connect.postEvent("Fuhuo", "Click", "Continue");
    }
}
