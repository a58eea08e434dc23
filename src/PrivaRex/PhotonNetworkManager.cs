/*
 * Wraps Photon networking for the game: it connects to the best or a chosen cloud region, switches
 * regions, matchmakes into rooms, publishes the local player's character, weapon and stat
 * properties, and counts online friends. PendingRegion carries a region switch across a
 * disconnect: ChangeServerCloud stores the target and disconnects, and OnDisconnectedFromPhoton
 * then connects to it. A value of -1 instead reports a lost connection, and -2, set by Logout,
 * does neither. JoinMatch stores a mode and map in matchData, and if no random room matches,
 * OnPhotonRandomJoinFailed creates one from that data. After a room join, MoveToGameScene loads
 * the scene stored under the room's SceneID property.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using Sirenix.OdinInspector;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace PrivaRex {
    public class PhotonNetworkManager : NetworkSingleton<PhotonNetworkManager> {
		#region member variables

		public bool isPrototype;

		public bool isConnected;

		private bool shouldReconnectToRegion;
		private int reconnectRegion = -1;

		/// <summary>
		/// Set by the first OnConnectedToPhoton; until then, ChangeServerCloud only stores the
		/// region for ConnectToPhoton to use.
		/// </summary>
		public bool FirstConnectionMade;
		/// <summary>
		/// -1 means no switch is pending, -2 is set by Logout, and 0 or more is a CloudRegionCode
		/// to connect to next; OnConnectedToPhoton resets it to -1.
		/// </summary>
		private int PendingRegion = -1;

		/// <summary>
		/// Stored by FindFriends and called once by OnUpdatedFriendList, which then clears it.
		/// </summary>
		private Action<int> friendListSearchMethod;

		/// <summary>
		/// JoinMatch honours this only in the editor, and only for values from DesertMap onward.
		/// </summary>
		public RougeGameManager.GameScenes hardSet_Map = RougeGameManager.GameScenes.MainMenu;
		private PhotonNetworkManager.MatchData matchData;
		/// <summary>
		/// Set by the enum CreateRoom overload; MoveToGameScene only logs it and takes the scene
		/// from the room's SceneID property.
		/// </summary>
		private RougeGameManager.GameScenes mapToLoad = RougeGameManager.GameScenes.MainMenu;

		#region enums
		public enum MessageEvent {
			ConnectionFail = 0,
			ConnectSucess = 1
		}

		public enum GameMode {
			FFA = 0,
			TDM = 1
		}
		public enum CloudGameState
		{
			OnCreate,
			OnSearching,
			OnRandomJoinBegin,
			OnRandomJoinFail,
			OnJoinBegin,
			OnJoinFail
		}
		public enum CloudChangeState
		{
			OnServerChangeStart,
			OnServerChangeEnd,
			OnServerChangeFail
		}

		#endregion
		#region Container Class
		[Serializable]
		public class MatchData
		{
            public int mode;
			public RougeGameManager.GameScenes mapName;
			public MatchData() {

			}
		}
		#endregion
		#endregion
		#region Events
		public static event voidMessage messageEvent;
		/// <summary>
		/// Each event passes an enum cast to int, so listeners cast it back to MessageEvent,
		/// CloudChangeState or CloudGameState, depending on the event.
		/// </summary>
		public delegate void voidMessage(int eventType);

		public static event voidMessage cloudChangeEvent;
		public static event voidMessage gameChangeEvent;
		#endregion
		#region Unity Funcitons
		void Start()
		{
			matchData = new MatchData();
			// With autoJoinLobby set, a finished connection goes on into the lobby, so
			// OnJoinedLobby runs and sets isConnected.
			PhotonNetwork.autoJoinLobby = true;

			// A later character or weapon choice is pushed at once to the local player's custom
			// properties.
			CharacterManager.GetInstance().onCharacterSelect += SetCharacter;
			WeaponManager.GetInstance().onWeaponSelect += SetWeapon;
		}

        #endregion
        #region Connect and Disconnect

        /// <summary>
        /// Acts only when not connected or still in PeerCreated. With PendingRegion at -1 or -2, it
        /// sets the player name and connects to the best cloud server; with a stored region, it
        /// goes through ChangeServerCloud instead.
        /// </summary>
        public void ConnectToPhoton()
        {
			if (PhotonNetwork.connected == false ||
				PhotonNetwork.connectionStateDetailed == ClientState.PeerCreated)
			{
                if (PendingRegion == -1 || PendingRegion == -2)
                {
					PhotonNetwork.playerName = UserManager.GetInstance().username;
					PhotonNetwork.ConnectToBestCloudServer(RougeGameManager.GetInstance().GameVersion);
				}
				else
				{
					// This must be set first; otherwise ChangeServerCloud would only store the
					// region again and return.
					FirstConnectionMade = true;
					ChangeServerCloud((CloudRegionCode)PendingRegion);
				}
            }
		}

		/// <summary>
		/// There are three paths. If connected after a first connection, the region is stored and a
		/// delayed disconnect is scheduled, and OnDisconnectedFromPhoton calls back in. Before a
		/// first connection, the region is only stored. Otherwise, the region is saved to
		/// PlayerPrefs and connected to directly. For example, choosing eu while connected stores
		/// eu, disconnects, re-enters here while disconnected, connects to eu, and
		/// OnConnectedToPhoton then resets PendingRegion to -1.
		/// </summary>
		public void ChangeServerCloud(CloudRegionCode region)
		{
			if (cloudChangeEvent != null)
			{
				cloudChangeEvent((int)CloudChangeState.OnServerChangeStart);
			}
			if (PhotonNetwork.connected == true && FirstConnectionMade)
			{
				PendingRegion = (int)region;
				// The disconnect is delayed by 0.2 s, so listeners of OnServerChangeStart run
				// before the connection drops.
				this.Invoke("DelayedDisconnect", .2f);
				return;
			}
			if (!String.IsNullOrEmpty(PhotonNetwork.PhotonServerSettings.AppID))
			{
				if (!FirstConnectionMade)
				{
					PendingRegion = (int)region;
					return;
				}
				PlayerPrefs.SetInt("PhotonPreferredRegion", (int)region);
				PhotonNetwork.PhotonServerSettings.PreferredRegion = region;
				PhotonNetwork.ConnectToRegion(region, RougeGameManager.GetInstance().GameVersion);
			}
			else
			{
				Debug.LogWarning("Need your AppId for change server, please add it in PhotonServerSettings");
			}
		}

        private void DelayedDisconnect()
        {
			PhotonNetwork.Disconnect();
		}

		/// <summary>
		/// isConnected is only set true in OnJoinedLobby, so before the lobby is reached this does
		/// nothing.
		/// </summary>
		public void Disconnect()
		{
			if (isConnected == false)
			{
				return;
			}
			PhotonNetwork.Disconnect();
		}
        /// <summary>
        /// Setting -2 makes OnDisconnectedFromPhoton neither report a lost connection nor
        /// reconnect, and a later ConnectToPhoton takes the best-server path.
        /// </summary>
        public void Logout()
        {
			PendingRegion = -2;
			PhotonNetwork.Disconnect();
        }
        #endregion
        #region Region and Cloud

        /// <summary>
        /// Maps an int back to the listed region codes; any int matching none of them returns
        /// CloudRegionCode.none.
        /// </summary>
        public CloudRegionCode getRegionCode(int _region)
		{
			switch (_region)
			{
				case (int)CloudRegionCode.us:
					return CloudRegionCode.us;

				case (int)CloudRegionCode.usw:
					return CloudRegionCode.usw;

				case (int)CloudRegionCode.eu:
					return CloudRegionCode.eu;

				case (int)CloudRegionCode.jp:
					return CloudRegionCode.jp;

				case (int)CloudRegionCode.sa:
					return CloudRegionCode.sa;

				case (int)CloudRegionCode.kr:
					return CloudRegionCode.kr;

				case (int)CloudRegionCode.@in:
					return CloudRegionCode.@in;

				case (int)CloudRegionCode.au:
					return CloudRegionCode.au;

				case (int)CloudRegionCode.cae:
					return CloudRegionCode.cae;

				case (int)CloudRegionCode.asia:
					return CloudRegionCode.asia;
			}

			return CloudRegionCode.none;
		}

		/// <summary>
		/// Any code not listed here, including none, gives an empty string.
		/// </summary>
		public string getRegionString(CloudRegionCode regions)
		{
			switch (regions)
			{
				case CloudRegionCode.eu:
					return "Europe";

				case CloudRegionCode.us:
					return "USA, East";

				case CloudRegionCode.asia:
					return "Asia";

				case CloudRegionCode.jp:
					return "Japan";

				case CloudRegionCode.au:
					return "Australia";

				case CloudRegionCode.usw:
					return "USA, West";

				case CloudRegionCode.sa:
					return "South America";

				case CloudRegionCode.cae:
					return "Canada, East";

				case CloudRegionCode.kr:
					return "South Korea";

				case CloudRegionCode.@in:
					return "India";

				default:
					return string.Empty;
			}
		}

		public int getCurrentRegion()
		{
			return -1;
		}

		#endregion
		#region Join and Create Room
		/// <summary>
		/// Map given by name only, so no SceneID is set. MoveToGameScene reads SceneID after a
		/// join, so a room made by this overload loads no scene.
		/// </summary>
		public void CreateRoom(int gameMode, int maxPlayer, string RoomName, string mapName)
		{
			ExitGames.Client.Photon.Hashtable gameCustomProp = new ExitGames.Client.Photon.Hashtable();
			gameCustomProp.Add(PropertiesKeys.GameMode, (byte)gameMode);
			gameCustomProp.Add(PropertiesKeys.SceneName, mapName);

			// Only keys named here are visible in the lobby, which lets JoinMatch(int) filter
			// random joins on GameMode.
			string[] customProps = new string[] { PropertiesKeys.GameMode, PropertiesKeys.SceneName };

			RoomOptions options = new RoomOptions();
			options.MaxPlayers = (byte)maxPlayer;
			options.IsVisible = true;
			options.IsOpen = true;
			options.CustomRoomProperties = gameCustomProp;
			options.CleanupCacheOnLeave = true;
			options.CustomRoomPropertiesForLobby = customProps;

			PhotonNetwork.JoinOrCreateRoom(RoomName, options, null);

			if (gameChangeEvent != null)
			{
				gameChangeEvent((int)CloudGameState.OnCreate);
			}
		}
		/// <summary>
		/// Unlike the string overload, this also stores SceneID as a byte, which MoveToGameScene
		/// needs in order to load a map. The enum value must therefore fit in 0 to 255.
		/// JoinOrCreateRoom joins an existing room of the same name instead of creating a second
		/// one.
		/// </summary>
		public void CreateRoom(int gameMode, int maxPlayer, string RoomName, RougeGameManager.GameScenes MapName = RougeGameManager.GameScenes.DesertMap)
		{
			ExitGames.Client.Photon.Hashtable gameCustomProp = new ExitGames.Client.Photon.Hashtable();
			gameCustomProp.Add(PropertiesKeys.GameMode, (byte)gameMode);
			gameCustomProp.Add(PropertiesKeys.SceneName, MapName.ToString());
			gameCustomProp.Add(PropertiesKeys.SceneID, (byte)MapName);

			string[] customProps = new string[] { PropertiesKeys.GameMode, PropertiesKeys.SceneName };

			RoomOptions options = new RoomOptions();
			options.MaxPlayers = (byte)maxPlayer;
			options.IsVisible = true;
			options.IsOpen = true;
			options.CustomRoomProperties = gameCustomProp;
			options.CleanupCacheOnLeave = true;
			options.CustomRoomPropertiesForLobby = customProps;
			
			mapToLoad = MapName;
			PhotonNetwork.JoinOrCreateRoom($"{RoomName}", options, null);

			if (gameChangeEvent != null)
			{
				gameChangeEvent((int)CloudGameState.OnCreate);
			}
		}
		/// <summary>
		/// Filters random rooms by mode only, and the 0 passed to JoinRandomRoom puts no limit on
		/// max players. The chosen mode and map stay in matchData so a failed random join can
		/// create a matching room. OnSearching is raised only when JoinRandomRoom returns true.
		/// </summary>
		public void JoinMatch(int Mode)
		{
			if(matchData == null) {
				matchData = new MatchData();
			}

			ExitGames.Client.Photon.Hashtable expectedCustomRoomProperties = new ExitGames.Client.Photon.Hashtable();
			expectedCustomRoomProperties[PropertiesKeys.GameMode] = (byte)Mode;

			matchData.mode = Mode;

			// In the editor, hardSet_Map values of DesertMap or later force that map; otherwise the map is
			// DesertMap or SnowMap with even odds (Range(0,100) >= 50).
			if (Application.isEditor && hardSet_Map >=  RougeGameManager.GameScenes.DesertMap)
			{
				matchData.mapName = hardSet_Map;
			}
			else
			{
				matchData.mapName = UnityEngine.Random.Range(0, 100) >= 50 ? RougeGameManager.GameScenes.SnowMap : RougeGameManager.GameScenes.DesertMap;
			}

			if (PhotonNetwork.JoinRandomRoom(expectedCustomRoomProperties, 0))
            {
				if (gameChangeEvent != null)
				{
					gameChangeEvent(((int)CloudGameState.OnSearching));
				}
			}
		}
		/// <summary>
		/// OnJoinBegin is raised whatever JoinRoom returns; failures arrive later in
		/// OnPhotonJoinRoomFailed.
		/// </summary>
		public void JoinMatch(string matchName)
		{
			PhotonNetwork.JoinRoom(matchName);

			if (gameChangeEvent != null)
			{
				gameChangeEvent(((int)CloudGameState.OnJoinBegin));
			}
		}
		/// <summary>
		/// Waits frame by frame until a room exists, and stops without loading when the room has no
		/// SceneID, as happens with the string CreateRoom overload. Pausing the message queue keeps
		/// incoming network messages from being handled while the scene loads.
		/// </summary>
		System.Collections.IEnumerator MoveToGameScene() {
			while (PhotonNetwork.room == null) {
				yield return null;
			}
			if (!PhotonNetwork.room.CustomProperties.ContainsKey(PropertiesKeys.SceneID))
				yield break;
			PhotonNetwork.isMessageQueueRunning = false;
			Debug.Log("Loading this map: " + mapToLoad);
			// The unboxed value must be a byte.
			RougeGameManager.GameScenes scene = (RougeGameManager.GameScenes)(byte)PhotonNetwork.room.CustomProperties[PropertiesKeys.SceneID];
			RougeGameManager.GetInstance().LoadLevel_Async(scene, false);
		}
		#endregion
		#region Custom Stats
		/// <summary>
		/// Runs after both lobby and room joins, so the selected character and both weapon IDs are
		/// present in either place.
		/// </summary>
		public void initializePlayerData()
		{
			SetCharacter(CharacterManager.GetInstance().selectedCharacter.characterID);

            string pWeapon = WeaponManager.GetInstance().GetSelectedWeapon(true).weaponID;
			string sWeapon = WeaponManager.GetInstance().GetSelectedWeapon(false).weaponID;
			SetWeapon(pWeapon, true);
			SetWeapon(sWeapon, false);
		}

		/// <summary>
		/// Sends only this one key, so other player properties keep their values.
		/// </summary>
		public void SetCharacter(string characterID)
		{
			ExitGames.Client.Photon.Hashtable custom = new ExitGames.Client.Photon.Hashtable();
			custom.Add(PropertiesKeys.CharacterID, characterID);

			PhotonNetwork.player.SetCustomProperties(custom);
		}

		public void SetWeapon(string weaponName, bool isPrimary)
        {
			ExitGames.Client.Photon.Hashtable custom = new ExitGames.Client.Photon.Hashtable();
			custom.Add(isPrimary ? PropertiesKeys.PrimaryWeapon : PropertiesKeys.SecondaryWeapon, weaponName);

			PhotonNetwork.player.SetCustomProperties(custom);
        }

		/// <summary>
		/// A null or empty friend list calls back with 0 at once and sends no request. A second
		/// call before the update arrives replaces the stored callback.
		/// </summary>
		public void FindFriends(Action<int> methodWhenDone)
		{
			string[] friendList = SocialManager.GetInstance().getAllFriendsArray();
			
			if(friendList == null || friendList.Length < 1)
            {
				methodWhenDone.Invoke(0);
				return;
            }

			friendListSearchMethod = methodWhenDone;
			PhotonNetwork.FindFriends(friendList);
		}
        #endregion
        #region Photon Callbacks 
        	/// <summary>
        	/// Clearing PendingRegion here means a later disconnect counts as a lost connection
        	/// unless a new switch or Logout sets it again.
        	/// </summary>
        	public override void OnConnectedToPhoton()
		{
			base.OnConnectedToPhoton();

			FirstConnectionMade = true;
			PendingRegion = -1;
		}


		/// <summary>
		/// Pairs with OnJoinedRoom, which turns social sync off for non-guests while they are in a
		/// room.
		/// </summary>
		public override void OnLeftRoom()
		{
			if (UserManager.isGuestAccount == false)
			{
				SocialManager.GetInstance().SetSynchState(true);
			}

			Debug.Log("Left Room");
		}

		public override void OnMasterClientSwitched(PhotonPlayer newMasterClient)
		{
		}

		/// <summary>
		/// codeAndMsg[0] is compared by its string form: one code gets the name-taken message, and
		/// any other code gets a generic failure.
		/// </summary>
		public override void OnPhotonCreateRoomFailed(object[] codeAndMsg)
		{
			string errorCode = codeAndMsg[0].ToString();

			if (errorCode == "32766")
			{
				PageManager.GetInstance().OpenMessageBox("Match name already exist, try a different Match name", false, true);
			}
			else
			{
				PageManager.GetInstance().OpenMessageBox("Creating Match Failed", false, true);
			}
		}
		public override void OnPhotonJoinRoomFailed(object[] codeAndMsg)
		{
			string errorCode = codeAndMsg[0].ToString();

			if (gameChangeEvent != null)
			{
				gameChangeEvent((int)CloudGameState.OnJoinFail);
			}
			Debug.Log(codeAndMsg[1]);
			if(errorCode == "32765")
            {
				PageManager.GetInstance().OpenMessageBox("Game is full!", false, true);
			}
            else
            {
				PageManager.GetInstance().OpenMessageBox("Game does not exist", false, true);
			}
		}

		public override void OnCreatedRoom()
		{
		}

	
		/// <summary>
		/// Reports success and the end of a region change, then marks the client connected. Kills,
		/// deaths and score are reset to 0, health is set to PlayerHealth, and team is set to None,
		/// all as bytes, before the character and weapons are published.
		/// </summary>
		public override void OnJoinedLobby()
		{
            if (messageEvent != null)
            {
				messageEvent((int)MessageEvent.ConnectSucess);
            }

			if (cloudChangeEvent != null)
			{
				cloudChangeEvent((int)CloudChangeState.OnServerChangeEnd);
			}

			isConnected = true;

			ExitGames.Client.Photon.Hashtable custom = new ExitGames.Client.Photon.Hashtable();
			custom.Add(PropertiesKeys.playerKills, (byte)0);
			custom.Add(PropertiesKeys.playerDeaths, (byte)0);
			custom.Add(PropertiesKeys.playerScore, (byte)0);
			custom.Add(PropertiesKeys.playerHealth, (byte)PropertiesKeys.PlayerHealth);
			custom.Add(PropertiesKeys.playerTeam, (byte)Unbounded.Team.None);
			Debug.Log("Connected to photon!");
			PhotonNetwork.player.SetCustomProperties(custom);

			initializePlayerData();
		}

        public override void OnLeftLobby()
        {
        }

		public override void OnFailedToConnectToPhoton(DisconnectCause cause)
		{
			if (messageEvent != null)
			{
				messageEvent((int)MessageEvent.ConnectionFail);
			}

			NetworkConnector.GetInstance().LostConnection();
		}

		/// <summary>
		/// Shares the failure path of OnFailedToConnectToPhoton, and also clears isConnected so
		/// Disconnect becomes a no-op.
		/// </summary>
		public override void OnConnectionFail(DisconnectCause cause)
		{
			isConnected = false;

			if (messageEvent != null)
			{
				messageEvent((int)MessageEvent.ConnectionFail);
			}

			NetworkConnector.GetInstance().LostConnection();
		}

        /// <summary>
        /// Branches on PendingRegion: -1 reports a lost connection, 0 or more reconnects to that
        /// region, and -2 from Logout does nothing.
        /// </summary>
        public override void OnDisconnectedFromPhoton()
        {
            base.OnDisconnectedFromPhoton();

			isConnected = false;

			if (PendingRegion == -1)
			{
				Debug.Log("Disconnect from cloud!");
				NetworkConnector.GetInstance().LostConnection();
			}
            else
            {
				if (PendingRegion >= 0)
				{
					Debug.Log("Changing server!");
					ChangeServerCloud((CloudRegionCode)PendingRegion);
				}
			}
		}

		public override void OnReceivedRoomListUpdate()
		{
		}

		public override void OnJoinedRoom()
		{
			// In testing mode, no properties are set and no scene is loaded.
			if (RougeGameManager.GetInstance().isTesting) return;
			//changing lobby properties so they can be changed in match
			ExitGames.Client.Photon.Hashtable custom = new ExitGames.Client.Photon.Hashtable();
			custom.Add(PropertiesKeys.playerKills, (byte)0);
			custom.Add(PropertiesKeys.playerDeaths, (byte)0);
			custom.Add(PropertiesKeys.playerScore, (byte)0);
			custom.Add(PropertiesKeys.playerHealth, (byte)PropertiesKeys.PlayerHealth);
			custom.Add(PropertiesKeys.playerTeam, (byte)Unbounded.Team.None);

			PhotonNetwork.player.SetCustomProperties(custom);
			initializePlayerData();

			Debug.Log("Joined Room");

			if (UserManager.isGuestAccount == false)
			{
				SocialManager.GetInstance().SetSynchState(false);
			}

			if (!RougeGameManager.GetInstance().isTesting) {
				StartCoroutine(MoveToGameScene());
			}
		}

		/// <summary>
		/// Creates a room from matchData instead. Any mode other than FFA takes the team deathmatch
		/// max players. The room name joins the nickname, "'s Game" and a number from 0 to 199, so
		/// "Player" could get "Player's Game137".
		/// </summary>
		public override void OnPhotonRandomJoinFailed(object[] codeAndMsg)
		{
			string error = codeAndMsg[0].ToString();

			if (gameChangeEvent != null)
			{
				gameChangeEvent(((int)CloudGameState.OnRandomJoinFail));
			}

			int _gamemaxplayers = matchData.mode ==  (int)GameMode.FFA ? GameSettingsManager.GetInstance().gameModeSettings.freeForAllMatchSettings.MaxPlayer :
				GameSettingsManager.GetInstance().gameModeSettings.teamDeathMatchSettings.MaxPlayer;

			Debug.Log("Map name: " + matchData.mapName);
			CreateRoom(matchData.mode, _gamemaxplayers, 
				$"{PhotonNetwork.player.NickName.ToString()}'s Game" + UnityEngine.Random.Range(0, 200).ToString(),
				matchData.mapName);
		}

		public override void OnConnectedToMaster()
		{
	
		}
		
		/// <summary>
		/// Shows the capacity message, then takes the same failure path as a lost connection.
		/// </summary>
		public override void OnPhotonMaxCccuReached()
		{
			PageManager.GetInstance().OpenMessageBox("Server at max capacity, Try again later or contact developer", false, true);
			isConnected = false;

			if (messageEvent != null)
			{
				messageEvent((int)MessageEvent.ConnectionFail);
			}

			NetworkConnector.GetInstance().LostConnection();
		}


		public override void OnPhotonCustomRoomPropertiesChanged(ExitGames.Client.Photon.Hashtable propertiesThatChanged)
		{
		}

		public override void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps)
		{
		}

		/// <summary>
		/// Counts online entries in PhotonNetwork.Friends and passes the count to the callback
		/// stored by FindFriends.
		/// </summary>
		public override void OnUpdatedFriendList()
		{
			int counter = PhotonNetwork.Friends.Where(m => m.IsOnline).Count();

			friendListSearchMethod(counter);
			friendListSearchMethod = null;
		}
		#endregion

	}

	#region Helper
	/// <summary>
	/// These strings are the keys in room and player property hashtables, so every client must use
	/// the same values. Some differ from their constant names; for example, SceneName is stored as
	/// "LevelName".
	/// </summary>
	public class PropertiesKeys
	{
		public const string GameMode = "GameMode";
		public const string RoomState = "RoomState";
		public const string GameSetup = "GameSetup";
		public const string SceneName = "LevelName";
		public const string SceneID = "LevelID";
		public const string RedScore = "RedScore";
		public const string BlueScore = "BlueScore";
		public const string WinningTeam = "WinningTeam";
		public const string MaxScore = "MaxScore";
		public const string GameStartTime = "GameStart";
		public const string Ping = "MyPing";
		public const string NextScene = "NextScene";
		public const string NextMatchTime = "NextMatchTime";
		public const string SetupMatch = "SetupMatch";

		public const string topPlayer = "topPlayer";
		public const string topPlayerScore = "topPlayerScore";

		public const string playerTeam = "Team";
		public const string playerHealth = "PlayerHP";
		public const string playerKills = "Kills";
		public const string playerDeaths = "Deaths";
		public const string playerScore = "Score";
		public const string PlayFab_ID = "PlayFabID";
		public const string PlayerLevel = "PlayerLevel";
		public const string initKey = "Init";

		public const string CharacterID = "CharacterID";
		public const string PrimaryWeapon = "PrimaryWeapon";
		public const string SecondaryWeapon = "SecondaryWeapon";

		/// <summary>
		/// Sent as a byte in OnJoinedLobby and OnJoinedRoom, so it must stay at or below 255.
		/// </summary>
		public const int PlayerHealth = 150;
	}
    #endregion

}
