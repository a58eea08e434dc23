/*
 * Button handler that opens a main menu page or, when message is set, shows that message instead,
 * and plays its tab sound in both cases.
 */
using UnityEngine;
using static UISoundFx;

public class MainMenuPageChanger : MonoBehaviour
{
    public MainMenuPageManager.Pages page;
    public TabButtonSoundType soundType;
    public int index;
    public bool isWarning;
    public string message = string.Empty;

    public void Change()
    {
        if (string.IsNullOrEmpty(message))
        {
            // The page manager singleton is cast with as to reach OpenPage, which takes the page
            // and the index.
            MainMenuPageManager instance = Singleton<PageManager>.GetInstance() as MainMenuPageManager;
            instance.OpenPage(page, index);
        }
        else
        {
            Singleton<PageManager>.GetInstance().OpenMessageBox(message, false, isWarning);
        }

        SoundManager.PlayUITabSound(soundType);
    }
}
