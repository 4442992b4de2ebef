using UnityEngine;

[CreateAssetMenu(menuName = "Golf Rush/Sound")]
public class AudioManager : ScriptableObject
{
    public Sound[] sounds;

    /// <summary>
    /// Each call creates a new GameObject with its own AudioSource, and the caller destroys it
    /// after the clip. An unknown name is logged as an error and gives null, with no GameObject.
    /// </summary>
    public AudioSource GetAudioSource(string name)
    {
        Sound s = System.Array.Find(this.sounds, element => element.name == name);
        if (s == null)
        {
            Debug.LogError("Invalid sound name: " + name);
            return null;
        }

        var gameObject = new GameObject();
        gameObject.name = name + "_source";

        var source = gameObject.GetComponent<AudioSource>();

        if (source == null)
        {
            source = gameObject.AddComponent<AudioSource>();
        }

        source.clip = s.clip;
        source.volume = s.volume;
        source.pitch = s.pitch;

        if (s.randomPitch)
        {
            // Shifts the pitch by -0.1 to +0.3, so a pitch of 1.0 becomes 0.9–1.3.
            source.pitch += Random.Range(-0.1f, 0.3f);
        }

        source.loop = s.loop;

        return source;
    }

    public void PlayDelayed(string name, float delay)
    {
        var source = this.GetAudioSource(name);
        if (source == null)
        {
            return;
        }

        source.PlayDelayed(delay);
        // The lifetime includes the delay so the object outlives the clip. Looping clips stop
        // after one clip length.
        Destroy(source.gameObject, source.clip.length + delay);
    }

    public void Play(string name)
    {
        var source = this.GetAudioSource(name);
        if (source == null)
        {
            return;
        }

        source.Play();

        Destroy(source.gameObject, source.clip.length);
    }
}
