/*
 * Shows a popup with up to ui_Texts.Length lines and plays its open animation. After lifeTime
 * seconds it plays the close animation, and it hides the object one second later.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopUp : MonoBehaviour
{
    public string OpenName = "Open";
    public string CloseName = "Close";

    public Text[] ui_Texts;
    public GameObject popUpGameObject;

    Animator animator;
    private void Awake()
    {
        if (animator == null)
        {
            animator = popUpGameObject.GetComponent<Animator>();
        }

        popUpGameObject.SetActive(false);
    }

    public void PopUP(float lifeTime = 1f, params string[] texts)
    {
        // Pending hide calls from an earlier popup are cancelled, so a new popup restarts the
        // timer instead of closing early.
        CancelInvoke("Deactivate");
        CancelInvoke("DisableGO");

        // Labels without a matching argument are blanked and extra arguments are ignored. For
        // example, three labels with texts ("A") give "A", "", "".
        for (int i = 0; i < ui_Texts.Length; i++)
        {
            if (i < texts.Length)
            {
                ui_Texts[i].text = texts[i];
            }
            else
            {
                ui_Texts[i].text = string.Empty;
            }
        }

        popUpGameObject.SetActive(true);

        animator.Play(OpenName);

        Invoke("Deactivate", lifeTime);
    }

    public void Deactivate()
    {
        animator.Play(CloseName);

        // The fixed one-second delay lets the close animation play before the object is disabled.
        Invoke("DisableGO", 1f);
    }

    void DisableGO()
    {
        popUpGameObject.SetActive(false);
    }
}
