/// <summary>
/// Names the two game states, hall and room, with values 1 and 2.
/// </summary>
public enum GameState {
    Hall = 1,
    Room = 2,
}
