using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the layers bullets hit and spawns bullet impact effects by the hit surface's material.
/// The client that fired spawns the impact and, when asked, sends it to the other players, whose
/// proxy bullets spawn none.
/// </summary>
public class ImpactManager : NetworkSingleton<ImpactManager>
{
    [Serializable]
    public class ImpactEffect
    {
        //Physic material names this effect is for; a name matches when it contains one of these
        public List<string> materialNames;
        public GameObject effectPrefab;
    }

    //Layers bullets and shot rays hit
    public LayerMask bulletLayerMask;

    [Space(5)]
    //Played when no impact effect names the material
    public GameObject defaultImpactPrefab;
    public List<ImpactEffect> impactEffects;

    /// <summary>
    /// Spawns the effect facing out of the surface, scaled by scale and parented to the hit
    /// transform so it moves with it. With sendToOthers the other players spawn it too, without a
    /// parent.
    /// </summary>
    public static void SpawnBulletHitEffect(Vector3 position, Vector3 normal, string materialName, Transform hitTransform, bool sendToOthers, float scale)
    {
        GetInstance().SpawnEffect(position, normal, materialName, hitTransform, scale);

        if (sendToOthers)
        {
            GetInstance().photonView.RPC("NetworkBulletHitEffect", PhotonTargets.Others, position, normal, materialName, scale);
        }
    }

    [PunRPC]
    void NetworkBulletHitEffect(Vector3 position, Vector3 normal, string materialName, float scale)
    {
        SpawnEffect(position, normal, materialName, null, scale);
    }

    void SpawnEffect(Vector3 position, Vector3 normal, string materialName, Transform hitTransform, float scale)
    {
        GameObject prefab = GetImpactPrefab(materialName);

        GameObject effect = PoolManager.Spawn(prefab, position, Quaternion.LookRotation(normal));
        effect.transform.localScale = prefab.transform.localScale * scale;
        effect.transform.SetParent(hitTransform, true);
    }

    /// <summary>
    /// The first impact effect whose names appear in the material name wins, so list order sets
    /// priority.
    /// </summary>
    GameObject GetImpactPrefab(string materialName)
    {
        for (int i = 0; i < impactEffects.Count; i++)
        {
            for (int j = 0; j < impactEffects[i].materialNames.Count; j++)
            {
                if (materialName.Contains(impactEffects[i].materialNames[j]))
                {
                    return impactEffects[i].effectPrefab;
                }
            }
        }
        return defaultImpactPrefab;
    }
}
