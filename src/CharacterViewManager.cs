/*
 * Resolves character IDs to icon sprites and to prefabs loaded from Resources under the Characters
 * folder, and in the editor mirrors the character list from characterManager. On awake the
 * inspector list allCharacters is flattened into allCharacterSetModels, which every ID lookup
 * searches, so the lookups depend on SingletonAwake having run first. Prefabs are loaded either
 * synchronously or through a coroutine that hands the asset to RougeGameManager before invoking
 * the caller's callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

public class CharacterViewManager: Singleton<CharacterViewManager> {
	public CharacterManager characterManager;
	private List<CharacterSetModel> allCharacterSetModels;
	public List<CharacterSetVariationModel> allCharacters;
	private Dictionary<string, CharacterSetVariationModel> _allCharacters;

	/// <summary>
	/// Each base set adds all its variations to the flat list; a repeated baseSetName makes
	/// Dictionary.Add throw, so base names must be unique.
	/// </summary>
	protected override void SingletonAwake () {
		_allCharacters = new Dictionary<string, CharacterSetVariationModel>();
		allCharacterSetModels = new List<CharacterSetModel>();
		for (int i = 0; i < allCharacters.Count; i++) {
			_allCharacters.Add(allCharacters[i].baseSetName, allCharacters[i]);
			allCharacterSetModels.AddRange(allCharacters[i].variations);
		}
	}

	/// <summary>
	/// Linear search by exact ID that returns null when no variation matches, so the sprite and
	/// prefab getters below need an ID that exists.
	/// </summary>
	public CharacterSetModel GetSet (string id) {
		return allCharacterSetModels.Find(w => w.ID == id);
	}


	public Sprite GetCharacterSprite (string id) {
		return GetSet(id).iconImage_s;
	}
	public Sprite GetCharacterIconSprite (string id) {
		return GetSet(id).iconImage_L;
	}

	public void GetCharacter (string characterID, Action<GameObject> completeMethod, bool inGame = true) {
		var gameObjectName = inGame ? GetSet(characterID).baseGameObjectName : GetSet(characterID).baseGameObjectName;
		StartCoroutine(GetCharacter(gameObjectName, completeMethod));
	}
	/// <summary>
	/// Waits for the async load to finish, then registers the asset and passes it to the callback;
	/// a prefab that is not found gives a null asset, which reaches the callback as null.
	/// </summary>
	private IEnumerator GetCharacter (string gameObjectName, Action<GameObject> completeMethod) {
		ResourceRequest request = Resources.LoadAsync<GameObject>("Characters/" + gameObjectName);
		yield return request;
		RougeGameManager.GetInstance().AddResourceRequest(request.asset);
		completeMethod((GameObject)request.asset);
	}
	public GameObject GetCharacter(string characterID, bool inGame = true) {
		var gameObjectName = inGame ? GetSet(characterID).baseGameObjectName : GetSet(characterID).baseGameObjectName;
		return Resources.Load<GameObject>("Characters/" + gameObjectName);
	}

	[ButtonGroup("_DefaultGroup")]
    public void SetAllGameObjectNames () {
        for (int i = 0; i < allCharacters.Count; i++) {
            allCharacters[i].SetObjectsName();
        }
    }

	[ButtonGroup("_DefaultGroup")][Button(ButtonSizes.Small)]
    public void ClearAllGameObject () {
        for (int i = 0; i < allCharacters.Count; i++) {
            allCharacters[i].ClearGameObject();
        }
    }


	public Sprite GetWeaponImage (CharacterIndexer indexer) {
		return GetSet(indexer.characterID).iconImage_s;
	}

	#region Odin-Use
    [ButtonGroup("_DefaultGroup")][Button(ButtonSizes.Small)]
    public void Pull () {
        List<CharacterSetVariation> all = characterManager.allCharacters;
        for (int i = 0; i < all.Count; i++) {
            bool exist = false;
            int foundIndex = -1;
            for (int j = 0; j < allCharacters.Count; j++) {
                if (allCharacters[j].baseSetName == all[i].baseSetName) {
                    exist = true;
                    foundIndex = j;
                    break;
                }
            }
            if (!exist) {
                CharacterSetVariationModel newVariation = new CharacterSetVariationModel();
                newVariation.baseSetName = all[i].baseSetName;
                newVariation.variations = new List<CharacterSetModel>();
                for (int j = 0; j < all[i].variations.Count; j++) {
                    CharacterSetModel newModel = new CharacterSetModel();
                    newModel.ID = all[i].variations[j].ID;
                    newVariation.variations.Add(newModel);
                }
                allCharacters.Add(newVariation);
            }
            else {
                for (int j = 0; j < all[i].variations.Count; j++) {
                    if (!allCharacters[foundIndex].HasSetModel(all[i].variations[j].ID)) {
                        CharacterSetModel newModel = new CharacterSetModel();
                        newModel.ID = all[i].variations[j].ID;
                        allCharacters[foundIndex].variations.Add(newModel);
                    }
                }
            }
        }
    }

    [ButtonGroup("_DefaultGroup")][Button(ButtonSizes.Small)]
    public void Clear () {
        allCharacters.Clear();
    }

    #endregion
}
