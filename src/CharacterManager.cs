using System;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using Unbounded;

/// <summary>
/// Holds every character set with its variations, which one the player has selected, and which
/// ones the player owns. A variation is one CharacterSet; its ID is the character ID that is saved,
/// sent to Photon and used to load the model.
/// </summary>
public class CharacterManager : Singleton<CharacterManager>
{
    public delegate void CharacterUpdate(string characterID);
    public event CharacterUpdate onCharacterSelect;

    public CharacterIndexer selectedCharacter;

    [Space(5f)]
    public List<CharacterSetVariation> allCharacters;

    /// <summary>
    /// The inspector's selection, given back on logout.
    /// </summary>
    private CharacterIndexer defaultCharacter;

    protected override void SingletonAwake()
    {
        defaultCharacter = MainUtilities.DeepCopy(selectedCharacter);
    }

    #region Getter Section.

    /// <summary>
    /// Null when no set has this base name.
    /// </summary>
    public CharacterSetVariation GetCharacterVariation(string baseSetName)
    {
        return allCharacters.Find(x => x.baseSetName == baseSetName);
    }

    public CharacterSet GetCharacterSet(CharacterIndexer indexer)
    {
        return GetCharacterVariation(indexer.baseSetName).variations.Find(x => x.ID == indexer.characterID);
    }

    /// <summary>
    /// Looks through every set for the character ID; null when none has it.
    /// </summary>
    public CharacterSet GetCharacterSet(string characterID)
    {
        for (int i = 0; i < allCharacters.Count; i++)
        {
            CharacterSet characterSet = allCharacters[i].variations.Find(x => x.ID == characterID);
            if (characterSet != null)
            {
                return characterSet;
            }
        }

        return null;
    }

    public bool isSelected(string characterID)
    {
        return selectedCharacter.characterID == characterID;
    }

    #endregion

    /// <summary>
    /// Buys the character with cash through the same cloud script as weapons. Returns true as soon
    /// as the request is sent; the outcome comes later through methodWhenDone or errorMethod, whose
    /// int is a PurchaseObject.ErrorType and whose bool is true when the error did not come from
    /// the purchase itself.
    /// </summary>
    public bool UnlockCharacter(CharacterIndexer indexer, Action methodWhenDone, Action<int, bool> errorMethod)
    {
        CharacterSet characterSet = GetCharacterSet(indexer);

        ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest()
        {
            FunctionName = "PurchaseItem",
            FunctionParameter = new { weaponType = CatalogItemClass.Characters, itemId = characterSet.ID, currency = VirtualCurrency.Cash }
        };

        PlayFabClientAPI.ExecuteCloudScript(request, (result) =>
        {
            if (result.FunctionResult != null)
            {
                PurchaseObject obj = JsonUtility.FromJson<PurchaseObject>(result.FunctionResult.ToString());
                if ((int)obj.Error != 0)
                {
                    Debug.Log($"{obj.Error} {characterSet.ID}");
                    errorMethod((int)obj.Error, false);
                }
                else
                {
                    characterSet.instanceID = obj.Result.ItemInstanceId;
                    characterSet.unlocked = true;
                    UserManager.GetInstance().UpdateLocalCurrency(VirtualCurrency.Cash, obj.Balance);
                    Debug.Log($"{characterSet.ID} WAS BOUGHT");
                    methodWhenDone();
                }
            }
            else
            {
                // The script gave no result (it failed or does not exist), so nothing was bought.
                Debug.Log(result.Error.Message);
                errorMethod((int)PurchaseObject.ErrorType.NotFound, true);
            }
        }, (error) =>
        {
            Debug.Log(error.ErrorMessage);
            if (error.HttpCode == 0)
            {
                Singleton<NetworkConnector>.GetInstance().LostConnection();
                return;
            }

            errorMethod((int)PurchaseObject.ErrorType.NotFound, true);
        });

        return true;
    }

    /// <summary>
    /// A quick selection is saved at once; otherwise the save waits for the next batch.
    /// </summary>
    public void SelectCharacter(CharacterIndexer indexer, bool quick)
    {
        selectedCharacter = indexer;

        RougeGameManager.GetInstance().Save(UserDataType.Character, quick ? RougeGameManager.SaveType.Urgent : RougeGameManager.SaveType.Normal);

        if (onCharacterSelect != null)
        {
            onCharacterSelect(selectedCharacter.characterID);
        }
    }

    public void Logout()
    {
        for (int i = 0; i < allCharacters.Count; i++)
        {
            allCharacters[i].ClearData();
        }

        selectedCharacter = MainUtilities.DeepCopy(defaultCharacter);
    }

    #region For User Save

    /// <summary>
    /// Takes the saved selection (the SelectedCharacterID value, a character ID). An unknown ID
    /// keeps the current selection.
    /// </summary>
    public void LoadUserSaveData(string characterID)
    {
        CharacterSetVariation variation = allCharacters.Find(x => x.variations.Exists(v => v.ID == characterID));
        if (variation == null)
        {
            Debug.Log($"{characterID} was not found");
            return;
        }

        selectedCharacter = new CharacterIndexer
        {
            characterID = characterID,
            baseSetName = variation.baseSetName
        };
    }

    #endregion

    #region Catalog functions

    /// <summary>
    /// Takes a catalog item of class Characters: its ItemId is the character ID, its first tag the
    /// rank ("1" to "3"), its CustomData a CharacterSetCatalogData and its "CA" price the cost.
    /// </summary>
    public void AddCatalogCharacter(CatalogItem catalogItem)
    {
        CharacterSet characterSet = GetCharacterSet(catalogItem.ItemId);
        if (characterSet != null)
        {
            CharacterSetCatalogData data = JsonUtility.FromJson<CharacterSetCatalogData>(catalogItem.CustomData);
            characterSet.enabled = data.enabled == 1;
            characterSet.SetTag(catalogItem.Tags != null && catalogItem.Tags.Count > 0 ? catalogItem.Tags[0] : null);
            characterSet.cost = (int)catalogItem.VirtualCurrencyPrices[VirtualCurrency.Cash];
        }
        else
        {
            Debug.Log($"{catalogItem.ItemId} was not found");
        }
    }

    /// <summary>
    /// Takes an inventory item of class Characters: the player owns that character.
    /// </summary>
    public void LoadUserCharacterInventory(ItemInstance characterInstance)
    {
        CharacterSet characterSet = GetCharacterSet(characterInstance.ItemId);
        if (characterSet != null)
        {
            characterSet.instanceID = characterInstance.ItemInstanceId;
            characterSet.unlocked = true;
        }
        else
        {
            Debug.Log($"{characterInstance.ItemId} was not found");
        }
    }

    #endregion
}
