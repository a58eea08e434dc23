/*
 * Shows a points value as an animated fill bar and label. SetProgression resets both to zero and
 * restarts the coroutine, which grows the fill each frame until it reaches targetCP out of 1000,
 * then snaps to the exact value.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class CharacterProgressionUI : MonoBehaviour {
    public GameObject parentGO;
    public TextMeshProUGUI currentPointLabel;
    public Image currentPointSlider;

    public int targetCP;

    public float progressionSpeed = 10.0f;

    public void SetProgression(int _targetCP) {
        parentGO.SetActive(true);
        currentPointSlider.fillAmount = 0.0f;
        targetCP = _targetCP;
        currentPointLabel.text = "0";

        // Stopping first keeps two animations from competing for the same bar when this is called
        // again mid-fill.
        StopAllCoroutines();
        StartCoroutine("SetProgress");
    }

    public void DisableUI () {
        parentGO.SetActive(false);
    }

    IEnumerator SetProgress () {
        // Example: 250 points gives a target fill of 0.25 and a final label of 25; above 1000 the
        // target is a full bar, as the image clamps fill to 1.
        float targetAmount = Mathf.Min(((float)targetCP) / 1000.0f, 1.0f);
        while (currentPointSlider.fillAmount < targetAmount) {
            // Fill runs from 0 to 1, so with a speed of 10 a full bar takes about a tenth of a
            // second. The label shows the fill times 100.
            currentPointSlider.fillAmount += Time.deltaTime * progressionSpeed;
            currentPointLabel.text = ((int)(currentPointSlider.fillAmount * 100.0f)).ToString();
            yield return new WaitForEndOfFrame();
        }
        // Snapping afterwards removes the overshoot left by the last frame's step.
        currentPointSlider.fillAmount = targetAmount;
        currentPointLabel.text = ((int)(((float)targetCP)/1000.0f*100.0f)).ToString();
    }


}
