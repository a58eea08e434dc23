/*
 * Handles dragging for one selector layer. While active, it moves itself horizontally with the
 * pointer and passes its x to SlideSelector, which then sets the dock or undock percentage on both
 * layers. Initialize records the resting anchored position and whether this is the visible,
 * interactive layer. reset returns the layer to that position with full or zero scale and alpha.
 * An inactive layer ignores drags and blocks no raycasts.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SlideSelectorWidget : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    [SerializeField]
    public GameObject[] icon;

    private Vector2 anchoredPosition;
    private RectTransform rTransform;
    private CanvasGroup canGroup;
    SlideSelector selector;
    bool isActive = true;
    int lastI = -1;
    private void Awake()
    {
        rTransform = GetComponent<RectTransform>();
        canGroup = GetComponent<CanvasGroup>();
    }


    public void Initialize(SlideSelector _selector, bool _active)
    {

        selector = _selector;

        // Components are also fetched here when canGroup is still unset, for example if Initialize
        // is called before this widget's Awake.
        if (!canGroup)
        {
            rTransform = GetComponent<RectTransform>();
            canGroup = GetComponent<CanvasGroup>();
        }



        // The position at initialization becomes the rest point for reset; dragging never changes
        // it.
        anchoredPosition = rTransform.anchoredPosition;

        isActive = _active;


        if (isActive)
        {
            canGroup.interactable = true;
            canGroup.blocksRaycasts = true;
            canGroup.alpha = 1;
            rTransform.localScale = Vector2.one * 1;
        }
        else
        {
            canGroup.alpha = 0;
            canGroup.interactable = false;
            canGroup.blocksRaycasts = false;
            rTransform.localScale = Vector2.one * 0;
        }
        rTransform.anchoredPosition = anchoredPosition;



    }
    public void SetIcon(int i)
    {
        // lastI starts at -1, so the first call has no previous icon to switch off.
        if (lastI > -1)
        {
            icon[lastI].SetActive(false);
        }
        icon[i].SetActive(true);
        lastI = i;
    }
    public void setDockPercentage(float percent)
    {

        // The 1.2 ceiling lets the scale overshoot a little past full size.
        percent = Mathf.Clamp(percent, 0, 1.2f);
        canGroup.alpha = percent;


        rTransform.localScale = Vector2.one * percent;
    }

    public void setUndockPercentage(float percent)
    {

        percent = Mathf.Clamp(percent, 0, 1.2f);
        canGroup.alpha = percent;

        rTransform.localScale = Vector2.one * percent;



    }

    public void reset()
    {


        if (isActive)
        {
            canGroup.alpha = 1;
            rTransform.anchoredPosition = anchoredPosition;
            rTransform.localScale = Vector2.one * 1;
        }
        else
        {
            canGroup.alpha = 0;
            rTransform.anchoredPosition = anchoredPosition;
            rTransform.localScale = Vector2.one * 0;
        }

    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!isActive)
            return;

    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!isActive)
            return;

        Vector2 pos = rTransform.anchoredPosition;
        // Only the horizontal delta is applied; y stays where it is.
        pos.x += eventData.delta.x;

        rTransform.anchoredPosition = pos;



        selector.CurrentWidgetDrag(pos.x);

    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!isActive)
            return;

        // DragDone decides the swap from the final x, not from the last delta.
        selector.DragDone(rTransform.anchoredPosition.x);



    }
}
