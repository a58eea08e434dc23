/*
 * Job that instantiates goToLoad in Execute and records the clone and a done flag in its own
 * fields.
 */
using Unity.Jobs;
using UnityEngine;

public struct SpawnJob : IJob
{
    public bool hasLoaded;
    public GameObject goToLoad;
    public GameObject loadedGO;

    public void Execute()
    {
        loadedGO = Object.Instantiate(goToLoad);
        hasLoaded = true;
        Debug.Log("Executed!:" + loadedGO.name);
    }   
}
