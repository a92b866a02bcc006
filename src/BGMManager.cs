using UnityEngine;

/// <summary>
/// Menu music on the object tagged "bgm", kept across scenes; its source holds the intro loop.
/// </summary>
public class BGMManager : MonoBehaviour
{
    public static BGMManager instance;

    [SerializeField]
    private AudioSource _audioSource;

    void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public bool isPlaying()
    {
        return _audioSource.isPlaying;
    }

    public void SetVolume(float volume)
    {
        _audioSource.volume = volume;
    }

    public void PlayGameIntroLoop()
    {
        _audioSource.loop = true;
        _audioSource.Play();
    }
}
