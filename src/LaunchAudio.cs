using UnityEngine;

public class LaunchAudio : MonoBehaviour
{
    AudioSource audioSource;

    // Start is called before the first frame update
    void Start()
    {
        audioSource = GetComponent<AudioSource>();
    }

    /// <summary>
    /// Requires Start to have run and an attached AudioSource.
    /// </summary>
    public void PlayAudio(float pitch)
    {
        // Set first so this playback uses it.
        audioSource.pitch = pitch;
        audioSource.Play();
    }
}
