/*
 * This PageManager variant lets callers open tutorial pages by a Pages enum value instead of by
 * name. Each value is translated to the page's GameObject name, and the name is then passed to the
 * base indexed OpenPage.
 */
using UnityEngine;

public class TutorialPageManager : PageManager
{
    /// <summary>
    /// These names must match the page GameObject names exactly, because PageManager registers each
    /// page under page.name.
    /// </summary>
    public static string LanguageSelection = "Language Page";
    public static string GraphicSelection = "Graphic Page";
    public static string GameplayPage = "Gameplay Page";
    public static string DonePage = "Done Page";


    public enum Pages
    {
        LanguagePage,
        GraphicPage,
        GameplayPage,
        DonePage,
    }

    public TutorialPageManager() : base()
    {

    }

    protected override void SingletonAwake()
    {
        base.SingletonAwake();
    }

    private void Start()
    {
    }

    public void OpenPage(Pages pages)
    {
        // Opens with index 0, not the -1 that the base string overload passes.
        OpenPage(pages, 0);
    }

    public void OpenPage(Pages pages, int index)
    {
        string pageToOpen = string.Empty;

        switch(pages)
        {
            case Pages.LanguagePage:
                pageToOpen = TutorialPageManager.LanguageSelection;
                break;

            case Pages.GraphicPage:
                pageToOpen = TutorialPageManager.GraphicSelection;
                break;

            case Pages.GameplayPage:
                pageToOpen = TutorialPageManager.GameplayPage;
                break;

            case Pages.DonePage:
                pageToOpen = TutorialPageManager.DonePage;
                break;
        }

        OpenPage(pageToOpen, index);
    }
}
