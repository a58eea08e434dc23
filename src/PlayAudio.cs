/*
 * Plays the attached AudioSource through SoundManager on request, or on Awake and each enable when
 * onAwake is set.
 */
using UnityEngine;

public class PlayAudio : MonoBehaviour
{
    public bool onAwake;
    private AudioSource audioSource;


    private void Awake()
    {
        if (onAwake)
        {
            Play();
        }
    }

    /// <summary>
    /// On first activation OnEnable runs right after Awake, so Play is called from both.
    /// </summary>
    private void OnEnable()
    {
        if (onAwake)
        {
            Play();
        }
    }

    public void Play()
    {
        if (!audioSource)
        {
            audioSource = GetComponent<AudioSource>();
        }
        SoundManager.PlaySound(audioSource, 1f);
    }
}
