/*
 * Plays the game's sound effects: one AudioSource set in the inspector and eight clips, each
 * played by its own method through PlayOneShot, which layers a sound over any already playing
 * instead of cutting it off. Awake stores the component in the static Instance so other scripts
 * can call it without holding a reference.
 */
using UnityEngine;

public class AudioHandler : MonoBehaviour
{
    public static AudioHandler Instance;

    [SerializeField]
    AudioSource audioSource;

    [Header("Clips")]
    [SerializeField]
    AudioClip timeUp;
    [SerializeField]
    AudioClip footsteps;
    [SerializeField]
    AudioClip bump;
    [SerializeField]
    AudioClip pickUp;
    [SerializeField]
    AudioClip itemDropped;
    [SerializeField]
    AudioClip fumble;
    [SerializeField]
    AudioClip comboUp;
    [SerializeField]
    AudioClip losingPoints;

    private void Awake()
    {
        // A later handler's Awake replaces this value, and before any Awake has run, Instance is
        // null.
        Instance = this;
    }

    public void PlayTimeUp()
    {
        audioSource.PlayOneShot(timeUp);
    }

    public void PlayFootsteps()
    {
        audioSource.PlayOneShot(footsteps);
    }

    public void PlayBump()
    {
        audioSource.PlayOneShot(bump);
    }

    public void PlayPickUp()
    {
        audioSource.PlayOneShot(pickUp);
    }

    public void PlayItemDropped()
    {
        audioSource.PlayOneShot(itemDropped);
    }

    public void PlayFumble()
    {
        audioSource.PlayOneShot(fumble);
    }

    public void PlayComboUp()
    {
        audioSource.PlayOneShot(comboUp);
    }

    public void PlayLosingPoints()
    {
        audioSource.PlayOneShot(losingPoints);
    }
}
