/*
 * Plays sounds as a scene-wide singleton. Footstep clips are chosen by matching names against
 * surface lists, player action sounds are attached to a given transform, and game event sounds are
 * spawned from a pool under the manager. SingletonAwake turns the inspector lists into enum-keyed
 * dictionaries, so any enum-based PlaySound call for a type without an entry does nothing. Each
 * sound picks one clip from its list, and the delayed variants wait in a coroutine before taking
 * the same private play path. Terrain helpers cache the last terrain seen and read its alphamap to
 * find the strongest texture layer under a footstep's sender.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

public partial class AudioManager : Singleton<AudioManager>
{
    #region Classes
    /// <summary>
    /// Common shape of a playable sound: a pool of clips, the volume applied to the spawned source,
    /// and the random picker that chooses a clip index when there is more than one clip.
    /// </summary>
    [System.Serializable]
    public class SoundComponent
    {
        public List<AudioClip> audioClips;
        public float volume = 1;

        public Invector.vFisherYatesRandom randomSource = new Invector.vFisherYatesRandom();
    }

    [System.Serializable]
    public class PlayerSound : SoundComponent
    {
        public PlayerSoundType playerSoundType;
    }

    [System.Serializable]
    public class GameSoundEvent : SoundComponent
    {
        public GameSoundEventType gameSoundEventType;
    }
    #endregion

    #region Enums
    public enum PlayerSoundType
    {
        Roll,
        Cover,
        Aim,
        Jump,
        Land,
        Vault,
        Climb,
        Dodge
    }

    public enum GameSoundEventType
    {
        Spawn,
        Death,
        Hit,
        Kill,
        Assist,
        Hitmarker,
        Win,
        Lose,
        Draw
    }
    #endregion

    #region Vars
    [FoldoutGroup("Surface Audio")]
    public AudioSurface defaultSurface;
    [FoldoutGroup("Surface Audio")]
    [Space(3)]
    public List<AudioSurface> customSurfaces;
    private int surfaceIndex = 0;

    [FoldoutGroup("Player Audio")]
    public GameObject audioSourcePrefab;
    [FoldoutGroup("Player Audio")]
    [Space(3)]
    public List<PlayerSound> playerSounds;

    [FoldoutGroup("Game Audio")]
    public GameObject gameAudioSourcePrefab;
    [FoldoutGroup("Game Audio")]
    [Space(5)]
    public List<GameSoundEvent> gameSoundEvents;

    [FoldoutGroup("Weapon Audio")]
    public GameObject gunAudioSourcePrefab;

    Terrain terrain;
    TerrainCollider terrainCollider;
    TerrainData terrainData;

    /// <summary>
    /// Built once in SingletonAwake from playerSounds, and likewise for game events below. A
    /// duplicate type in either inspector list makes Dictionary.Add throw, so each type may appear
    /// once.
    /// </summary>
    private Dictionary<PlayerSoundType, PlayerSound> allPlayerSounds;
    private Dictionary<GameSoundEventType, GameSoundEvent> allGameSoundEvents;
    #endregion

    protected override void SingletonAwake()
    {
        allPlayerSounds = new Dictionary<PlayerSoundType, PlayerSound>();
        for (int i = 0; i < playerSounds.Count; i++)
            allPlayerSounds.Add(playerSounds[i].playerSoundType, playerSounds[i]);

        allGameSoundEvents = new Dictionary<GameSoundEventType, GameSoundEvent>();
        for (int i = 0; i < gameSoundEvents.Count; i++)
            allGameSoundEvents.Add(gameSoundEvents[i].gameSoundEventType, gameSoundEvents[i]);
    }

    /// <summary>
    /// Checks custom surfaces in list order, skipping null entries, and plays the first one with a
    /// name fragment found in the impact object's name. For example, a name matching fragments of
    /// both the first and third surfaces uses the first. The default surface plays only when no
    /// surface matches, and nothing plays if it is also null.
    /// </summary>
    public void PlayFootFallSound(AudioImpactObject footStepObject)
    {
        for (int i = 0; i < customSurfaces.Count; i++)
        {
            if (customSurfaces[i] != null && ContainsTexture(footStepObject.name, customSurfaces[i]))
            {
                customSurfaces[i].PlayRandomClip(footStepObject);
                return;
            }
        }
        if (defaultSurface != null)
            defaultSurface.PlayRandomClip(footStepObject);
    }

    /// <summary>
    /// Plays at once; a type with no dictionary entry is ignored.
    /// </summary>
    public void PlaySound(Transform _transform, PlayerSoundType playerSoundType)
    {

        if (allPlayerSounds.ContainsKey(playerSoundType))
        {
            PlaySound(_transform, allPlayerSounds[playerSoundType]);
        }
    }

    /// <summary>
    /// Ordinal, case-sensitive substring test of the name against each listed fragment; an empty
    /// list returns false.
    /// </summary>
    bool ContainsTexture(string name, AudioSurface surface)
    {
        for (int i = 0; i < surface.TextureOrMaterialNames.Count; i++)
        {
            if (name.Contains(surface.TextureOrMaterialNames[i]))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Reloads the data, position and collider only when the terrain changes. Passing null clears
    /// the terrain reference but keeps the previously cached data, position and collider.
    /// </summary>
    void UpdateTerrainInfo(Terrain newTerrain)
    {
        if (terrain == null || terrain != newTerrain)
        {
            terrain = newTerrain;
            if (terrain != null)
            {
                terrainData = terrain.terrainData;
                terrainPos = terrain.transform.position;
                terrainCollider = terrain.GetComponent<TerrainCollider>();
            }
        }
    }


    /// <summary>
    /// Maps the sender's world position to an alphamap cell from its offset against the terrain
    /// origin as a fraction of the terrain size. For example, a sender 250 units into a
    /// 1000-unit-wide terrain with a 512-wide alphamap gives posX = (int)(0.25 * 512) = 128.
    /// Outside the terrain collider's bounds it returns an empty array.
    /// </summary>
    float[] GetTextureMix(AudioImpactObject footStepObj)
    {
        UpdateTerrainInfo(footStepObj.terrain);
        Vector3 playerPos = footStepObj.sender.position;
        int posX = (int)(((playerPos.x - terrainPos.x) / terrainData.size.x) * terrainData.alphamapWidth);
        int posZ = (int)(((playerPos.z - terrainPos.z) / terrainData.size.z) * terrainData.alphamapHeight);

        if (!terrainCollider.bounds.Contains(playerPos))
            return new float[0];

        // A 1x1 read gives an array shaped [1, 1, layerCount], so the third dimension's upper
        // bound plus one is the number of texture layers.
        float[,,] splatMap = terrainData.GetAlphamaps(posX, posZ, 1, 1);

        float[] cellMix = new float[splatMap.GetUpperBound(2) + 1];

        for (int n = 0; n < cellMix.Length; ++n)
        {
            cellMix[n] = splatMap[0, 0, n];
        }
        return cellMix;
    }

    /// <summary>
    /// Returns the index of the largest weight. Ties keep the earlier layer, and an empty mix or
    /// all-zero weights yield 0.
    /// </summary>
    public int GetMainTexture(AudioImpactObject footStepObj)
    {
        float[] mix = GetTextureMix(footStepObj);
        if (mix == null) return -1;

        float maxMix = 0;
        int maxIndex = 0;

        for (int n = 0; n < mix.Length; ++n)
        {
            if (mix[n] > maxMix)
            {
                maxIndex = n;
                maxMix = mix[n];
            }
        }
        return maxIndex;
    }

    /// <summary>
    /// Turns an index from GetMainTexture into the terrain layer's texture name. An index of -1,
    /// missing terrain data or a terrain with no layers all give an empty string.
    /// </summary>
    public string GetMainTextureName(int surfaceIndex, bool debugTextureName = false)
    {
        string textureName = surfaceIndex != -1 && terrainData != null && terrainData.splatPrototypes.Length > 0 ? terrainData.splatPrototypes[surfaceIndex].texture.name : string.Empty;
        if (debugTextureName && surfaceIndex != -1)
            Debug.Log(terrain.name + " " + textureName);

        return textureName;
    }

    /// <summary>
    /// The random source is consulted only with two or more clips, so a single clip always plays
    /// index 0. A new prefab instance is spawned at the target and parented to it so the sound
    /// follows the moving transform.
    /// </summary>
    private void PlaySound(Transform _transform, PlayerSound playerSound)
    {
        if (playerSound.audioClips.Count < 1) return;

        int rand = 0;
        if (playerSound.audioClips.Count > 1)
            rand = playerSound.randomSource.Next(playerSound.audioClips.Count);

        if (playerSound.randomSource == null) playerSound.randomSource = new Invector.vFisherYatesRandom();


        GameObject go = Instantiate(audioSourcePrefab, _transform.position, Quaternion.identity);
        go.transform.parent = _transform;
        AudioSource source = go.GetComponent<AudioSource>();
        source.volume = playerSound.volume;
        // PlayOneShot scales the source volume by its volume argument, so a configured volume of
        // 0.5 set in both places plays at 0.25.
        source.PlayOneShot(playerSound.audioClips[rand], playerSound.volume);
        source.volume = playerSound.volume;
    }

    /// <summary>
    /// Checks the key before starting the coroutine, so the lookup after the delay finds an entry.
    /// </summary>
    public void PlaySound(Transform _transform, PlayerSoundType playerSoundType, float waitTime)
    {
        if (allPlayerSounds.ContainsKey(playerSoundType))
        {
            StartCoroutine(PlayPlayerSound(_transform, playerSoundType, waitTime));
        }
    }

    private IEnumerator PlayPlayerSound(Transform _transform, PlayerSoundType playerSoundType, float waitTime = 0.1f)
    {
        // WaitForSeconds counts scaled time, so with timeScale at 0 the sound is held back until
        // time runs again.
        yield return new WaitForSeconds(waitTime);
        PlaySound(_transform, allPlayerSounds[playerSoundType]);
    }




    //////GAME SOUND EVENTS//////
    #region Game Sound Events
    private void PlaySound(GameSoundEvent gameSoundEvent)
    {
        // Picks a clip the same way as the player path. The source comes from PoolManager and is
        // parented to this manager's transform, so event sounds play at the manager's position
        // rather than at a character.
        if (gameSoundEvent.audioClips.Count < 1) return;

        int rand = 0;
        if (gameSoundEvent.audioClips.Count > 1)
            rand = gameSoundEvent.randomSource.Next(gameSoundEvent.audioClips.Count);

        if (gameSoundEvent.randomSource == null) gameSoundEvent.randomSource = new Invector.vFisherYatesRandom();


        GameObject go = PoolManager.Spawn(gameAudioSourcePrefab, transform.position, Quaternion.identity);
        go.transform.parent = transform;
        AudioSource source = go.GetComponent<AudioSource>();
        source.volume = gameSoundEvent.volume;
        source.PlayOneShot(gameSoundEvent.audioClips[rand], gameSoundEvent.volume);
        source.volume = gameSoundEvent.volume;
    }

    /// <summary>
    /// A waitTime of exactly 0 plays in the same frame; any other value, negative included, goes
    /// through a coroutine. Unknown types are ignored.
    /// </summary>
    public void PlaySound(GameSoundEventType gameSoundEventType, float waitTime = 0)
    {
        if (allGameSoundEvents.ContainsKey(gameSoundEventType))
        {
            if (waitTime == 0)
                PlaySound(allGameSoundEvents[gameSoundEventType]);
            else
                StartCoroutine(PlayGameSound(gameSoundEventType, waitTime));
        }
    }

    private IEnumerator PlayGameSound(GameSoundEventType gameSoundEventType, float waitTime = 0.1f)
    {
        yield return new WaitForSeconds(waitTime);
        PlaySound(allGameSoundEvents[gameSoundEventType]);
    }
    #endregion
}
