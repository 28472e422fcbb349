/// <summary>
/// Names three cannon states with explicit values 0 to 2.
/// </summary>
public enum CannonState {
    Reload = 0,
    Attack = 1,
    Die = 2,
}
