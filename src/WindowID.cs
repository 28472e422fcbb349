/// <summary>
/// Window ids; WindowManager loads each window's prefab by the member's name, not its number.
/// </summary>
public enum WindowID {
    Hall = 1001,
    Revive = 1002,
    Shop = 1003,
    Setting = 1004,
    ModeSelect = 1005,
    Settlement = 1006,
    LoginAward = 1007,
    Challenge = 1008,
    PassLevel = 1009,
}
