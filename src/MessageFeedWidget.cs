/*
 * Draws one feed row with two TextMeshPro labels. A kill row gets two coloured names and shows the
 * weapon image. A plain message row gets a coloured name and text, and hides the weapon image. The
 * CanvasGroup and GameObject getters cache their lookups on first use, so a caller that fades the
 * row through alpha still gets a component even if Awake has not run.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MessageFeedWidget : MonoBehaviour {

    public TextMeshProUGUI firstText;              // Killer's name.
    public TextMeshProUGUI secondText;              // Killed player's name.
    public Image wepImage;
    [Space(5)]
    public Color defaultColor;

    public CanvasGroup _canvas; 
    GameObject gObject;
    
    private void Awake()
    {
        _canvas = GetComponent<CanvasGroup>();
    }

    public void Display(string killer, string deadPlayer,Color killerColor, Color deadColor)
    {
        firstText.text = killer;
        secondText.text = deadPlayer;
        firstText.color = killerColor;
        secondText.color = deadColor;
        // This is a Unity object truth test, so rows without an assigned weapon image skip this
        // step.
        if (wepImage)
            wepImage.gameObject.SetActive(true);
    }

    public void Display(string pName, string message, Color pColor)
    {
        firstText.text = pName;
        secondText.text = message;
        firstText.color = pColor;
        // A defaultColor with zero alpha counts as unset. The second label then keeps whatever
        // colour it last had, such as the victim colour from an earlier kill row.
        if (defaultColor.a > 0)
            secondText.color = defaultColor;
        if (wepImage)
            wepImage.gameObject.SetActive(false);




    }


    public CanvasGroup getCanvas()
    {
        if (_canvas == null)
            _canvas = GetComponent<CanvasGroup>();
       return _canvas;
    }
    public GameObject GetGameObject()
    {
        if (gObject == null)
            gObject= gameObject;
        return gObject;
    }
}
