using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The footstep sounds of one kind of ground: AudioManager picks the surface whose texture or
/// material names appear in the name of what the player walks on.
/// </summary>
public class AudioSurface : ScriptableObject
{
    //Pooled object with an AudioSource that plays the step
    public GameObject audioSourcePrefab;
    public List<string> TextureOrMaterialNames = new List<string>();
    public List<AudioClip> audioClips = new List<AudioClip>();
    public float volume = 1;

    private Invector.vFisherYatesRandom randomSource = new Invector.vFisherYatesRandom();

    /// <summary>
    /// Plays one of the clips, in a shuffled order, where the step was made.
    /// </summary>
    public void PlayRandomClip(AudioImpactObject footStepObject)
    {
        if (audioClips.Count < 1) return;

        int rand = randomSource.Next(audioClips.Count);

        GameObject go = PoolManager.Spawn(audioSourcePrefab, footStepObject.sender.position, Quaternion.identity);
        AudioSource source = go.GetComponent<AudioSource>();
        source.volume = volume;
        source.PlayOneShot(audioClips[rand], volume);
    }
}
