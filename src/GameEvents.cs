using System.Collections.Generic;

public static class GameEvents
{
    static Dictionary<GameEvent, List<GameAction>> handlers = new Dictionary<GameEvent, List<GameAction>>();

    /// <summary>
    /// Appends the handler: registering it twice makes it fire twice.
    /// </summary>
    public static void RegisterEvent(GameEvent gameEvent, GameAction action)
    {
        if (!handlers.ContainsKey(gameEvent))
        {
            handlers[gameEvent] = new List<GameAction>();
        }
        handlers[gameEvent].Add(action);
    }

    public static void UnregisterAllEvents()
    {
        handlers.Clear();
    }

    /// <summary>
    /// Runs a copy of the list, so a handler may register others without breaking the loop.
    /// </summary>
    public static void CallEvent(GameEvent gameEvent)
    {
        if (handlers.TryGetValue(gameEvent, out List<GameAction> list))
        {
            foreach (GameAction action in list.ToArray())
            {
                action();
            }
        }
    }
}
