using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The local player's crosshair: four lines pushed out from the centre by the current spread, a
/// middle dot, a hit marker and a reload fill. Each shot widens the spread up to the weapon's
/// maximum; it holds for the time given and then shrinks back to the weapon's minimum.
/// </summary>
public class CrosshairController : Singleton<CrosshairController>
{
    [Header("Components")]
    //Shown while aiming; holds the lines and the middle dot
    public GameObject crosshairHolder;
    public RectTransform topLine;
    public RectTransform bottomLine;
    public RectTransform leftLine;
    public RectTransform rightLine;
    public GameObject middleDot;

    [Space(5)]
    public GameObject hitMarker;
    public float hitMarkerTime = 0.2f;

    [Space(5)]
    public Image reloadImage;

    [Header("Spread")]
    //Turns the crosshair spread into the screen offset of a shot's spray
    public float fireSpread = 1f;
    //Spread lost per second once a shot's widening has run out
    public float spreadRecoverSpeed = 30f;

    //The distance of the lines from the centre, in screen pixels
    public float currentSpread { get; private set; }

    private float minSpread;
    private float maxSpread;
    private float spreadHoldTime;

    private bool isReloading;
    private float reloadStartTime;
    private float reloadTime;

    void Update()
    {
        if (Time.time > spreadHoldTime && currentSpread > minSpread)
        {
            currentSpread = Mathf.MoveTowards(currentSpread, minSpread, spreadRecoverSpeed * Time.deltaTime);
        }

        topLine.anchoredPosition = new Vector2(0, currentSpread);
        bottomLine.anchoredPosition = new Vector2(0, -currentSpread);
        leftLine.anchoredPosition = new Vector2(-currentSpread, 0);
        rightLine.anchoredPosition = new Vector2(currentSpread, 0);

        if (isReloading)
        {
            reloadImage.fillAmount = (Time.time - reloadStartTime) / reloadTime;
        }
    }

    /// <summary>
    /// Sets the selected weapon's spread range and starts at its minimum.
    /// </summary>
    public void SetSpread(float _minSpread, float _maxSpread)
    {
        minSpread = _minSpread;
        maxSpread = _maxSpread;
        currentSpread = minSpread;
    }

    /// <summary>
    /// Widens the spread by amount, no further than the maximum, and holds it for time seconds.
    /// </summary>
    public void Spread(float amount, float time)
    {
        currentSpread = Mathf.Min(currentSpread + amount, maxSpread);
        spreadHoldTime = Time.time + time;
    }

    /// <summary>
    /// Shows or hides the crosshair. Showing it puts the spread back to the minimum unless
    /// resetSpread is false (cover, where aiming goes on and off between shots).
    /// </summary>
    public void ShowCrosshair(bool show, bool resetSpread = true)
    {
        crosshairHolder.SetActive(show);

        if (show && resetSpread)
        {
            currentSpread = minSpread;
        }
    }

    public void ShowMiddleDot(bool show)
    {
        middleDot.SetActive(show);
    }

    public void ShowHitMarker()
    {
        hitMarker.SetActive(true);
        CancelInvoke("HideHitMarker");
        Invoke("HideHitMarker", hitMarkerTime);
    }

    void HideHitMarker()
    {
        hitMarker.SetActive(false);
    }

    public void StartReload(float _reloadTime)
    {
        isReloading = true;
        reloadStartTime = Time.time;
        reloadTime = _reloadTime;

        reloadImage.fillAmount = 0;
        reloadImage.gameObject.SetActive(true);
    }

    public void EndReload()
    {
        isReloading = false;
        reloadImage.gameObject.SetActive(false);
    }
}
