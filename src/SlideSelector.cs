/*
 * Central point for a horizontal swipe selector. Two SlideSelectorWidgets report their drag
 * position here, and each report cross-fades the front selector out and the background in. A
 * release past half of endDragPos raises onSelectorChange with the swipe direction, and a tap
 * raises onTap. The class also writes the ammo and grenade HUD texts and loads the two weapon
 * sprites into the selector's icons.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SlideSelector : Singleton<SlideSelector>
{
    public SlideSelectorWidget selector;
    public SlideSelectorWidget background;
    public GameObject ammoGO;
    public TextMeshProUGUI currAmmo;
    public TextMeshProUGUI maxAmmo;

    [Header("Grenade")]
    [Space(5)]
    public Text grenadeCount;

    /// <summary>
    /// Drag distance, in anchored units, that counts as a full swipe. The ratio may exceed 1; the
    /// widgets clamp it to 1.2.
    /// </summary>
    private float endDragPos = 180;




    protected override void SingletonAwake()
    {
        selector.Initialize(this, true);
        background.Initialize(this, false);
    }

    public event voidEvent onSelectorChange;
    public delegate void voidEvent(bool next);

    public event tapEvent onTap;
    public delegate void tapEvent();

    public void CurrentWidgetDrag(float position)
    {

        // At x -90, percent is 0.5, so the selector and the background both sit at scale and alpha
        // 0.5. At -216, percent is 1.2: the selector clamps to 0 and the background reaches 1.2.
        float percent = Mathf.Abs(position) / endDragPos;

        selector.setUndockPercentage(1 - percent);

        background.setDockPercentage(percent);

    }

    public void DragDone(float position)
    {
        float percent = Mathf.Abs(position) / endDragPos;
        // Exactly half does not count. At +100 (ratio 0.56) listeners get true, and at -100 they
        // get false. Both widgets reset either way.
        if (percent > 0.5f)
        {
            if (onSelectorChange != null)
                onSelectorChange(position > 0 ? true : false);
        }

        selector.reset();
        background.reset();
    }

    public void Tap()
    {
        if (onTap != null)
            onTap();
    }

    public void SetWidget()
    {
    }
    public void UpdateGrenadeCount(int amount)
    {
        grenadeCount.text = amount.ToString();
        grenadeCount.color = amount == 0 ? Color.red : Color.white;


    }
    public void ShowAmmoCount(bool show)
    {
        ammoGO.SetActive(show);

    }
    public void UpdateCurrAmmo(int _currAmmo)
    {
        currAmmo.text = _currAmmo.ToString();
    }
    public void UpdateAmmo(int _currAmmo, int _maxAmmo)
    {
        currAmmo.text = _currAmmo.ToString();
        maxAmmo.text = _maxAmmo.ToString();
    }
    public void SetSelectorIndex(int index)
    {
        selector.SetIcon(index);
    }
    public void InitializeSelectorImage()
    {
        // Icon slot 0 shows the weapon from GetSelectedWeapon(true), and slot 1 the one from
        // GetSelectedWeapon(false).
        selector.icon[0].GetComponent<Image>().sprite = Singleton<WeaponViewManager>.GetInstance().GetWeaponImage(Singleton<WeaponManager>.GetInstance().GetSelectedWeapon(true).weaponID);
        selector.icon[1].GetComponent<Image>().sprite = Singleton<WeaponViewManager>.GetInstance().GetWeaponImage(Singleton<WeaponManager>.GetInstance().GetSelectedWeapon(false).weaponID);
    }
}
