/*
 * Holds the on-screen control objects assigned in the inspector and switches them on or off,
 * either one by one through the RigElement enum or all together. getUIElement maps each RigElement
 * value to its object, and EnableButton uses it for every element passed. When disableOnStart is
 * set, SingletonAwake hides all the objects at startup, and they stay hidden until a later
 * EnableButton or EnableAllElements call.
 */
using UnityEngine;

public class ControlRigController : Singleton<ControlRigController>
{
    public enum RigElement
    {
        JoyStick,
        TouchZone,
        FireZone,
        AimButton,
        shoulderButton,
        DogeButton,
        JumpButton,
        GrenadeButton,
        SlideComponent,
    }
    public bool disableOnStart;
    [Header("UI Elements")]
    [Space(10)]
    public GameObject joystickGO;
    public GameObject rightTouchGO;
    public GameObject fireGO;
    public GameObject aimButtonGO;
    public GameObject shouldButtonGO;
    public GameObject dodgeGO;
    public GameObject jumpButtobGO;
    public GameObject grenadeButtonGO;
    public GameObject dodgeButtonGo;

    [Header("Components")]
    [Space(5)]
    public GameObject slideComponentGO;

    /// <summary>
    /// Runs from the Singleton base. When disableOnStart is true, every referenced object must be
    /// assigned, since SetActive on an unassigned reference throws here.
    /// </summary>
    protected override void SingletonAwake()
    {
        if (disableOnStart)
        {
            joystickGO.SetActive(false);
            rightTouchGO.SetActive(false);
            aimButtonGO.SetActive(false);
            shouldButtonGO.SetActive(false);
            fireGO.SetActive(false);
            dodgeGO.SetActive(false);
            jumpButtobGO.SetActive(false);
            grenadeButtonGO.SetActive(false);
            dodgeButtonGo.SetActive(false);
            slideComponentGO.SetActive(false);
        }

    }
    /// <summary>
    /// Each listed element is switched the same way, and passing no elements does nothing; for
    /// example EnableButton(false, RigElement.JumpButton, RigElement.FireZone) hides jumpButtobGO
    /// and fireGO.
    /// </summary>
    public void EnableButton(bool enable, params RigElement[] rigElements)
    {
        for (int i = 0; i < rigElements.Length; i++)
        {
            getUIElement(rigElements[i]).SetActive(enable);
        }
    }
    /// <summary>
    /// Covers the same objects SingletonAwake hides except dodgeButtonGo, which no RigElement value
    /// maps to either, so that object keeps its current state.
    /// </summary>
    public void EnableAllElements(bool enable)
    {
        joystickGO.SetActive(enable);
        rightTouchGO.SetActive(enable);
        aimButtonGO.SetActive(enable);
        shouldButtonGO.SetActive(enable);
        fireGO.SetActive(enable);
        dodgeGO.SetActive(enable);
        jumpButtobGO.SetActive(enable);
        grenadeButtonGO.SetActive(enable);
        slideComponentGO.SetActive(enable);
    }
    /// <summary>
    /// A value outside the named members returns null, so check the result before use.
    /// </summary>
    public GameObject getUIElement(RigElement element)
    {
        switch (element)
        {
            case RigElement.JoyStick:
                return joystickGO;
            case RigElement.TouchZone:
                return rightTouchGO;
            case RigElement.FireZone:
                return fireGO;
            case RigElement.AimButton:
                return aimButtonGO;
            case RigElement.shoulderButton:
                return shouldButtonGO;
            case RigElement.DogeButton:
                return dodgeGO;
            case RigElement.JumpButton:
                return jumpButtobGO;
            case RigElement.GrenadeButton:
                return grenadeButtonGO;
            case RigElement.SlideComponent:
                return slideComponentGO;
            default:
                return null;
        }
    }
}
