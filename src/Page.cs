/*
 * Base behaviour for the pages PageManager drives. Every base Open overload goes through baseOpen,
 * which fades unless the page is a sub-page, shows pageParent and plays each EMOpenCloseMotion
 * open animation. close and closeHard mark the page inactive, fade back, play the close animations
 * and hide pageParent after closeWaitTime through Unity's name-based Invoke. Only close then
 * reports to PageManager, so the next queued page can open.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class Page : MonoBehaviour {

    public bool isActive { get; private set; }

    public bool isSubPage = false;

    public List<EMOpenCloseMotion> animatedUI;

    //Generic use
    public GameObject pageParent;

    //fade
    public bool useFade = true;

    /// <summary>
    /// Seconds between starting the close animations and hiding pageParent. At 0 or less, close()
    /// hides at once and skips the close animations.
    /// </summary>
    public float closeWaitTime = 0.1f;

    private System.Action yesMethod;
    private System.Action noMethod;

    public virtual void Initialize()
    {
        this.isActive = false;
        this.pageParent.SetActive(false);
    }

    private void baseOpen()
    {

        if (isSubPage == false && useFade)
        {
            PageManager.Instance.Fade(ScreenFadeComponent.FadeType.FadeOut);
        }

        this.isActive = true;
        this.pageParent.SetActive(true);

        for (int i = 0; i < this.animatedUI.Count; i++)
        {
            this.animatedUI[i].Open(true);
        }

        // Cancels a delayed hide still pending from a recent close, so reopening within
        // closeWaitTime is not undone. Invoke and CancelInvoke find these methods by their name
        // strings.
        CancelInvoke("localCloseSlow");
        CancelInvoke("localHardCloseSlow");
    }

    public virtual void Open(int index = -1)
    {
        baseOpen();
    }

    /// <summary>
    /// The base versions make no use of message, wait, warning, coin or currency.
    /// </summary>
    public virtual void Open(string message, bool wait, bool warning)
    {
        baseOpen();
    }

    public virtual void Open(string message, System.Action yesResult, System.Action NoResult, bool warning = false)
    {
        baseOpen();

        this.yesMethod = yesResult;
        this.noMethod = NoResult;
    }

    public virtual void Open(string message, int coin, System.Action yesResult, System.Action NoResult, bool warning = false, string currency = "CA")
    {
        baseOpen();

        this.yesMethod = yesResult;
        this.noMethod = NoResult;
    }

    public virtual void closeHard()
    {
        if (isActive == false)
        {
            return;
        }

        if (isSubPage == false && useFade)
        {
            PageManager.Instance.Fade(ScreenFadeComponent.FadeType.FadeIn);
        }

        this.isActive = false;

        for (int i = 0; i < this.animatedUI.Count; i++)
        {
            this.animatedUI[i].Close(true);
        }


        // Unlike close, this path never calls PageManager.CurrentPageClosed, so hiding a message
        // or dialog box does not move page navigation on.
        Invoke("localHardCloseSlow", closeWaitTime);
        
    }
    public virtual void close()
    {
        if (isActive == false)
        {
            return;
        }

        if (isSubPage == false && useFade)
        {
            PageManager.Instance.Fade(ScreenFadeComponent.FadeType.FadeIn);
        }

        this.isActive = false;

        if(closeWaitTime > 0)
        {
            for (int i = 0; i < this.animatedUI.Count; i++)
            {
                this.animatedUI[i].Close(true);
            }

            Invoke("localCloseSlow", closeWaitTime);
        }
        else
        {
            localCloseSlow();
        }
    }

    /// <summary>
    /// This is the last step of close: PageManager then opens the page it queued in OpenPage.
    /// </summary>
    void localCloseSlow()
    {
        this.pageParent.SetActive(false);
        PageManager.Instance.CurrentPageClosed();
    }

    void localHardCloseSlow()
    {
        this.pageParent.SetActive(false);
    }

    /// <summary>
    /// Hides at once, with no fade and no change to isActive, and cancels a pending localCloseSlow
    /// so that CurrentPageClosed does not run.
    /// </summary>
    void localCloseHard()
    {
        CancelInvoke("localCloseSlow");
        this.pageParent.SetActive(false);
        
    }

    public void hardClose()
    {
       
        localCloseHard();
        
    }

    public void Yes()
    {
        if (this.yesMethod != null)
        {
            this.yesMethod();
        }

        // Both callbacks are cleared after one runs, so a stored pair fires at most once.
        this.yesMethod = null;
        this.noMethod = null;

        PageManager.Instance.CloseDialogBox();
    }

    public void No()
    {
        if (this.noMethod != null)
        {
            this.noMethod();
        }

        this.yesMethod = null;
        this.noMethod = null;

        PageManager.Instance.CloseDialogBox();
    }

    public void Okay()
    {
        PageManager.Instance.CloseMessageBox();
    }

}
