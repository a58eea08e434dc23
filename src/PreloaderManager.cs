/*
 * Warms up prefabs by loading each one and briefly instantiating it in front of the main camera,
 * then hands control back through a callback. PreloadGameObjects stores the callback, raises
 * OnPreloadStart, shows a waiting page and starts the LoadAllCharacters coroutine. The coroutine
 * handles characters, then primary and secondary weapons, then custom objects, running each stage
 * only if its flag is set. Each object is instantiated, kept for instantiateWaitTime, destroyed,
 * and followed by an end-of-frame wait. At the end the stored callback runs first and
 * OnPreloadComplete second, the same order used on the early exit.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using RogueAgents.Social;
using PlayFab.ClientModels;

public class PreloaderManager : Singleton<PreloaderManager>
{
    public delegate void voidDelegate();
    public static event voidDelegate OnPreloadStart, OnPreloadComplete;
    /// <summary>
    /// Each flag enables one stage of the coroutine; with all three false no coroutine is started.
    /// </summary>
    public bool preloadCharacters, preloadWeapons, preloadCustomGameObject;
    [SerializeField]
    public List<GameObject> preLoadGameObjects;
    /// <summary>
    /// Seconds each preloaded instance stays alive; also used as the wait before the first object
    /// and after the last.
    /// </summary>
    public float instantiateWaitTime = 0.1f;
    /// <summary>
    /// The coroutine reads this only at its very end, so a call to PreloadGameObjects made while a
    /// run is in progress changes which callback that run invokes.
    /// </summary>
    Action methodToCall;
    public bool isDone;

    public void PreloadGameObjects(Action _methodToCall)
    {
        isDone = false;
        methodToCall = _methodToCall;

        // With nothing to preload, completion is synchronous: callback, then completion event, and
        // OnPreloadStart is never raised.
        if (!preloadCharacters && !preloadWeapons && !preloadCustomGameObject)
        {
            methodToCall();

            if (OnPreloadComplete != null)
            {
                OnPreloadComplete();
            }

            return;
        }

        if (OnPreloadStart != null)
        {
            OnPreloadStart();
        }

        // The cast throws when the page manager is not an InGamePageManager; the empty catch lets
        // preloading continue without the waiting page.
        try
        {
            ((InGamePageManager)PageManager.GetInstance()).OpenPage(InGamePageManager.Pages.Waiting, 100, false);
        }
        catch { }

        // The coroutine is started by name, so renaming LoadAllCharacters breaks this start
        // without a compile error.
        StartCoroutine("LoadAllCharacters");
    }

    IEnumerator LoadAllCharacters()
    {
        // Duration example: with a 0.1 s wait and 10 objects, the pass waits at least 0.1 + 10 ×
        // 0.1 + 0.1 = 1.2 s, plus load and frame time.
        yield return new WaitForSeconds(instantiateWaitTime);

        float pTime = Time.time;

        // Needs a camera tagged MainCamera; otherwise Camera.main is null and this line throws.
        Transform cameraPos = Camera.main.transform;
        // A point five units ahead along the camera's local forward axis, shared by every
        // instance.
        Vector3 instanceVector = cameraPos.TransformPoint(new Vector3(0, 0, 5));

        ResourceRequest request;
        GameObject baseGame;
        GameObject instanceGameObject;

        if (preloadCharacters)
        {
            //Loading Characters
            List<CharacterSetVariationModel> allCharacters = CharacterViewManager.GetInstance().allCharacters;

            for (int i = 0; i < allCharacters.Count; i++)
            {
                for (int j = 0; j < allCharacters[i].variations.Count; j++)
                {
                    string baseGameObjectName = allCharacters[i].variations[j].baseGameObjectName;

                    // Character prefabs are looked up in a Characters folder under Resources;
                    // weapon names are used as full paths.
                    request = Resources.LoadAsync<GameObject>("Characters/" + baseGameObjectName);

                    yield return request;

                    RougeGameManager.GetInstance().AddResourceRequest(request.asset);
                    baseGame = (GameObject)request.asset;

                    // If the prefab is missing, the asset is null and is skipped rather than
                    // instantiated.
                    if (baseGame != null)
                    {
                        instanceGameObject = GameObject.Instantiate(baseGame, instanceVector, Quaternion.identity);
                        yield return new WaitForSeconds(instantiateWaitTime);
                        // DestroyImmediate removes the instance within this frame, before the
                        // end-of-frame wait.
                        DestroyImmediate(instanceGameObject);
                        yield return new WaitForEndOfFrame();
                    }
                }
            }
        }

        if (preloadWeapons)
        {
            //Loading Weapons
            List<WeaponViewer_Menu> allPrimaryWeapons = WeaponViewManager.GetInstance().primaryWeaponView;
            List<WeaponViewer_Menu> allSecondaryWeapons = WeaponViewManager.GetInstance().secondaryWeaponView;

            for (int i = 0; i < allPrimaryWeapons.Count; i++)
            {
                string baseGameObjectName = allPrimaryWeapons[i].gameObjectName;

                request = Resources.LoadAsync<GameObject>(baseGameObjectName);

                yield return request;

                RougeGameManager.GetInstance().AddResourceRequest(request.asset);
                GameObject currentWeapon = (GameObject)request.asset;

                //Weapon
                if (currentWeapon != null)
                {
                    instanceGameObject = GameObject.Instantiate(currentWeapon, instanceVector, Quaternion.identity);
                    yield return new WaitForSeconds(instantiateWaitTime);
                    DestroyImmediate(instanceGameObject);
                    yield return new WaitForEndOfFrame();
                }
            }

            yield return new WaitForEndOfFrame();

            for (int i = 0; i < allSecondaryWeapons.Count; i++)
            {
                string baseGameObjectName = allSecondaryWeapons[i].gameObjectName;

                request = Resources.LoadAsync<GameObject>(baseGameObjectName);

                yield return request;

                RougeGameManager.GetInstance().AddResourceRequest(request.asset);
                GameObject currentWeapon = (GameObject)request.asset;

                if (currentWeapon != null)
                {
                    instanceGameObject = GameObject.Instantiate(currentWeapon, instanceVector, Quaternion.identity);
                    yield return new WaitForSeconds(instantiateWaitTime);
                    DestroyImmediate(instanceGameObject);
                    yield return new WaitForEndOfFrame();
                }
            }
        }

        if (preloadCustomGameObject)
        {
            //Loading Custom Game Objects
            for (int i = 0; i < preLoadGameObjects.Count; i++)
            {
                // Custom objects are already referenced by the list, so no Resources load is
                // needed.
                var customInstance = GameObject.Instantiate(preLoadGameObjects[i], instanceVector, Quaternion.identity);

                yield return new WaitForSeconds(instantiateWaitTime);

                DestroyImmediate(customInstance);
                yield return new WaitForEndOfFrame();
            }
        }

        print("Load Time: " + (Time.time - pTime));

        yield return new WaitForSeconds(instantiateWaitTime);

        methodToCall();

        if (OnPreloadComplete != null)
        {
            OnPreloadComplete();
        }
    }
}
