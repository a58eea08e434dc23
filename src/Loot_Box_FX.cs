using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The crate on the loot page: it drops in when the page opens, bursts open with its effects when
/// the page reaches openBoxTime, and is hidden when the page closes.
/// </summary>
public class Loot_Box_FX : MonoBehaviour
{
    public GameObject boxGO;
    public Animator boxAnimator;
    public List<ParticleSystem> openEffects;

    public void OpenLootBox()
    {
        boxGO.SetActive(true);
        boxAnimator.Play("Drop");
        SoundManager.PlayActivitySound(UISoundFx.ActivitySoundType.LootDrop);
    }

    public void OpenBoxAnimation()
    {
        boxAnimator.Play("Open");
        for (int i = 0; i < openEffects.Count; i++)
        {
            openEffects[i].Play();
        }
        SoundManager.PlayActivitySound(UISoundFx.ActivitySoundType.LootOpen);
    }

    public void DisableBox()
    {
        for (int i = 0; i < openEffects.Count; i++)
        {
            openEffects[i].Stop();
        }
        boxGO.SetActive(false);
    }
}
