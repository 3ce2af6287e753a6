/// <summary>
/// argValue holds an object of the given type, e.g. CircularSawCollisionArgs.
/// </summary>
public class OtherDamageArgs
{
    public System.Type type;
    public object argValue;
}
