/*
 * Loads the scene whose build index is in RougeGameManager's sceneLoaderData without activating it
 * and shows load progress on a slider. It then either activates the scene at once or waits for the
 * player to press the go button, depending on waitForPlayerInput.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Read from RougeGameManager by SceneLoader: the build index to load and whether to wait for the
/// go button.
/// </summary>
public class SceneLoaderData
{
    public int levelIndex;
    public bool waitForPlayerInput;
}
public class SceneLoader : MonoBehaviour
{
    AsyncOperation async;
    private bool done;
    public GameObject animatedLoadGo;
    public GameObject goButton;
    public Slider slider;
    
    private void Start()
    {
        goButton.SetActive(false);
        animatedLoadGo.SetActive(true);
        StartCoroutine(nameof(LoadLevel));
        
        SoundManager.Play_Load_Music(0);
    }

    System.Collections.IEnumerator LoadLevel()
    {
        async = SceneManager.LoadSceneAsync(RougeGameManager.GetInstance().sceneLoaderData.levelIndex);
        // Holding activation makes Unity stop progress at 0.9 until allowSceneActivation is set,
        // which is why Update tests for 0.9 rather than 1.
        async.allowSceneActivation = false;

        yield return async;
    }
     
    private void Update()
    {
        if (async != null)
        {
            if(!done)
                slider.value = async.progress;
         
            if (async.progress >= 0.9f && !done)
            {
                if (RougeGameManager.GetInstance().sceneLoaderData.waitForPlayerInput == true)
                {
                    slider.value = 1;
                    // done stops further slider updates, and this branch, once the go button is
                    // shown.
                    done = true;
                    goButton.SetActive(true);
                    animatedLoadGo.SetActive(false);
                }
                else
                {
                    slider.value = 1;
                    Go();
                }
            }
        }
    }

    public void Go()
    {
        SoundManager.Stop_Music();
        async.allowSceneActivation = true;
    }
}
