using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the map's spawn points. A player asks the master client for one; the master picks it, so
/// two players asking one after the other do not get the same point, and sends its index back to
/// the player who asked.
/// </summary>
public class SpawnManager : NetworkSingleton<SpawnManager>
{
    public List<Transform> spawnPoints;

    public class SpawnInfo
    {
        public Vector3 position;
        public Vector3 forward;
    }

    private Action<SpawnInfo> spawnCallback;
    private int lastSpawnIndex = -1;

    public void GetSpawnPointFromMaster(Action<SpawnInfo> _spawnCallback)
    {
        spawnCallback = _spawnCallback;
        photonView.RPC("RequestSpawnPoint", PhotonTargets.MasterClient, PhotonNetwork.player.ID);
    }

    //Master Client picks a spawn point for the player
    [PunRPC]
    void RequestSpawnPoint(int playerID)
    {
        // The point handed out last is skipped when there is another one to choose.
        int index = UnityEngine.Random.Range(0, spawnPoints.Count);
        if (spawnPoints.Count > 1 && index == lastSpawnIndex)
        {
            index = (index + UnityEngine.Random.Range(1, spawnPoints.Count)) % spawnPoints.Count;
        }
        lastSpawnIndex = index;

        photonView.RPC("SetSpawnPoint", PhotonPlayer.Find(playerID), index);
    }

    [PunRPC]
    void SetSpawnPoint(int index)
    {
        SpawnInfo spawnInfo = new SpawnInfo();
        spawnInfo.position = spawnPoints[index].position;
        spawnInfo.forward = spawnPoints[index].forward;

        spawnCallback(spawnInfo);
    }
}
