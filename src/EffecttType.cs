/// <summary>
/// Effect types beyond the hit effects, which use the level's type (0 to 9) as their own.
/// </summary>
public enum EffecttType {
    Crackle = 10,
}
