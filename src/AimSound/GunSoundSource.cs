using UnityEngine;

namespace AimSound
{
    /// <summary>
    /// The looping fire sound of a remote player's gun: Play starts the loop when the gun starts
    /// firing and Stop ends it when the firing stops, so automatic fire is heard as one sound.
    /// </summary>
    public class GunSoundSource : MonoBehaviour
    {
        public AudioSource audioSource;
        public AudioClip fireLoopClip;
        [Range(0.0f, 1)]
        public float volume = 1;

        public void Play()
        {
            audioSource.clip = fireLoopClip;
            audioSource.loop = true;
            audioSource.volume = volume;
            audioSource.Play();
        }

        public void Stop()
        {
            audioSource.Stop();
        }
    }
}
