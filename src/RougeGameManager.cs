/*
 * Keeps one persistent game manager that decides how the player connects, tracks connection state
 * and routes scene changes. SingletonAwake fills the resolution list, creates the shared
 * SceneLoaderData, puts Photon in offline mode while testing, and keeps the object alive across
 * loads. Start then begins connecting when fromMenu is set. ConnectionSuccess, ConnectionLost and
 * Logout set the private Connected flag. ConnectionLost and Logout switch to the connection scene
 * only when that flag was already set. Scene loads either go straight to a scene or pass through
 * the SceneLoader scene, with the target stored in sceneLoaderData.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using PlayFab.ClientModels;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using PrivaRex;

public class RougeGameManager : Singleton<RougeGameManager>
{
    /// <summary>
    /// Values are cast to int and used as build indices: ConnectionScene is 2, SceneLoader is 3 and
    /// MainMenu is 4. Reordering the entries changes which scene loads.
    /// </summary>
    public enum GameScenes
    {
        GameLoad,
        TutorialScene,
        ConnectionScene,
        SceneLoader,
        MainMenu,
        StatsMenu,
        DesertMap,
        SnowMap
    }

    public enum SaveType
    {
        Urgent,
        Normal,
    }

    public enum GameMode
    {
        FreeForAll,
        TeamDeathMatch,
        CapturePoint
    }

    public delegate void voidEvent();

    public GameSettingsManager gameSettings;

    public string GameVersion = "Alpha_V1";

    public static bool isGuest = false;
    public bool isTesting = true, loadPlayFab = true, fromMenu = true;
    public bool lostConnection { get; private set; }

    public static event voidEvent onConnectionSuccess;
    bool Connected;

    public List<Vector2> resolutionDatas { get; private set; }
    public SceneLoaderData sceneLoaderData { get; private set; }

    public bool depreciatedversion { get; private set; }

    public GameTitleData gameTitleData { get; private set; }
    private List<Object> allResourceRequest;

    protected override void SingletonAwake()
    {
        Connected = false;
        allResourceRequest = new List<Object>();

        resolutionDatas = new List<Vector2>();
        // Offsets count back from the end of Screen.resolutions: 2 adds the second-to-last entry,
        // then 1 adds the last.
        AddResolution(2);
        AddResolution(1);

        // When the array is too short, both lookups throw and are caught, so the current screen
        // resolution is added as a fallback.
        if (resolutionDatas.Count < 1)
        {
            resolutionDatas.Add(new Vector3(Screen.currentResolution.width, Screen.currentResolution.height));
        }

        sceneLoaderData = new SceneLoaderData();

        // Photon runs offline while isTesting is set, which is also when shouldReplicate returns
        // false.
        PhotonNetwork.offlineMode = isTesting;

        // Keeps sceneLoaderData and connection state alive across the scene switches this class
        // triggers.
        DontDestroyOnLoad(this);
    }

    void AddResolution(int offset)
    {
        Resolution[] res = Screen.resolutions;

        try
        {
            resolutionDatas.Add(new Vector2(res[res.Length - offset].width, res[res.Length - offset].height));
        }
        catch
        {
            Debug.Log("Failed to add resolution");
        }
    }

    void Start()
    {
        if (fromMenu)
        {
            InitializeConnection();
        }

        QualitySettings.vSyncCount = 1;
        // 0.0333 s gives roughly 30 fixed updates per second.
        Time.fixedDeltaTime = 0.0333f;
    }

    public static bool shouldReplicate()
    {
        return !instance.isTesting;
    }

    [Button]
    public void InitializeConnection()
    {
        if (loadPlayFab)
        {
            // Saved credentials are stored as a JSON PlayerPrefsUser under this key; without them
            // the player continues as a guest.
            if (PlayerPrefs.HasKey("PlayerPrefsUser"))
            {
                PlayerPrefsUser savedUser = JsonUtility.FromJson<PlayerPrefsUser>(PlayerPrefs.GetString("PlayerPrefsUser"));
                NetworkConnector.GetInstance().ConnectToPlayfab(savedUser.username, savedUser.password);
                isGuest = false;
                UserManager.GetInstance().SetAsGuest(false);
            }
            else
            {
                NetworkConnector.GetInstance().PlayAsGuest();
            }
        }
        else
        {
            // With PlayFab disabled, the player is marked as a guest and connected straight to
            // Photon.
            isGuest = true;
            UserManager.GetInstance().SetAsGuest(true);
            PhotonNetworkManager.GetInstance().ConnectToPhoton();
        }
    }

    public void InitializeConnection(string username, string password)
    {
        NetworkConnector.GetInstance().ConnectToPlayfab(username, password);
        isGuest = false;
        UserManager.GetInstance().SetAsGuest(false);
    }

    public void InitializeNewConnection(string username, string password)
    {
        NetworkConnector.GetInstance().RegisterNewAccount(username, password);
        isGuest = false;
        UserManager.GetInstance().SetAsGuest(false);
    }

    public void InitializeGuestConnection()
    {
        isGuest = true;
        UserManager.GetInstance().SetAsGuest(true);
        NetworkConnector.GetInstance().PlayAsGuest();
    }

    public void ConnectionLost()
    {
        // Only a previously connected session triggers the scene switch, so repeated loss reports
        // load the connection scene once.
        if (Connected)
        {
            lostConnection = true;
            SceneManager.LoadScene((int)GameScenes.ConnectionScene, LoadSceneMode.Single);
        }

        Connected = false;
    }

    public void ConnectionSuccess()
    {
        Connected = true;
        lostConnection = false;

        // When fromMenu is set, the method returns before loading the main menu and before raising
        // onConnectionSuccess.
        if (fromMenu)
        {
            return;
        }

        LoadLevel_Async(GameScenes.MainMenu, false);

        if (onConnectionSuccess != null)
        {
            onConnectionSuccess();
        }
    }

    public void Logout()
    {
        // The other managers' Logout methods run before the scene reload; none of them run when
        // not connected.
        if (Connected)
        {
            lostConnection = false;
            PhotonNetworkManager.GetInstance().Logout();
            WeaponManager.GetInstance().Logout();
            CharacterManager.GetInstance().Logout();
            UserManager.GetInstance().Logout();
            SocialManager.GetInstance().Logout();
            SceneManager.LoadScene((int)GameScenes.ConnectionScene, LoadSceneMode.Single);
        }

        Connected = false;
    }

    public void LoadLevel(int level, bool waitForPlayerInput = true)
    {
        // The target index travels in sceneLoaderData, which survives the switch to the
        // SceneLoader scene because this object is not destroyed on load.
        sceneLoaderData.levelIndex = level;
        sceneLoaderData.waitForPlayerInput = waitForPlayerInput;
        SceneManager.LoadScene((int)GameScenes.SceneLoader, LoadSceneMode.Single);
    }

    /// <summary>
    /// Same as the int overload, but takes a scene enum and defaults waitForPlayerInput to false
    /// instead of true.
    /// </summary>
    public void LoadLevel_Async(GameScenes level, bool waitForPlayerInput = false)
    {
        sceneLoaderData.levelIndex = (int)level;
        sceneLoaderData.waitForPlayerInput = waitForPlayerInput;
        SceneManager.LoadScene((int)GameScenes.SceneLoader, LoadSceneMode.Single);
    }

    /// <summary>
    /// Loads the scene directly, skipping the SceneLoader step.
    /// </summary>
    public void LoadLevel(GameScenes level)
    {
        SceneManager.LoadScene((int)level, LoadSceneMode.Single);
    }

    public void Save(UserDataType keyToSave, SaveType saveType = SaveType.Normal)
    {
        NetworkConnector.GetInstance().SaveUserData(keyToSave, saveType);
    }

    public bool LoadGameTitleData(GameTitleData _gameTitleData, List<string> correctGameVersions)
    {
        bool versionCorrect = false;

        // Requires an exact, case-sensitive match with GameVersion, so "Alpha_V1.01" does not
        // match "Alpha_V1". The loop does not stop at the first hit, and an empty list returns
        // false.
        for (int i = 0; i < correctGameVersions.Count; i++)
        {
            if (correctGameVersions[i].Equals(GameVersion))
            {
                versionCorrect = true;
            }
        }

        if (versionCorrect)
        {
            Debug.Log("Found version!");
        }

        // The title data is stored whether or not the version matched; the caller decides what to
        // do from the return value.
        gameTitleData = _gameTitleData;

        return versionCorrect;
    }

    /// <summary>
    /// Odin inspector button that only logs the settings JSON and a version list of "Alpha_V1.01"
    /// plus GameVersion; nothing is saved.
    /// </summary>
    [Button(ButtonSizes.Small)]
    public void CreatePartTitleData()
    {
        List<string> correctVersions = new List<string>();
        correctVersions.Add("Alpha_V1.01");
        correctVersions.Add(GameVersion);

        string json = JsonUtility.ToJson(gameSettings.gameSetting);
        Debug.Log(json);

        json = JsonUtility.ToJson(new GameVersions() { correctGameVersions = correctVersions });
        Debug.Log(json);
    }

    public void AddResourceRequest(Object assetToAdd)
    {
    }

    public void ClearAllResourceRequest()
    {
        if (allResourceRequest == null || allResourceRequest.Count == 0)
        {
            return;
        }

        // Each stored asset is unloaded and its slot set to null before the list is emptied.
        for (int i = 0; i < allResourceRequest.Count; i++)
        {
            Resources.UnloadAsset(allResourceRequest[i]);
            allResourceRequest[i] = null;
        }

        allResourceRequest.Clear();
    }

    /// <summary>
    /// These four static methods open external pages through Application.OpenURL.
    /// </summary>
    public static void OpenTwitter()
    {
        Application.OpenURL("https://twitter.com/ExampleStudio");
    }

    public static void OpenFacebook()
    {
        Application.OpenURL("https://www.facebook.com/ExampleStudio/");
    }

    public static void OpenYoutube()
    {
        Application.OpenURL("https://www.youtube.com/channel/EXAMPLE_CHANNEL_ID");
    }

    public static void OpenInstagram()
    {
        Application.OpenURL("https://www.instagram.com/examplestudio/");
    }
}

/// <summary>
/// Serializable so that JsonUtility can read and write it.
/// </summary>
[System.Serializable]
public class GameTitleData
{
    public List<GameSettingData> allGameData;

    [Space(10)]
    public bool useGoldUnlock;
}

/// <summary>
/// Wraps the version list in an object, because JsonUtility cannot serialize a bare list at the top
/// level.
/// </summary>
[System.Serializable]
public class GameVersions
{
    public List<string> correctGameVersions;
}
