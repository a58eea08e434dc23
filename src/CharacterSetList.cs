using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// List of character sets on the character page, one button per set; a button's keys are the
/// set's position in CharacterManager.allCharacters and its base name. Choosing a set shows its
/// first variation.
/// </summary>
public class CharacterSetList : MonoBehaviour, IListComponent
{
    public GameObject buttonPrefab;
    public Transform parent;
    public List<IconButton> allButtons;

    /// <summary>
    /// Indexed by CharacterSet.CharacterTag, so it follows the enum order: Rank1, Rank2, Rank3.
    /// </summary>
    public List<Sprite> ratingsSprite;

    private CharacterSelectionPage parentPage;

    public void Click(int value)
    {
        Click(Singleton<CharacterManager>.GetInstance().allCharacters[value].baseSetName);
    }

    public void Click(string value)
    {
        for (int i = 0; i < allButtons.Count; i++)
        {
            allButtons[i].Active(allButtons[i].skey == value);
        }

        // An empty characterID stands for the set's first variation.
        parentPage.SelectCharacter(new CharacterIndexer { characterID = string.Empty, baseSetName = value });
    }

    public void InitializeList(CharacterSelectionPage _page)
    {
        parentPage = _page;
    }

    /// <summary>
    /// Rebuilds a button for every set that has an enabled variation, and highlights the set of the
    /// selected character.
    /// </summary>
    public void InitializeList()
    {
        buttonPrefab.SetActive(false);
        for (int i = 0; i < allButtons.Count; i++)
        {
            Destroy(allButtons[i].gameObject);
        }
        allButtons.Clear();

        CharacterManager characterManager = Singleton<CharacterManager>.GetInstance();
        List<CharacterSetVariation> allCharacters = characterManager.allCharacters;
        for (int i = 0; i < allCharacters.Count; i++)
        {
            if (!allCharacters[i].variations.Exists(x => x.enabled))
            {
                continue;
            }

            IconButtonData data = new IconButtonData()
            {
                key = i,
                sKey = allCharacters[i].baseSetName,
                text = allCharacters[i].baseSetName,
                icon = Singleton<CharacterViewManager>.GetInstance().GetCharacterSprite(allCharacters[i].variations[0].ID),
                locked = isLocked(allCharacters[i]),
                selected = isSelected(allCharacters[i])
            };

            GameObject buttonGO = Instantiate(buttonPrefab);
            allButtons.Add(buttonGO.GetComponent<IconButton>());
            buttonGO.transform.SetParent(parent, false);
            buttonGO.GetComponent<IconButton>().Initialize(data, this);
            buttonGO.GetComponent<IconButton>().Active(data.sKey == characterManager.selectedCharacter.baseSetName);
        }
    }

    /// <summary>
    /// Updates the selected and locked marks after a purchase or a selection.
    /// </summary>
    public void InitializeListSelection()
    {
        for (int i = 0; i < allButtons.Count; i++)
        {
            CharacterSetVariation variation = Singleton<CharacterManager>.GetInstance().GetCharacterVariation(allButtons[i].skey);
            allButtons[i].Select(isSelected(variation));
            allButtons[i].Lock(isLocked(variation));
        }
    }

    bool isSelected(CharacterSetVariation variation)
    {
        return variation.variations.Exists(x => Singleton<CharacterManager>.GetInstance().isSelected(x.ID));
    }

    /// <summary>
    /// A set is locked while the player owns none of its variations.
    /// </summary>
    bool isLocked(CharacterSetVariation variation)
    {
        return !variation.variations.Exists(x => x.unlocked);
    }
}
