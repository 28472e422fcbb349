/// <summary>
/// Names level kinds; without explicit values, Common is 0 and Boss is 1.
/// </summary>
public enum LevelType {
    /// <summary>
    /// 普通关卡
    /// </summary>
    Common,
    Boss,
}
