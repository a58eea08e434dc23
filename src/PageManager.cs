using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Registers every Page under pageHolder by its GameObject name and moves between them one page at
/// a time.
/// </summary>
public class PageManager : Singleton<PageManager> {

    [Header("Sub-Pages")]
    [Space(5f)]
    public Page MessageBoxPage;
    public Page dialogBoxPage;
    public Page purchaseBoxPage;
    public Transform pageHolder;

    public Dictionary<string, Page> allPages = null;
    public bool useStack = false;
    public Page currentPage;
    public Page nextPage;

    [Header("Components")]
    [Space(5f)]
    public ScreenFadeComponent screenFadeComponent;

    protected Stack<string> pageStack;

    private string nextPageToOpen;
    private int nextPageIndex;
    private bool nextPagePushToStack;

    protected override void SingletonAwake()
    {
        this.allPages = new Dictionary<string, Page>();
        this.pageStack = new Stack<string>();

        for (int i = 0; i < pageHolder.childCount; i++)
        {
            Page page = pageHolder.GetChild(i).GetComponent<Page>();
            if (page == null)
            {
                continue;
            }

            page.Initialize();
            // Page names must be unique, because a duplicate name makes Add throw.
            this.allPages.Add(page.name, page);
        }

        //initializing MessageBox
        if (this.MessageBoxPage)
        {
            this.MessageBoxPage.Initialize();
            this.dialogBoxPage.Initialize();
            this.purchaseBoxPage.Initialize();
        }
        else
        {
            Debug.LogWarning("No sub pages!");
        }
    }

    private void Start()
    {
    }

    /// <summary>
    /// Reopening the current page by name is ignored unless force is set.
    /// </summary>
    public void OpenPage(string pageToOpen, bool force = false)
    {
        OpenPage(pageToOpen, -1, force);
    }

    public void Open_Page(string pageToOpen, int index, bool force = false)
    {
        OpenPage(pageToOpen, index, force);
    }

    protected void OpenPage(string pageToOpen, int index, bool force = false)
    {
        //If there is a page open, close it first. Will open next page when current page is done closing.
        //nextPagePushToStack will open next page and push current page to stack
        if (this.currentPage != null)
        {
            if (this.currentPage.name == pageToOpen && force == false)
            {
                return;
            }

            // The next page is only queued here; it opens from CurrentPageClosed once the current
            // page finishes closing.
            this.nextPageToOpen = pageToOpen;
            this.nextPageIndex = index;
            this.nextPagePushToStack = true;
            // The dictionary indexer throws if no page has this name.
            this.nextPage = allPages[pageToOpen];
            
            this.currentPage.close();
        }
        else
        {
            this.nextPage = null;
            this.currentPage = allPages[pageToOpen];

            this.currentPage.Open(index);
        }

        CloseMessageBox();
    }

    //this is where the next page will open if there are no more current pages to close
    //hit this as latest line for a page to close
    public void CurrentPageClosed()
    {
        // The page left is pushed when a page is opened, not when Back returns to one.
        if (this.nextPagePushToStack && this.useStack)
        {
            pageStack.Push(currentPage.name);
        }

        this.currentPage = allPages[nextPageToOpen];
        this.currentPage.Open(nextPageIndex);
    }

    //goes to the last page which is on the stack
    //usually used with the back button
    public void Back()
    {
        if (this.pageStack.Count > 0 && this.useStack)
        {
            OpenPage(this.pageStack.Pop(), false);
            this.nextPagePushToStack = false;
        }
    }

    public void Fade(ScreenFadeComponent.FadeType fadeType, float normalizeTime = 0.0f)
    {
        if (this.screenFadeComponent)
        {
            this.screenFadeComponent.Fade(fadeType, normalizeTime);
        }
        else
        {
            Debug.Log("Does not have ScreenFadeComponent");
        }
    }

    public void OpenDialogBox(string message, System.Action yesResult, System.Action noResult)
    {
        if (this.dialogBoxPage == null)
            return;

        this.dialogBoxPage.Open(message, yesResult, noResult, false);
    }

    //whenever you want to open the message box use this method
    public void OpenMessageBox(string message, bool waitForEvent = true, bool warning= false)
    {
        if (this.MessageBoxPage == null)
            return;

        this.MessageBoxPage.Open(message, waitForEvent, warning);
    }

    public void OpenPurchaseBox(string message, int cost, System.Action yesResult, System.Action noResult, bool warning , string currency = "CA")
    {
        if (this.purchaseBoxPage == null)
            return;

        this.purchaseBoxPage.Open(message, cost, yesResult, noResult, warning, currency);
    }

    //whenever you want to close the message box use this method
    public void CloseMessageBox()
    {
        if (this.MessageBoxPage == null)
            return;

        this.MessageBoxPage.closeHard();
    }

    public void CloseDialogBox()
    {
        // Checks the message box, but closes the dialog and purchase boxes, so all three must be
        // assigned together.
        if (this.MessageBoxPage == null)
            return;

        this.dialogBoxPage.closeHard();
        this.purchaseBoxPage.closeHard();
    }

}
