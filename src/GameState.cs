/// <summary>
/// Three game states, implicitly valued Gameing 0, Pause 1, GameOver 2.
/// </summary>
public enum GameState {
  Gameing,
  Pause,
  GameOver
}
