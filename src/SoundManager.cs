using UnityEngine;

/// <summary>
/// Plays the game's clips by name, each from an AudioSource of its own.
/// </summary>
public class SoundManager : MonoBehaviour
{
    private static SoundManager s_Instance = null;
    public static SoundManager instance
    {
        get { return s_Instance ? s_Instance : (s_Instance = FindObjectOfType(typeof(SoundManager)) as SoundManager); }
    }

    public AudioClip[] clips;

    /// <summary>
    /// The source stands at position, under parent when one is given, and goes when the clip
    /// ends unless it loops.
    /// </summary>
    public void playSound(string soundName, Vector3 position, float pitch, float volume, bool loop, Transform parent)
    {
        AudioClip clip = System.Array.Find(clips, c => c.name == soundName);
        GameObject go = new GameObject("sound " + soundName);
        go.transform.position = position;
        go.transform.SetParent(parent);
        AudioSource source = go.AddComponent<AudioSource>();
        source.clip = clip;
        source.pitch = pitch;
        source.volume = volume;
        source.loop = loop;
        source.Play();
        if (!loop)
            Destroy(go, clip.length / pitch);
    }
}
