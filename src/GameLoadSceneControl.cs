/*
 * Waits waitTime seconds, then loads the connection scene if TutorialComplete is saved, otherwise
 * the tutorial; ClearKey deletes that key.
 */
using UnityEngine;


public class GameLoadSceneControl : MonoBehaviour
{
	public float waitTime = 1.5f;

	void Start()
	{
		Invoke("GotoConnectionScene", waitTime);
	}

	public void GotoConnectionScene()
	{
		if (PlayerPrefs.HasKey("TutorialComplete"))
		{
			RougeGameManager.GetInstance().LoadLevel(RougeGameManager.GameScenes.ConnectionScene);
		}
		else
		{
			RougeGameManager.GetInstance().LoadLevel(RougeGameManager.GameScenes.TutorialScene);
		}
	}

	public void ClearKey()
	{
		PlayerPrefs.DeleteKey("TutorialComplete");
	}
}
