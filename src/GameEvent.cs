/// <summary>
/// Names the events that GameEvents can register handlers for and call.
/// </summary>
public enum GameEvent
{
    on_start_motion,
    on_start_gameplay
}
