using UnityEngine;

[System.Serializable]
public class GunAudioSource
{
    [Range(0, 256)]
    public int priority;
    [Range(-3.0f, 3.0f)]
    public float pitch = 1;
    [Range(0.0f, 1)]
    public float volume = 1;
    public float WeaponSoundFadeOutTime = 0.5f;
}

public class GunSoundHandle : MonoBehaviour
{
    // Made here too, so an Update or Stop before the first Play finds one that is not moving.
    Interpolator interpolator = new Interpolator(1, Interpolator.CurveType.Linear);
    AudioSource audioSource;

    float startVolume;

    public float despawnTime = 2;

    float weaponFallOff = 0.5f;

    bool wasNotActive;

    public void InitHanlder()
    {
        audioSource = GetComponent<AudioSource>();
        startVolume = audioSource.volume;
    }

    public void Play(AudioClip audioClip, GunAudioSource gunAudioSource)
    {
        if (audioSource == null)
        {
            InitHanlder();
        }

        // A fresh interpolator per play so a previous fade cannot carry over.
        interpolator = new Interpolator(1,Interpolator.CurveType.Linear);

        startVolume = gunAudioSource.volume;
        audioSource.volume = gunAudioSource.volume;
        audioSource.priority = gunAudioSource.priority;
        audioSource.pitch = gunAudioSource.pitch;
        weaponFallOff = gunAudioSource.WeaponSoundFadeOutTime;
        audioSource.clip = audioClip;

        // An inactive object cannot play audio; wasNotActive is set here so OnEnable replays the
        // clip when pooled object becomes active.
        if(gameObject.activeInHierarchy)
        {
            audioSource.Play();
            interpolator.SetValue(1);
            // Volume fades from full to silent over WeaponSoundFadeOutTime seconds, scaled by
            // startVolume in Update.
            interpolator.MoveTo(0, weaponFallOff);

            wasNotActive = false;
        }
        else
        {
            wasNotActive = true;
        }
    }

    void LocalPlay()
    {
        audioSource.Play();
        interpolator.SetValue(1);
        interpolator.MoveTo(0, weaponFallOff);
    }

    //!!!!!!Important Call to Stop sound instead of despawn to make sure that sound goes undetable gracefullly before object stops!!!!
    public void Stop(float fadeOutTime)
    {
        if (audioSource == null)
            InitHanlder();

        // Zero fade means silence immediately rather than a zero-length move: a running fade is
        // ended and the volume written here, as Update writes it only while fading.
        if (fadeOutTime == 0)
        {
            interpolator.Stop();
            interpolator.SetValue(0f);
            audioSource.volume = 0f;
        }
        else
        {
            interpolator.SetValue(1);
            interpolator.MoveTo(0, fadeOutTime);
        }
    }

    public void Update()
    {
        if (audioSource == null)
        {
            InitHanlder();
        }
        if (interpolator.IsMoving())
        {
            // Volume is only written while fading, so it holds its last value once the
            // interpolator stops.
            audioSource.volume = startVolume * interpolator.GetValue();
        }
    }
    
    void Kill()
    {
        audioSource.Stop();
        Invoke("Despawn",0.1f);
    }
    
    void Despawn()
    {
        wasNotActive = false;
        PoolManager.Despawn(gameObject);
    }

    //Object pooling can make use of this function
    void OnEnable()
    {
        if (wasNotActive)
        {
            LocalPlay();
        }

        // Restarting the despawn timer on every enable keeps a reused handle alive for the full
        // despawnTime.
        CancelInvoke("Despawn");
        Invoke("Despawn", despawnTime);
    }

}
