/// <summary>
/// Parameterless callback type that GameEvents stores and runs for each GameEvent.
/// </summary>
public delegate void GameAction();
