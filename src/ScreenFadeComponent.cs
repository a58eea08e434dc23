/*
 * Plays fade animations by name: each FadeType member's name is used as an Animator state name on
 * layer 0, so the members and the states must match.
 */
using UnityEngine;

public class ScreenFadeComponent : MonoBehaviour
{
    public enum FadeType
    {
        Fade,
        QuickFade,
        SlowFade,
        FadeIn,
        FadeOut,
        SlowFadeIn,
        SlowFadeOut
    }
    public Animator animator;
    // Start is called before the first frame update
    void Start()
    {
        if (animator == null)
        {
            animator = GetComponent<Animator>();
        }
    }

    /// <summary>
    /// normalizeTime picks the start point in the clip, 0 for the beginning and 0.5 for halfway. An
    /// exception from Play is logged instead of thrown.
    /// </summary>
    public void Fade(FadeType fadeType, float normalizeTime = 0)
    {
        try
        {
            animator.Play(fadeType.ToString(), 0, normalizeTime); 
        }
        catch 
        {
            Debug.Log(fadeType.ToString() + " Does bit exist");
        }
    }
}
