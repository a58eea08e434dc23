// Stand-in for the EMOpenCloseMotion UI-motion component: no animation here; opening shows the
// object it sits on and closing hides it, at once.
using UnityEngine;

public class EMOpenCloseMotion : MonoBehaviour
{
    public void Open(bool animate) => gameObject.SetActive(true);

    public void Close(bool animate) => gameObject.SetActive(false);

    /// <summary>Puts the motion in its closed state without playing it.</summary>
    public void SetStateToClose() => gameObject.SetActive(false);
}
