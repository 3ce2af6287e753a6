/*
 * Plays sound and instantiates effects, looking each item up by name or by component. Music starts
 * only when it is not already playing. One-shot sounds are found by clip name, and scream names
 * are drawn at random. Particles are found by component type and floating icons by prefab name.
 * Every array defaults to empty, so an unset list finds nothing, and each lookup is a linear scan
 * where the first match wins.
 */
using UnityEngine;

public class EffectsManager : SinglentonMonoBehaviour<EffectsManager>
{
    public AudioSource musicSource;
    public AudioSource soundsSource;
    public AudioClip[] sounds = new AudioClip[0];
    public string[] playerScreamSounds = new string[0];
    public GameObject[] particlePrefabs = new GameObject[0];
    public FloatingInGameNotification[] floatingIconPrefabs = new FloatingInGameNotification[0];

    /// <summary>
    /// Calling this again while the music plays does not restart the track.
    /// </summary>
    public void PlayMusic()
    {
        if (musicSource != null && !musicSource.isPlaying)
        {
            musicSource.Play();
        }
    }

    /// <summary>
    /// An unknown name plays nothing.
    /// </summary>
    public void PlaySoundOnce(string name, SoundPlaySettings s)
    {
        foreach (AudioClip clip in sounds)
        {
            if (clip.name == name)
            {
                // The pitch stays on the shared source, so later sounds keep it until another call
                // sets it.
                soundsSource.pitch = s.pitch;
                soundsSource.PlayOneShot(clip, s.volume);
                return;
            }
        }
    }

    public string GetPlayerRandomScreamSoundName()
    {
        // Random.Range's int upper bound is exclusive, so two names give index 0 or 1; an empty
        // list gives null.
        return playerScreamSounds.Length > 0 ? playerScreamSounds[Random.Range(0, playerScreamSounds.Length)] : null;
    }

    /// <summary>
    /// Instantiates the first particle prefab that has a T. Null when none has.
    /// </summary>
    public T SummonParticle<T>(Vector3 pos, Quaternion rot) where T : Component
    {
        foreach (GameObject prefab in particlePrefabs)
        {
            T t = prefab.GetComponent<T>();
            if (t != null)
            {
                // Clones the whole prefab object and returns the T component on the clone.
                return Instantiate(t, pos, rot);
            }
        }
        return null;
    }

    public void SummonFloatingIcon(string iconName, Transform target, Vector3 position, Vector3 offset, FloatingInGameNotification.TargetRelativeOffset mode)
    {
        foreach (FloatingInGameNotification prefab in floatingIconPrefabs)
        {
            // For example, "EnemyDeathIcon" matches the prefab of that name; an unknown name
            // summons nothing.
            if (prefab.name == iconName)
            {
                FloatingInGameNotification icon = Instantiate(prefab, position, Quaternion.identity);
                icon.target = target;
                icon.offset = offset;
                icon.mode = mode;
                return;
            }
        }
    }
}
