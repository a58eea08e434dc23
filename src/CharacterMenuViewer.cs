/*
 * Builds and poses the 3D character shown behind the menu pages and places the menu camera.
 * CreateCharacter reuses the instance it made last time unless CharacterManager's selected
 * character ID has changed; in that case it destroys the old instance and instantiates the new
 * model with the menu animator controller. Pages call SetCameraPosition with a preset or with
 * their own Transform, and call EnableScene to show or hide the main camera object cached at
 * Start.
 */
using System.Collections.Generic;
using UnityEngine;
using Cinemachine;
using TMPro;
using System.Linq;
using Unbounded;

public class CharacterMenuViewer : Singleton<CharacterMenuViewer>
{
    public RuntimeAnimatorController menuController;

    public Transform characterHolder;

    [Space(5)]
    public Transform character;
    public Animator animator;
    public List<string> animations;

    public Transform[] cameraPositionTransforms;
    public Transform cameraTransform;
    public CinemachineVirtualCamera cinemachineVirtual;

    /// <summary>
    /// Holds the selected character as it was at the last instantiate. It is null until the first
    /// CreateCharacter, and only its characterID is compared.
    /// </summary>
    private CharacterIndexer cachedCharacterIndexer;
    private GameObject cameraGO;

    void Start()
    {
        // Cached here because Camera.main no longer finds the camera once EnableScene(false)
        // deactivates its object, so EnableScene(true) needs this stored reference.
        cameraGO = Camera.main.gameObject;
    }

    public Transform CreateCharacter()
    {
        if(cachedCharacterIndexer == null)
        {
            CreateLocalCharacter();
        }
        else
        {
            CharacterIndexer characterInDataBase =  CharacterManager.GetInstance().selectedCharacter;
            //check it it has actually changed from the chached version
            if(cachedCharacterIndexer.characterID == characterInDataBase.characterID)
            {
                //same character do nothing
            }
            else
            {
                //just delete it since its not needed anyways
                if(character)Destroy(character.gameObject);
                CreateLocalCharacter();
            }
        }
         // set parent to character holder;
        character.parent = characterHolder;
        character.localPosition = Vector3.zero;
        // Random.Range with ints excludes the upper bound, so the index runs from 0 to Count - 1.
        // An empty or unassigned list throws here, and the catch only logs it.
        try{
            string randAnim = animations[Random.Range (0,animations.Count)];
            animator.Play (randAnim);
        }
        catch {
            Debug.Log("Animation list might not have been set");
        }
		return character;
    }

    private void CreateLocalCharacter()
    {
        CharacterIndexer characterInDataBase =  CharacterManager.GetInstance().selectedCharacter;
        GameObject charGo = CharacterViewManager.GetInstance().GetCharacter(characterInDataBase.characterID, false);
        character = Instantiate(charGo).transform;
        animator = character.GetComponent<Animator>();
        // Swaps in the menu controller so that animator.Play below looks up its states in that
        // controller.
        animator.runtimeAnimatorController = menuController;
        cachedCharacterIndexer = MainUtilities.DeepCopy(characterInDataBase);
    }

    public void SetCameraPosition(bool selector = false)
    {
        cinemachineVirtual.enabled = !selector;
        // selector false uses preset 0 with the virtual camera enabled; true uses preset 1 with it
        // disabled. The virtual camera and cameraTransform are both moved to the same pose.
        cinemachineVirtual.transform.position = !selector ? cameraPositionTransforms[0].position : cameraPositionTransforms[1].position;
        cinemachineVirtual.transform.rotation = !selector ? cameraPositionTransforms[0].rotation : cameraPositionTransforms[1].rotation;

        cameraTransform.position = !selector ? cameraPositionTransforms[0].position : cameraPositionTransforms[1].position;
        cameraTransform.rotation = !selector ? cameraPositionTransforms[0].rotation : cameraPositionTransforms[1].rotation;
    }

    public void SetCameraPosition(Transform pos, bool selector = false)
    {
        cinemachineVirtual.enabled = !selector;
        cinemachineVirtual.transform.position = pos.position;
        cinemachineVirtual.transform.rotation = pos.rotation;

        cameraTransform.position = pos.position;
        cameraTransform.rotation = pos.rotation;
    }

    public void EnableScene(bool enable)
    {
        cameraGO.SetActive(enable);
    }
}
