/*
 * Shows one Image out of allChoices as the current choice, either by toggling each image's
 * GameObject or only its enabled flag, depending on useGameObject. OnEnable resets the choice to
 * index 0 every time the component is enabled. Select moves the highlight, raises onChoiceChange
 * and can play the tab sound, while LocalSelect moves it silently.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static UISoundFx;

public class ChoiceSelector : MonoBehaviour
{
    public List<Image> allChoices;
    public bool useGameObject;
    public bool playSound = true;

    /// <summary>
    /// Index into allChoices of the shown choice. Select and LocalSelect use it to find the image
    /// to hide, so it must stay in range.
    /// </summary>
    public int Value { get; private set; }



    public delegate void ChoiceChange(int index);
    public event ChoiceChange onChoiceChange;

    private void Init()
    {
        Value = 0;

        for (int i = 0; i < allChoices.Count; i++)
        {
            if (useGameObject)
            {
                allChoices[i].gameObject.SetActive(i == Value);
            }
            else
            {
                allChoices[i].enabled = i == Value;
            }
        }
    }

    /// <summary>
    /// The old image is turned off before the new one is turned on, so selecting the current index
    /// again leaves it visible. index must be a valid position in allChoices, and subscribers see
    /// Value already updated.
    /// </summary>
    public void Select(int index)
    {
        if (useGameObject)
        {
            allChoices[Value].gameObject.SetActive(false);
            allChoices[index].gameObject.SetActive(true);
        }
        else
        {
            allChoices[Value].enabled = false;
            allChoices[index].enabled = true;
        }

        Value = index;

        if (onChoiceChange != null)
        {
            onChoiceChange(index);
        }

        if (playSound)
            SoundManager.PlayUIButtonSound(UISoundFx.ButtonSoundType.Tab);
    }

    public void LocalSelect(int index)
    {
        if (useGameObject)
        {
            allChoices[Value].gameObject.SetActive(false);
            allChoices[index].gameObject.SetActive(true);
        }
        else
        {
            allChoices[Value].enabled = false;
            allChoices[index].enabled = true;
        }

        Value = index;
    }

    private void OnEnable()
    {
        Init();
    }
}
