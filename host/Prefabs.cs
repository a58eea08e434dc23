using UnityEngine;

/// <summary>
/// The prefabs the game loads from Resources or through Photon, registered under their Resources
/// path and built once, with blank art.
/// </summary>
public static partial class Prefabs
{
    public static void Register()
    {
        Resources.RegisterPrefab("Audio/PlayerAudioSource", () => AudioSourceObject("PlayerAudioSource"));
        Resources.RegisterPrefab("Audio/GameAudioSource", () =>
        {
            GameObject go = AudioSourceObject("GameAudioSource");
            Build.Add<PoolMe>(go);
            return go;
        });
        Resources.RegisterPrefab("Audio/GunAudioSource", () =>
        {
            GameObject go = AudioSourceObject("GunAudioSource");
            Build.Add<GunSoundHandle>(go);
            return go;
        });
        RegisterCharacters();
        RegisterWeapons();
        RegisterPlayer();
        RegisterWeaponMenu();
    }

    public static GameObject Load(string path) => Resources.Load<GameObject>(path);

    static GameObject AudioSourceObject(string name)
    {
        GameObject go = Build.Obj(name);
        Build.Add<AudioSource>(go);
        return go;
    }
}
