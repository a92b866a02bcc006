using UnityEngine;

/// <summary>
/// Menu sound effects: the button click.
/// </summary>
public class SFXMenuManager : MonoBehaviour
{
    public static SFXMenuManager instance;

    [SerializeField]
    private AudioSource _audioSource;

    void Awake()
    {
        instance = this;
    }

    public void PlayButton()
    {
        _audioSource.Play();
    }
}
