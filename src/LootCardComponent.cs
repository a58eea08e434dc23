/*
 * Shows one loot card that starts face down and, when flipped, reveals either a cash reward or
 * points for a character. LootPage sets the card up with InitializeCard, and Flip plays the
 * animation and schedules FlipCard. FlipCard applies the reward once, animates the point bar
 * through SetValue, and reports back through parentPage.FlipCard. EnableMotion and OnDisable open
 * and reset the card's open/close motion.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using UnityEngine.UI;

public class LootCardComponent : MonoBehaviour {
    #region Character
    [FoldoutGroup("Character")]
    public GameObject characterGO;
    [FoldoutGroup("Character")]
    public TMPro.TextMeshProUGUI characterName;
    [FoldoutGroup("Character")]
    public TMPro.TextMeshProUGUI tagLabel;
    [FoldoutGroup("Character")]
    public TMPro.TextMeshProUGUI characterAmount;
    [FoldoutGroup("Character")]
    public Slider characterPointSlider;
    [FoldoutGroup("Character")]
    public TMPro.TextMeshProUGUI characterPointMinMax;
    [FoldoutGroup("Character")]
    public Image characterIconImage;
    #endregion
    #region Cash
    [FoldoutGroup("Cash")]
    public GameObject cashGO;
    [FoldoutGroup("Cash")]
    public TMPro.TextMeshProUGUI cashAmount;
    #endregion

    [Space(Constants.constants.spaceAmount)]
    public float flipTime;
    [Space(Constants.constants.spaceAmount)]
    public EMOpenCloseMotion motion;

    [Space(10)]
    public GameObject backGO;
    public GameObject frontGO;

    LootPage parentPage;
    CharacterSet characterSet;
    LootItem lootItem;

    Animator animator;

    /// <summary>
    /// Set on reveal and cleared by InitializeCard; it stops FlipCard from granting a reward twice
    /// when Flip is called again.
    /// </summary>
    bool hasFlipped;

    public void InitializeCard(LootPage page, LootItem _lootItem) {
        parentPage = page;
        // activeInHierarchy is also false while the card itself is inactive, so a hidden card is
        // always reset to its back face.
        if(!backGO.activeInHierarchy) {
            backGO.SetActive(true);
            frontGO.SetActive(false);
        }

        lootItem = _lootItem;
        hasFlipped = false;

        gameObject.SetActive(true);

        // The animator is looked up once, on the first child, and reused on later initializations.
        if(animator == null) {
            animator = transform.GetChild(0).GetComponent<Animator>();
        }
    }

    public void DisableCard() {
        gameObject.SetActive(false);
    }

    public void Flip() {
        animator.Play("Flip");
        // FlipCard runs flipTime seconds after the animation starts.
        Invoke("FlipCard", flipTime);
    }

    void FlipCard() {
        if (hasFlipped) {
            return;
        }

        hasFlipped = true;
        SoundManager.PlayActivitySound(UISoundFx.ActivitySoundType.CardFlip);

        backGO.SetActive(false);
        frontGO.SetActive(true);
        
        // The ID "CASH" marks a cash reward, added as "CA" currency; every other ID is looked up
        // as a character set.
        if (lootItem.ID == "CASH") {
            cashGO.SetActive(true);
            characterGO.SetActive(false);
            cashAmount.text = "x" + lootItem.Amount.ToString();
            Singleton<UserManager>.GetInstance().AddCurrency("CA", lootItem.Amount);
        } else {

            characterSet = Singleton<CharacterManager>.GetInstance().GetCharacterSet(lootItem.ID);
            characterIconImage.sprite = Singleton<CharacterViewManager>.GetInstance().GetCharacterIconSprite(characterSet.ID);

            int originalXP = characterSet.characterPoint;
            // Bar maximum in points; CharacterSelectionPage uses the same 1000 as its threshold
            // for buttons[2].
            int maxPoint = 1000;

            characterPointSlider.value = originalXP;

            cashGO.SetActive(false);
            characterGO.SetActive(true);

            characterName.text = lootItem.ID;
            characterAmount.text = "x" + lootItem.Amount.ToString();
            tagLabel.text = characterSet.characterTag.ToString();

            // Points are added to the set returned by the manager, and the bar then animates from
            // the old value to the new one.
            characterSet.characterPoint += lootItem.Amount;


            StartCoroutine(SetValue(characterSet.characterPoint, maxPoint));
        }

        parentPage.FlipCard();
    }

    public float moveSpeed = 5f;
    
    IEnumerator SetValue(int targetXP, int maxPoint)
    {
        // Raises the slider each frame until it reaches the target or the slider's own maximum.
        // With moveSpeed 5 and maxPoint 1000, a frame at 60 fps adds about 83 points.
        while (characterPointSlider.value < Mathf.Min(targetXP, characterPointSlider.maxValue))
        {
            // moveSpeed is full bars (maxPoint) per second of frame time.
            characterPointSlider.value += Time.deltaTime * moveSpeed * maxPoint;
            characterPointMinMax.text = ((int)characterPointSlider.value).ToString() + "/" + maxPoint.ToString();
            yield return new WaitForEndOfFrame();

        }
        // Ends on the exact target; the label shows the raw value, so a target of 1200 reads
        // 1200/1000 while the slider is clamped to its maxValue.
        characterPointSlider.value = targetXP;
        characterPointMinMax.text = targetXP.ToString() + "/" + maxPoint.ToString();
    }

    public void EnableMotion()
    {
        backGO.SetActive(true);
        frontGO.SetActive(false);
        if (motion)
            motion.Open(false);
    }

    /// <summary>
    /// Resets the motion to closed, so the next enable starts from the closed state.
    /// </summary>
    private void OnDisable()
    {
        if (motion)
            motion.SetStateToClose();
    }
}
