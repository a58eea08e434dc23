using UnityEngine;

/// <summary>
/// Page manager for a match; it maps the Pages enum to the page names that the base manager uses
/// as keys.
/// </summary>
public class InGamePageManager : PageManager
{
    public enum Pages
    {
        Waiting,
        MainPage,
        GameOverPage,
        KilledPage
    }

    /// <summary>
    /// These names must match the page GameObject names, because PageManager looks pages up by
    /// name.
    /// </summary>
    public static string WaitingPage = "Waiting Page";
    public static string MainPage = "Main Page";
    public static string GameOverPage = "Game Over Page";
    public static string KilledPage = "Killed Page";

    protected override void SingletonAwake()
    {
        base.SingletonAwake();
    }

    public void OpenPage(Pages pages)
    {
        OpenPage(pages, 0);
    }

    public void OpenPage(Pages pages, bool force = false)
    {
        OpenPage(pages, 0, force);
    }

    /// <summary>
    /// The index is handed to the page's Open; the killed page gets the killer's player id.
    /// </summary>
    public void OpenPage(Pages pages, int index, bool force = false)
    {
        string pageName = string.Empty;
        switch (pages)
        {
            case Pages.Waiting:
                pageName = WaitingPage;
                break;
            case Pages.MainPage:
                pageName = MainPage;
                break;
            case Pages.GameOverPage:
                pageName = GameOverPage;
                break;
            case Pages.KilledPage:
                pageName = KilledPage;
                break;
        }
        OpenPage(pageName, index, force);
    }
}
