/*
 * Drives the connection scene's UI by showing one panel at a time, checking login and registration
 * input, and starting connection attempts through RougeGameManager. Start builds the motion list,
 * picks the retry or default panel from the game manager's lostConnection flag, and then
 * subscribes to four NetworkConnector events, which OnDestroy removes again. From then on,
 * connector state changes set the text of the status message box. Login failures and lost
 * connections close that box and show either the info box or the retry panel. loginType records
 * which connect path ran last, so RetryConnection can repeat it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Sirenix.OdinInspector;
using System.Collections.Generic;


public class ConnectionSceneControl : MonoBehaviour
{
    /// <summary>
    /// Values are cast to int and used as indexes into panels and allMotions, so this order must
    /// match the order of the panels list; for example, RetryPanel is index 3.
    /// </summary>
    public enum Panels { defaultPanel, LoginPanel, RegisterPanel, RetryPanel, InvalidPanel }

	[FoldoutGroup("Login Panel")]
	public InputField loginUsernameField, loginPasswordField;
	[FoldoutGroup("Login Panel")]
	public GameObject messageBoxPanel;
	[FoldoutGroup("Login Panel")]
	public TextMeshProUGUI messageText;

	[FoldoutGroup("Register Panel")]
	public InputField registerUsernameField, registerPasswordField;

	[FoldoutGroup("Info Panel")]
	public GameObject infoMessageBoxPanel;
	[FoldoutGroup("Info Panel")]
	public TextMeshProUGUI infoMessage;

	public List<GameObject> panels;
	/// <summary>
	/// Holds one entry per panel at the same index, and an entry is null when that panel has no
	/// EMOpenCloseMotion component.
	/// </summary>
	private List<EMOpenCloseMotion> allMotions;


	/// <summary>
	/// Connect sets 0 for the saved-account path, while ConnectWithUsername and RegisterNewUser
	/// both set 1, so a retry after registering goes through the login fields.
	/// </summary>
	private int loginType;

	public void Awake() {

    }

	/// <summary>
	/// Start calls this before its first ShowMainPanel call, because ShowMainPanel indexes
	/// allMotions and would fail on a null list.
	/// </summary>
	void InitAwake()
    {
		allMotions = new List<EMOpenCloseMotion>(); 
		for (int i = 0; i < panels.Count; i++)
        {
			allMotions.Add(panels[i].GetComponent<EMOpenCloseMotion>());
		}
	}

	public void Start()
	{
		InitAwake();

		if (RougeGameManager.GetInstance().lostConnection)
		{
			ShowMainPanel(Panels.RetryPanel);
		}
		else
		{
			ShowMainPanel(Panels.defaultPanel);
		}


        // The handlers are attached only after the first panel is shown, and OnDestroy detaches
        // each one so the connector holds no handler on a destroyed component.
        NetworkConnector.GetInstance().onConnectionStateChange += onConnectionStateChange;
        NetworkConnector.GetInstance().OnLostConnection += onLostConnection;
        NetworkConnector.GetInstance().OnInvalidVersion += onInvalidVersion;
        NetworkConnector.GetInstance().onLoginFail += onLoginFail;
    }

    private void OnDestroy()
    {
        NetworkConnector.GetInstance().onConnectionStateChange -= onConnectionStateChange;
        NetworkConnector.GetInstance().OnLostConnection -= onLostConnection;
        NetworkConnector.GetInstance().OnInvalidVersion -= onInvalidVersion;
        NetworkConnector.GetInstance().onLoginFail -= onLoginFail;
    }

    public void Connect()
	{
		// A saved PlayerPrefsUser key lets the connection start without typed credentials; without
		// it, the player must log in or register first.
		if (PlayerPrefs.HasKey("PlayerPrefsUser"))
        {
			loginType = 0;
			RougeGameManager.GetInstance().InitializeConnection();
        }
		else
        {
			//no existing account must login or register
			ShowMainPanel(Panels.LoginPanel);
        }
	}

	public void ConnectWithUsername()
	{
		loginType = 1;

		// The username needs at least 4 characters and the password at least 6. For example, "ab"
		// with "12345" builds "Username and password : is too short", and a password alone that is
		// too short builds "password : is too short".
		bool userShort = loginUsernameField.text.Length < 4;
		bool passShort = loginPasswordField.text.Length < 6;

		if (userShort || passShort)
		{
			string messageText = userShort ? "Username" : string.Empty;
			messageText += userShort && passShort ? " and " : string.Empty;
			messageText += passShort ? "password" : string.Empty;
			messageText += " : is too short";
			ShowInfoMessageBox(messageText);
		}
		else
		{
			RougeGameManager.GetInstance().InitializeConnection(loginUsernameField.text, loginPasswordField.text);
		}
	}
	/// <summary>
	/// Uses the same length rules on the register fields, but a valid entry calls
	/// InitializeNewConnection instead.
	/// </summary>
	public void RegisterNewUser()
	{
		loginType = 1;
		bool userShort = registerUsernameField.text.Length < 4;
		bool passShort = registerPasswordField.text.Length < 6;

		if (userShort || passShort)
		{
			string messageText = userShort ? "Username" : string.Empty;
			messageText += userShort && passShort ? " and " : string.Empty;
			messageText += passShort ? "password" : string.Empty;
			messageText += " : is too short";
			ShowInfoMessageBox(messageText);
		}
		else
		{
			RougeGameManager.GetInstance().InitializeNewConnection(registerUsernameField.text, registerPasswordField.text);
		}
	}

	public void PlayAsGuest()
	{
		RougeGameManager.GetInstance().InitializeGuestConnection();
	}

	/// <summary>
	/// Unlike RetryConnection, this ignores loginType: a non-guest always goes through Connect,
	/// which falls back to the login panel when no account is saved.
	/// </summary>
	public void Reconnect()
	{
		if (UserManager.isGuestAccount)
		{
			PlayAsGuest();
		}
		else
		{
			Connect();
		}
	}
	public void RetryConnection()
	{
		if (UserManager.isGuestAccount)
		{
			PlayAsGuest();
		}
		else
		{
			if (loginType == 0)
			{
				Connect();
			}
			else
			{
				ConnectWithUsername();
			}
		}
	}


	public void OpenAppStore()
	{
		Application.OpenURL("market://details?id=com.TorroBex.RogueAgents");
	}

	#region actions

	private void onLostConnection()
	{
		CloseMessageBox();
        ShowMainPanel(Panels.RetryPanel);
	}
	private void onInvalidVersion()
	{
		ShowMainPanel(Panels.InvalidPanel);
	}
	private void onLoginFail(string message)
	{
		CloseMessageBox();
		CloseInfoMessageBox();
		ShowInfoMessageBox(message);
	}
	/// <summary>
	/// Waiting, TryLogin, TryRegister and LoggingIn leave the current text in place, and
	/// ConnectorFail hides the box.
	/// </summary>
	private void onConnectionStateChange(NetworkConnector.ConnectorInitializationState connectorState)
	{

		switch (connectorState)
		{
			case NetworkConnector.ConnectorInitializationState.Init:
				ShowMessageBox("Initializing...");
				break;
			case NetworkConnector.ConnectorInitializationState.Waiting:
				break;
			case NetworkConnector.ConnectorInitializationState.ConnectorFail:
				CloseMessageBox();
				break;
			case NetworkConnector.ConnectorInitializationState.TryLogin:
				break;
			case NetworkConnector.ConnectorInitializationState.TryRegister:
				break;
			case NetworkConnector.ConnectorInitializationState.LoggingIn:
				break;
			case NetworkConnector.ConnectorInitializationState.LoadUserData:
				ShowMessageBox("Getting data...");
				break;
			case NetworkConnector.ConnectorInitializationState.SetupPhoton:
				ShowMessageBox("Connecting to Lobby...");
				break;
			case NetworkConnector.ConnectorInitializationState.LoadFriendList:
				ShowMessageBox("Loading User Profile");
				break;
			case NetworkConnector.ConnectorInitializationState.Connected:
				ShowMessageBox("Connected");
				break;
		}
	}
	#endregion ConnectionConnector feedback message

	/// <summary>
	/// An open box is reused and only its text is replaced, so each new state overwrites the
	/// previous message.
	/// </summary>
	public void ShowMessageBox(string message)
	{
		if (messageBoxPanel.activeInHierarchy == false)
		{
			messageBoxPanel.SetActive(true);
		}

		messageText.text = message;
	}

	public void ShowInfoMessageBox(string message)
	{
		if (infoMessageBoxPanel.activeInHierarchy == false)
		{
			infoMessageBoxPanel.SetActive(true);
		}

		infoMessage.text = message;
	}

	public void CloseInfoMessageBox()
	{
		infoMessageBoxPanel.SetActive(false);
	}

	public void CloseMessageBox()
	{
		messageBoxPanel.SetActive(false);
	}

    #region Panel Control Methods
	/// <summary>
	/// The int must lie between 0 and panels.Count - 1, because ShowMainPanel indexes allMotions
	/// with it.
	/// </summary>
	public void ShowPanel(int panel)
    {
		ShowMainPanel((Panels)panel);
    }

	/// <summary>
	/// Every panel except the chosen one is deactivated. For example, LoginPanel (1) leaves only
	/// panels[1] active, and its motion plays Open(true) when one is present.
	/// </summary>
	private void ShowMainPanel(Panels panel)
    {
		CloseMessageBox();

		for (int i = 0; i < panels.Count; i++)
		{
			panels[i].SetActive(i == (int)panel);
		}

		if (allMotions[(int)panel] != null)
        {
			allMotions[(int)panel].Open(true);
        }
	}

    #endregion

}
