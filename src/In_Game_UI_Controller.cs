/*
 * Holds the switch-camera and dodge buttons, hides both when the singleton wakes, and shows or
 * hides them together.
 */
using UnityEngine;

public class In_Game_UI_Controller : Singleton<In_Game_UI_Controller>
{
    public GameObject SwitchCam_Button;
    public GameObject dodge_Button;

    protected override void SingletonAwake()
    {
        SwitchCam_Button.SetActive(false);
        dodge_Button.SetActive(false);
    }

    public void ShowSwitchButton(bool show)
    {
        SwitchCam_Button.SetActive(show);
        dodge_Button.SetActive(show);
    }
}
