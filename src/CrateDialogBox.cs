/*
 * A modal crate-unlock dialog. It stores a callback and animates its panels open; when a button
 * calls UnlockCrate, it passes the button's index to that callback. Closing animates the panels
 * out, then hides the parent half a second later.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CrateDialogBox : MonoBehaviour
{
    [Space(5)] public List<EMOpenCloseMotion> animatedUI;
    public GameObject parentGO;
    public GameObject adGo;
    public GameObject goldGO;

    private Action<int> cachedMethod;

    public void ShowCrateDialog(bool canUseGold, Action<int> methodToCall)
    {
        // Without this, a reopen within 0.5 s of SoftClose would be hidden by the pending
        // HardClose.
        CancelInvoke("HardClose");
        cachedMethod = methodToCall;
        parentGO.SetActive(true);
        for(int i =0 ; i < animatedUI.Count; i ++)
        {
            animatedUI[i].Open(true);
        }

        goldGO.SetActive(canUseGold);
    }

    public void UnlockCrate(int index)
    {
        if(cachedMethod != null)
        {
            cachedMethod.Invoke(index);
        }
    }

    public void Cancel()
    {
        SoftClose();
    }

    public void SoftClose()
    {
        for(int i =0 ; i < animatedUI.Count; i ++)
        {
            animatedUI[i].Close(true);
        }
        Invoke("HardClose",.5f);
    }

    public void HardClose()
    {
        parentGO.SetActive(false);
    }
}
