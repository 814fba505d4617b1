// Stand-in for the asset-store SoundManager: a component on the Manager/SoundManager prefab that
// outlives scene loads and keeps the three volumes. There is no audio device: Load gives a blank
// clip by name and PlaySFX plays nothing but names the clip in the player's verbose output.
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    static SoundManager instance;
    float volume = 1, volumeMusic = 1, volumeSFX = 1;

    void Awake()
    {
        if (instance && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public static AudioClip Load(string name, string path) => Resources.Load<AudioClip>(name);

    public static void PlaySFX(AudioClip clip, float volume, float pitch, Vector3 position)
    {
        if (EngineLoop.Verbose)
        {
            EngineLoop.Out.WriteLine("[sfx] " + clip?.name);
        }
    }

    public static void SetVolume(float value)
    {
        if (instance)
        {
            instance.volume = value;
        }
    }

    public static void SetVolumeMusic(float value)
    {
        if (instance)
        {
            instance.volumeMusic = value;
        }
    }

    public static void SetVolumeSFX(float value)
    {
        if (instance)
        {
            instance.volumeSFX = value;
        }
    }

    public static float GetVolume() => instance ? instance.volume : 1;

    public static float GetVolumeMusic() => instance ? instance.volumeMusic : 1;

    public static float GetVolumeSFX() => instance ? instance.volumeSFX : 1;
}
