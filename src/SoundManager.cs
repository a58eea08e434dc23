/*
 * A singleton audio controller: one shared AudioSource plays the background, loading and in-game
 * music, and a child AudioSource plays UI clips. Other AudioSources are registered by Unity
 * instance ID when played through this class, so the sound and music toggles can mute them
 * together. Both registries are emptied on every scene load. The soundOn and musicOn flags are
 * applied as mute states when playback starts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SoundManager : Singleton<SoundManager> {
    public Dictionary<int, AudioSource> dynamicSoundSource;
    public Dictionary<int, AudioSource> dynamicMusicSource;
    public AudioClip[] BgMusic;
    public AudioClip[] loadMusic;
    public AudioClip[] gameMusic;
    public AudioClip[] IntenseGameMusic;

    public AudioSource audioSource;
    AudioSource buttonAudioSource;
    public bool soundOn = true;
    public bool musicOn = true;
    protected override void SingletonAwake() {
        dynamicSoundSource = new Dictionary<int, AudioSource>();
        dynamicMusicSource = new Dictionary<int, AudioSource>();
        audioSource = GetComponent<AudioSource>();
        // Requires the first child of this object to have an AudioSource; that one source is
        // reused for every UI button, tab and activity sound.
        buttonAudioSource = transform.GetChild(0).GetComponent<AudioSource>();
        SceneManager.sceneLoaded += OnLoadCallback;
    }
    public static void Stop_Music() {
        if (instance == null) return;
        instance.audioSource.Stop();
    }
    public static void Play_BG_Music(int Index) {
        if (instance == null) return;
        instance.audioSource.Stop();
        instance.audioSource.volume = 1.0f;
        instance.audioSource.clip = instance.BgMusic[Index];
        instance.audioSource.mute = !instance.musicOn;
        instance.audioSource.Play();
    }
    public static void Play_Load_Music(int Index) {
        if (instance == null) return;
        instance.audioSource.Stop();
        instance.audioSource.clip = instance.loadMusic[Index];
        instance.audioSource.mute = !instance.musicOn;
        instance.audioSource.Play();
    }
    public static void Play_Game_Music(int Index) {
        if (instance == null) return;

        // -1 picks a random track; the integer Random.Range excludes its upper bound, so with 4
        // clips it returns 0 to 3.
        if (Index == -1) {
            Index = UnityEngine.Random.Range(0, instance.gameMusic.Length);
        }

        instance.audioSource.Stop();
        instance.audioSource.volume = 0.35f;
        instance.audioSource.clip = instance.gameMusic[Index];
        instance.audioSource.mute = !instance.musicOn;
        instance.audioSource.Play();

    }
    public static void Play_IntenseGame_Music(int Index) {
        if (instance == null) return;

        if (Index == -1) {
            Index = UnityEngine.Random.Range(0, instance.IntenseGameMusic.Length);
        }

        instance.audioSource.Stop();
        instance.audioSource.volume = 0.5f;
        instance.audioSource.clip = instance.IntenseGameMusic[Index];
        instance.audioSource.mute = !instance.musicOn;
        instance.audioSource.Play();

    }
    /// <summary>
    /// Registers the source for later mute toggles, then sets volume and reapplies the sound flag
    /// on every call, since AddSoundSource sets mute only for sources it has not seen.
    /// </summary>
    public static void PlaySound(AudioSource _audio, float Volume = 1.0f) {
        if (instance == null) return;
        instance.AddSoundSource(_audio);
        _audio.volume = Volume;
        _audio.mute = !instance.soundOn;
        _audio.Play();
    }
    public static void PlayOneShot(AudioSource _audio, AudioClip clip, float Volume = 1.0f) {
        if (instance == null) return;


        instance.AddSoundSource(_audio);
        _audio.volume = Volume;
        _audio.mute = !instance.soundOn;
        _audio.PlayOneShot(clip);
    }
    /// <summary>
    /// Unlike PlaySound, the mute state is applied only when the source is first registered, and
    /// volume is left unchanged.
    /// </summary>
    public static void PlayMusic(AudioSource _audio) {
        if (instance == null) return;

        instance.AddMusicSource(_audio);
        _audio.Play();
    }
    /// <summary>
    /// Relies on instance existing; these three UI methods swap the clip on the shared child
    /// source, which restarts it and cuts off any UI sound still playing.
    /// </summary>
    public static void PlayUIButtonSound(UISoundFx.ButtonSoundType soundType) {
        AudioClip audio = UISoundFx.GetInstance().GetButonSound(soundType);
        instance.buttonAudioSource.clip = audio;
        PlaySound(instance.buttonAudioSource);
    }
    public static void PlayUITabSound(UISoundFx.TabButtonSoundType soundType) {
        AudioClip audio = UISoundFx.GetInstance().GetTabSound(soundType);
        instance.buttonAudioSource.clip = audio;
        PlaySound(instance.buttonAudioSource);
    }
    public static void PlayActivitySound(UISoundFx.ActivitySoundType soundType) {
        AudioClip audio = UISoundFx.GetInstance().GetActivitySound(soundType);
        instance.buttonAudioSource.clip = audio;
        PlaySound(instance.buttonAudioSource);
    }
    /// <summary>
    /// Covers the UI source and every registered sound source; the null check skips registered
    /// sources that have been destroyed.
    /// </summary>
    public static void MuteSound(bool mute) {
        if (instance == null) return;

        instance.soundOn = !mute;
        instance.buttonAudioSource.mute = !instance.soundOn;
        foreach (AudioSource source in instance.dynamicSoundSource.Values) {
            if (source != null) source.mute = mute;
        }
    }
    /// <summary>
    /// Only the shared music source and registered music sources are affected; the UI child source
    /// follows the sound flag instead.
    /// </summary>
    public static void MuteMusic(bool mute) {
        if (instance == null) return;

        instance.musicOn = !mute;
        instance.audioSource.mute = mute;
        foreach (AudioSource source in instance.dynamicMusicSource.Values) {
            if (source != null) source.mute = mute;
        }
    }
    /// <summary>
    /// Flips the flag, then MuteSound applies the new state; for example, if soundOn is true it
    /// becomes false, every registered source is muted, and false is returned.
    /// </summary>
    public static bool toggleSound() {
        if (instance == null) return false;

        instance.soundOn = !instance.soundOn;
        MuteSound(!instance.soundOn);
        return instance.soundOn;
    }
    public static bool toggleMusic() {
        if (instance == null) return false;

        instance.musicOn = !instance.musicOn;
        MuteMusic(!instance.musicOn);
        return instance.musicOn;
    }

    /// <summary>
    /// Runs after each scene load; sources from the previous scene are forgotten until they are
    /// played through this class again.
    /// </summary>
    void OnLoadCallback(Scene scene, LoadSceneMode sceneMode) {
        instance.dynamicSoundSource.Clear();
        instance.dynamicMusicSource.Clear();
    }

    public void AddSoundSource(AudioSource _source) {
        // Sources already registered are skipped by instance ID, so repeated plays don't make
        // Dictionary.Add throw on a duplicate key.
        if (dynamicSoundSource.ContainsKey(_source.GetInstanceID())) return;
        _source.mute = !soundOn;
        dynamicSoundSource.Add(_source.GetInstanceID(), _source);
    }
    public void AddMusicSource(AudioSource _source) {
        if (dynamicMusicSource.ContainsKey(_source.GetInstanceID())) return;
        _source.mute = !musicOn;
        dynamicMusicSource.Add(_source.GetInstanceID(), _source);
    }
    /// <summary>
    /// Sets only the flags and mutes nothing directly; they take effect on later play or mute
    /// calls.
    /// </summary>
    public void Initialize(bool sound, bool music) {
        soundOn = sound;
        musicOn = music;
    }
}
