/// <summary>
/// Names shell kinds; by default Common is 0 and Penetrate is 1.
/// </summary>
public enum ShellType {
    Common,
    Penetrate,
}
