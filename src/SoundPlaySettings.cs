/// <summary>
/// The defaults play at full volume and normal pitch.
/// </summary>
public class SoundPlaySettings
{
    public float volume = 1f;
    public float pitch = 1f;
}
