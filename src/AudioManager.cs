using UnityEngine;

public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Only one instance is kept, and it survives scene loads.
    /// </summary>
    public static AudioManager Instance { get; private set; }
    public AudioSource audioSource;
    /// <summary>
    /// Indexed by PlaySFX: 1 is the right answer's sound, 2 the wrong one's.
    /// </summary>
    public AudioClip[] clips;

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void PlaySFX(int index)
    {
        audioSource.PlayOneShot(clips[index]);
    }
}
