/// <summary>
/// Clip ids. SoundManager loads each as clip_ plus the value, and steps through FireShell_0 to
/// FireShell_6 in order.
/// </summary>
public enum SoundClip {
    FireShell_0 = 1000,
    FireShell_1 = 1001,
    FireShell_2 = 1002,
    FireShell_3 = 1003,
    FireShell_4 = 1004,
    FireShell_5 = 1005,
    FireShell_6 = 1006,

    PassLevel = 3001,

    Button = 2001,
}
