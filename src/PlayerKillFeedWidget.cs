/*
 * A single-label feed row that sets its text and, in one overload, an icon. It then opens an
 * optional motion component by calling Open(true). Its cached CanvasGroup and GameObject getters
 * work like those of MessageFeedWidget.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PlayerKillFeedWidget : MonoBehaviour {

    public TextMeshProUGUI messagetext;              
    public Image wepImage;
    public EMOpenCloseMotion openCloseMotion;


    public CanvasGroup _canvas;
    GameObject gObject;



    private void Awake()
    {
        _canvas = GetComponent<CanvasGroup>();
       
    }

   


    // Notify all players of a kill
    public void Display(string message)
    {
        messagetext.text = message;

        // The motion is optional; without it only the text changes.
        if(openCloseMotion!=null)
        {
            openCloseMotion.Open(true);
        }

    }

    // Notify all players of a kill
    public void Display(string message, Sprite icon)
    {
        messagetext.text = message;
        wepImage.sprite = icon;
        // A null icon disables the image instead of drawing it with no sprite.
        wepImage.enabled = wepImage.sprite != null;


        if (openCloseMotion != null)
        {
            openCloseMotion.Open(true);
        }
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
            gObject = gameObject;
        return gObject;
    }
}
