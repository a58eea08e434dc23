/*
 * Shows message halfway through WAItTime and then, if loadNexLevel is set, loads the scene at
 * nextlevelIndex in place of the current scenes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class LoadNextScene : MonoBehaviour
{
    public bool loadNexLevel;
    public int nextlevelIndex;

    public TextMeshProUGUI textMessage;

    public string message;

    public float WAItTime = 1;

    // Start is called before the first frame update
    void Start()
    {
        // With WAItTime 1 the text appears at 0.5 s and the load runs at 1 s. Invoke finds the
        // methods by name, so renaming them stops these calls.
        Invoke("LoadText", WAItTime / 2f);

        Invoke("LoadNextLevel", WAItTime);
    }

    void LoadText()
    {
        textMessage.text = message;
    }

    void LoadNextLevel()
    {
        if (loadNexLevel)
            SceneManager.LoadScene(nextlevelIndex, LoadSceneMode.Single);
    }
}
