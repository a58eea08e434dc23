/*
 * Draws a stat as a fill bar and previews a change with a second bar. A higher new value fills
 * geaterValueImage, while a lower one shrinks valueImage and shows the old level in
 * lowerValueImage.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatsSlider : MonoBehaviour
{
    public Image valueImage, geaterValueImage, lowerValueImage;

    public float Value;
    public float extraValue;
    public float maxValue;

    /// <summary>
    /// The fill is Value / maxValue, so maxValue must be nonzero; for example, 30 of 60 fills half
    /// the bar.
    /// </summary>
    public void setValue(float amount)
    {
        Value = amount;
        valueImage.fillAmount = Value / maxValue;
        geaterValueImage.gameObject.SetActive(false);
        lowerValueImage.gameObject.SetActive(false);
    }

    public void setStatValue(float amount)
    {
        Value = amount;
        valueImage.fillAmount = Value / maxValue;
        geaterValueImage.gameObject.SetActive(false);
        lowerValueImage.gameObject.SetActive(false);
    }

    /// <summary>
    /// Value itself is not changed. With Value 40 and maxValue 100, amount 60 gives fills of 0.4
    /// and 0.6 on the greater bar, and amount 25 gives 0.25 on the main bar and 0.4 on the lower
    /// bar. An equal amount counts as greater.
    /// </summary>
    public void setStatUpdateValue(float amount)
    {
        bool greater = amount >= Value;
        geaterValueImage.gameObject.SetActive(greater);
        lowerValueImage.gameObject.SetActive(!greater);
        valueImage.fillAmount = Value / maxValue;

        if (greater)
        {
            geaterValueImage.fillAmount = amount / maxValue;
        }
        else
        {
            valueImage.fillAmount = amount / maxValue;
            lowerValueImage.fillAmount = Value / maxValue;
        }
    }
}
